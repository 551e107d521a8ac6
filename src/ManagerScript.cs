/*
 * Keeps the current run's settings (level, difficulty, mode, first menu) in one instance that
 * persists across scenes, and tracks lifetime counters and achievement flags in PlayerPrefs,
 * mirroring each change to PluginScript's cloud storage. Awake enforces the single instance, can
 * seed PlayerPrefs from the inspector's SaveDefine, and then loads the flags and counters. The
 * stat methods each add to a counter, store it and push it to the cloud. When a threshold is
 * reached they call winSuccess, which stores the achievement and saves PlayerPrefs.
 */
using UnityEngine;

[System.Serializable]
public class SaveDefine
{
	public bool noFirstLaunch = false;
	public int levelMax;
	public int[] diff = new int[10];
	public int nbStar = 0;
	public bool TutoUp = false;
	public int[] up = new int[10];
}

public class ManagerScript : MonoBehaviour {
	
	public int level; // Level of the game
	public int diff; // Difficulty of the game
	public int levelMax = 10; // Level max

	public MenuType menu; // First menu when App start
	public GameType mode; // Mode of the game it is at the start

	public int nbStars; // Total stars

	private int nbAchievementsunlocked = 0;
	private int nbEnemiesKilled = 0;
	private int totalScore = 0;
	private int totalStars = 0;
	private int timePlayed = 0;

	public bool saveUserDefine = false;
	public SaveDefine save;

	public string[] listAchievements = new string[19];
	/// <summary>
	/// Indexed by casting AchievementType to int. The loading loop assumes exactly 19 entries.
	/// </summary>
	private bool[] listAchievementsUnlocked = new bool[]{ false, false, false, false, false, false, false, false, false, false, false, 
		false, false, false, false, false, false, false, false };

	private static ManagerScript instance = null;
	public static ManagerScript Instance
	{
		get { return instance; }
	}

	// Called when the object is created
	void Awake()
	{
		// A duplicate destroys itself and its GameObject, then returns before reading or writing
		// any PlayerPrefs.
		if (instance != null && instance != this) {
			Destroy(this);
			Destroy(this.gameObject);
			return;
		} else {
			instance = this;
		}
		DontDestroyOnLoad(instance);

		// Overwrites any stored progress with the inspector values on every launch where this flag
		// is set.
		if(saveUserDefine)
		{
			PlayerPrefs.SetInt("noFirstLaunch", save.noFirstLaunch?1:0);
			PlayerPrefs.SetInt("levelMax", save.levelMax);
			for(int i=0; i<10; i++)
				PlayerPrefs.SetInt("diff"+i, save.diff[i]);
			PlayerPrefs.SetInt("nbStar", save.nbStar);
			PlayerPrefs.SetInt("TutoUp", save.TutoUp?1:0);
			for(int i=0; i<10; i++)
				PlayerPrefs.SetInt("up"+i, save.up[i]);
		}

		// Rebuilds the unlocked count, which winSuccess compares against 18.
		for(int i=0; i<19; i++)
		{
			listAchievementsUnlocked[i] = PlayerPrefs.GetInt("ach"+i, 0) == 1;
			if(listAchievementsUnlocked[i]) nbAchievementsunlocked++;
		}

		nbEnemiesKilled = PlayerPrefs.GetInt("nbEnemiesKilled", 0);
		totalScore = PlayerPrefs.GetInt("totalScore", 0);
		totalStars = PlayerPrefs.GetInt("totalStars", 0);
		timePlayed = PlayerPrefs.GetInt("timePlayed", 0);
	}

	// Call the plugin
	public void Start()
	{
		PluginScript.Instance.track("/home");
		PluginScript.Instance.CloudChange += onCloudChange;
		PluginScript.Instance.initCloud();

		// Ads stay on when noPub is 0 or was never stored.
		PluginScript.Instance.pub = PlayerPrefs.GetInt("noPub", 0) == 0;
	}

	public void onCloudChange(string keyvalue)
	{
		// Expects "key/value", e.g. "totalScore/1500" stores 1500 under totalScore. The counters
		// are then reread so the in-memory totals match.
		string[] values = keyvalue.Split('/');
		PlayerPrefs.SetInt(values[0], int.Parse(values[1]));
		nbEnemiesKilled = PlayerPrefs.GetInt("nbEnemiesKilled", 0);
		totalScore = PlayerPrefs.GetInt("totalScore", 0);
		totalStars = PlayerPrefs.GetInt("totalStars", 0);
		timePlayed = PlayerPrefs.GetInt("timePlayed", 0);
	}

