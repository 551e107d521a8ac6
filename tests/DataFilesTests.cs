/*
 * Checks the level JSON and language text files that ship under Resources by feeding them to the
 * game's own readers. ReadLevel builds the smallest host readLevel needs and pulls the private
 * result out by reflection. The language test loads each translation and compares lookups against
 * their keys. Each read starts from Host.Reset, so nothing carries over between levels,
 * difficulties or languages.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The shipped data files in src/Resources, read through the game's own code.
public class DataFilesTests
{
	/// <summary>
	/// readLevel and listObjects are non-public instance members, so GetMethod and GetField need
	/// these flags to find them.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	static List<ObjectInfo> ReadLevel(int level, int diff)
	{
		Host.Reset();
		// The difficulty reaches readLevel through this ManagerScript's diff; LevelReadingTests
		// shows nbEasy and nbHard changing the result with it.
		new GameObject("Manager").AddComponent<ManagerScript>().diff = diff;
		GameManagerScript gms = Host.Prefab("Game").AddComponent<GameManagerScript>();
		gms.levelAsset = Resources.Load("JSON/level" + level) as TextAsset;
		// Resources.Load gives null for a missing file, and the as cast gives null for a non-text
		// asset, so a bad level fails here.
		Assert.NotNull(gms.levelAsset);
		typeof(GameManagerScript).GetMethod("readLevel", Private).Invoke(gms, null);
		return (List<ObjectInfo>)typeof(GameManagerScript).GetField("listObjects", Private).GetValue(gms);
	}

	[Fact]
	public void EveryLevelLoadsForEveryDifficulty()
	{
		// Levels 0 to 10 on difficulties 0, 1 and 2 make 33 reads, each from a fresh Host.
		for (int level = 0; level <= 10; ++level)
			for (int diff = 0; diff < 3; ++diff)
			{
				List<ObjectInfo> objects = ReadLevel(level, diff);
				Assert.NotEmpty(objects);
				// Compares each object with the one before it, so two objects with equal times
				// still pass.
				for (int i = 1; i < objects.Count; ++i)
					Assert.True(objects[i - 1].time <= objects[i].time, "level" + level + " is not sorted by time");
				// An enemy or boss with no movement list fails the level; bonuses and other types
				// may have none.
				foreach (ObjectInfo o in objects)
					if (o.type == "enemy" || o.type == "boss")
						Assert.NotEmpty(o.listMvt);
			}
	}

	// Keys the code passes to GetText whose English text differs from the key.
	static readonly string[] CodeKeys = {
		"BuyNo", "BuyYes", "DescArc", "DescAttack", "DescBigLaser", "DescDefense", "DescLife", "DescMissile",
		"DescNbBomb", "DescNbLife", "DescShield", "DescShoot", "ErrorInApp", "Lvl", "QuitGame", "Share the game",
		"Stage Clear", "TutoMoveTarget", "TutoNoMoveTarget", "TutoSelectLevel", "TutoSurvival", "TutoUp",
		"UpArc", "UpAttack", "UpBigLaser", "UpDefense", "UpLife", "UpMissile", "UpNbBomb", "UpNbLife",
		"UpShield", "UpShoot", "app_name", "res_notif_1", "res_notif_2", "res_notif_3", "res_notif_4" };

	// Code keys that are English words, and the labels that TranslationText translates (Facebook,
	// Pause and Score are the same words in French and are left out).
	static readonly string[] Words = {
		"Game Over", "Loading", "Max", "No", "Tutorial", "Yes",
		"Evolution", "Survival", "More Games", "News", "Options", "Share", "Sound", "Vibration",
		"Move Target", "Back", "Upgrades", "Next", "Store", "Help", "Bombs", "Shield", "Big Laser", "Life",
		"Defense", "Missile", "Fire", "Lives", "Attack", "Select Level", "Play", "Easy", "Medium", "Hard",
		"Ok", "Resume", "Exit", "Retry", "Upgrade", "Home", "Time", "Stars", "Warning" };

	[Fact]
	public void BothLanguageFilesTranslateTheKeys()
	{
		Host.Reset();
		// Each load's result is asserted first, so a failed load fails on that line and not as a
		// wrong text further on.
		Assert.True(TextManager.LoadLanguage("string-en"));
		foreach (string key in CodeKeys)
			Assert.NotEqual(key, TextManager.GetText(key));
		Assert.Equal("Shooter", TextManager.GetText("app_name"));
		Assert.Equal("Do you really want\nto quit the game?", TextManager.GetText("QuitGame"));

		Assert.True(TextManager.LoadLanguage("string-fr"));
		foreach (string key in CodeKeys)
			Assert.NotEqual(key, TextManager.GetText(key));
		// Words are checked only in French because, being English, their English text can equal
		// the key.
		foreach (string key in Words)
			Assert.NotEqual(key, TextManager.GetText(key));
		Assert.Equal("Évolution", TextManager.GetText("Evolution"));
		Assert.Contains("%1s", TextManager.GetText("res_notif_1"));

		// A last entry with no line after it is read too
		string file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Languages", "string-test.txt");
		// The file goes next to the shipped languages under the test's base directory so
		// LoadLanguage finds it by name. The finally block deletes it even when an assert fails,
		// so no later test sees it.
		System.IO.File.WriteAllText(file, "msgid \"Ok\"\nmsgstr \"D'accord\"");
		try
		{
			Assert.True(TextManager.LoadLanguage("string-test"));
			Assert.Equal("D'accord", TextManager.GetText("Ok"));
		}
		finally { System.IO.File.Delete(file); }
	}
}
