/*
 * Ad provider choices, marked Serializable so a field of this type can be stored in Unity's
 * serialized data.
 */
using UnityEngine;
using System;
	
[Serializable]
public enum AdProvider
{
	NONE, DEBUG, ADMOBMEDIATION, MOPUB
}