	// Unlock an achievement
	public void winSuccess(AchievementType ach, int percent = 100)
	{
		// An already unlocked achievement is a no-op, and nothing is saved.
		if(!listAchievementsUnlocked[(int)ach])
		{
			PluginScript.Instance.submitAchievement((int)ach, percent);
			PlayerPrefs.SetInt("ach"+(int)ach, 1);
			PluginScript.Instance.saveIntForCloud("ach"+(int)ach, 1);
			listAchievementsUnlocked[(int)ach] = true;
			nbAchievementsunlocked++;
			// Unlocking the 18th achievement also grants AllSuccess, raising the count to 19.
			if(nbAchievementsunlocked >= 18)
			{
				PluginScript.Instance.submitAchievement((int)AchievementType.AllSuccess, 100);
				PlayerPrefs.SetInt("ach"+(int)AchievementType.AllSuccess, 1);
				PluginScript.Instance.saveIntForCloud("ach"+(int)AchievementType.AllSuccess, 1);
				listAchievementsUnlocked[(int)AchievementType.AllSuccess] = true;
				nbAchievementsunlocked++;
			}
			PlayerPrefs.Save();
		}
	}

	public void killEnemy()
	{
		nbEnemiesKilled++;
		PlayerPrefs.SetInt("nbEnemiesKilled", nbEnemiesKilled);
		PluginScript.Instance.saveIntForCloud("nbEnemiesKilled", nbEnemiesKilled);

		// An else-if chain, so only the highest tier reached is attempted. For example, 2500 kills
		// tries DestroyEnemy3 only.
		if(nbEnemiesKilled >= 5000)
		{
			winSuccess(AchievementType.DestroyEnemy4, 100);
		} else if(nbEnemiesKilled >= 2000)
		{
			winSuccess(AchievementType.DestroyEnemy3, 100);
		} else if(nbEnemiesKilled >= 1000)
		{
			winSuccess(AchievementType.DestroyEnemy2, 100);
		} else if(nbEnemiesKilled >= 100)
		{
			winSuccess(AchievementType.DestroyEnemy1, 100);
		} else
		{
			PlayerPrefs.Save();
		}
	}

	public void increaseTotalScore(int score)
	{
		totalScore += score;
		PlayerPrefs.SetInt("totalScore", totalScore);
		PluginScript.Instance.saveIntForCloud("totalScore", totalScore);

		// Independent checks, so every tier reached is attempted. For example, 25000 tries tiers 2
		// and 1. The explicit save runs only below 2000; above that, saving happens inside
		// winSuccess.
		if(totalScore >= 2000000)
		{
			winSuccess(AchievementType.GetTotalScore4, 100);
		}
		if(totalScore >= 200000)
		{
			winSuccess(AchievementType.GetTotalScore3, 100);
		}
		if(totalScore >= 20000)
		{
			winSuccess(AchievementType.GetTotalScore2, 100);
		}
		if(totalScore >= 2000)
		{
			winSuccess(AchievementType.GetTotalScore1, 100);
		} else
		{
			PlayerPrefs.Save();
		}
	}

	public void increaseTotalStars(int nbStars)
	{
		totalStars += nbStars;
		PlayerPrefs.SetInt("totalStars", totalStars);
		PluginScript.Instance.saveIntForCloud("totalStars", totalStars);


		// Like killEnemy, only the highest tier reached is attempted.
		if(totalStars >= 2000000)
		{
			winSuccess(AchievementType.CollectStars4, 100);
		} else if(totalStars >= 200000)
		{
			winSuccess(AchievementType.CollectStars3, 100);
		} else if(totalStars >= 20000)
		{
			winSuccess(AchievementType.CollectStars2, 100);
		} else if(totalStars >= 2000)
		{
			winSuccess(AchievementType.CollectStars1, 100);
		} else
		{
			PlayerPrefs.Save();
		}
	}

	public void increaseTime(int time)
	{
		timePlayed += time;
		PlayerPrefs.SetInt("timePlayed", timePlayed);
		PluginScript.Instance.saveIntForCloud("timePlayed", timePlayed);

		// The threshold is 72000 units of the value passed to increaseTime.
		if(timePlayed >= 60*60*20)
		{
			winSuccess(AchievementType.TimePlayed, 100);
		} else
		{
			PlayerPrefs.Save();
		}
	}
}
