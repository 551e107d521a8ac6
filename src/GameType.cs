/*
 * The two game modes; Evolution is 0, so an unset value reads as Evolution.
 */
using UnityEngine;

public enum GameType
{
	Evolution = 0,
	Survival
}
