/*
 * Ad size formats, numbered from 1, so zero matches none of them.
 */
using UnityEngine;

public enum AdType
{
	BANNER = 1,
	SQUARE,
	LEADERBOARD,
	LARGEBANNER,
	SMARTBANNER
}
