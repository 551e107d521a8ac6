/*
 * Three resolution choices, each named by its width and height.
 */
using UnityEngine;

public enum ResType
{
	Res_320x480,
	Res_480x720,
	Res_640x960
}
