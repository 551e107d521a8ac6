/*
 * Names the achievements: finishing each difficulty, unlocking survival, four tiers each of stars,
 * total score and enemies destroyed, and three others.
 */
using UnityEngine;

public enum AchievementType
{
	FinishEasy = 0,
	FinishMedium,
	FinishHard,
	UnlockSurvival,
	CollectStars1,
	CollectStars2,
	CollectStars3,
	CollectStars4,
	GetTotalScore1,
	GetTotalScore2,
	GetTotalScore3,
	GetTotalScore4,
	DestroyEnemy1,
	DestroyEnemy2,
	DestroyEnemy3,
	DestroyEnemy4,
	UpgradeMax,
	TimePlayed,
	AllSuccess
}
