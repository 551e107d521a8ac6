/*
 * Identifies each sound effect and music track passed to the sound manager, such as Warning in the
 * warning banner.
 */
using UnityEngine;

public enum SoundType
{
	Btn = 0,
	Explosion,
	Bonus,
	Star,
	Music,
	Warning,
	Win,
	MusicBoss,
	Lose
}
