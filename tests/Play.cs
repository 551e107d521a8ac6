using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Drives the game as the program joins it: the host's scenes, taps and frames, on new saved data.
public static class Play
{
	public static void Start(string scene, params (string key, int value)[] prefs)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "shooter-tests", Guid.NewGuid().ToString());
		Host.Reset();
		Application.systemLanguage = SystemLanguage.English;
		Host.SceneBuilder = Scenes.Build;
		UnityEngine.Random.InitState(1);
		foreach ((string key, int value) in prefs)
			PlayerPrefs.SetInt(key, value);
		Host.LoadScene(scene);
	}

	// The game scene, reached through the loading scene
	public static GameManagerScript Game(int level, int diff = 0, GameType mode = GameType.Evolution, params (string key, int value)[] prefs)
	{
		Start("LoadingScene", prefs);
		ManagerScript.Instance.level = level;
		ManagerScript.Instance.diff = diff;
		ManagerScript.Instance.mode = mode;
		Wait(Host.AsyncLoadSeconds + 0.1f);
		Assert.Equal("Game", Host.Scene);
		return GameManagerScript.Instance;
	}

	public static void Wait(float seconds) => Host.Run(seconds);

	public static void Tap(string name) => Assert.Null(Commands.Tap(name));

	public static void Escape() => Commands.Run("key escape");

	public static GameObject Find(string name) => GameObject.Find(name);

	public static string Text(string name) => Find(name).GetComponent<tk2dTextMesh>().text;

	public static bool Shown(string name) => Find(name) != null && Commands.Show().Contains("  " + name + ":");

	// Reports made from now on, by the action
	public static string[] Reports(Action action)
	{
		int from = Host.Reports.Count;
		action();
		return Host.Reports.Skip(from).ToArray();
	}

	public static void NoErrors() => Assert.Empty(Host.Errors);
}
