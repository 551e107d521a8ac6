/*
 * Tests for the game's services and effects, each of which starts a fresh scene on a new temporary
 * data path through Play, advances simulated time with Wait or Host.Frame, then checks on-screen
 * text, PlayerPrefs, slot files and the Host's report log. Play.Reports captures only the reports
 * made during the given action, so each assertion sees just what that step produced. Some tests
 * change shared static settings (Host.AsyncLoadSeconds, Application.systemLanguage) and put them
 * back in finally blocks so later tests see the usual values.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The services and effects: loading screen, cloud save, translation, sound, app of the day,
// reminders and the visual effects, driven through the host's scenes, taps and frames.

public class ServiceLoadingTests
{
	[Fact]
	public void TheLoadingTextAnimatesUntilTheGameIsLoaded()
	{
		// The shared load duration is saved so that finally can restore it, because Play.Game and
		// the sound test also read it.
		float load = Host.AsyncLoadSeconds;
		Host.AsyncLoadSeconds = 4.5f; // long enough to see the dots
		try
		{
			Play.Start("LoadingScene");
			// One frame lets the loading scene write its first text. The dots then follow at 2, 3
			// and 4 seconds, and at 4.6 s the 4.5 s load has finished, so the scene is Game.
			Host.Frame();
			Assert.Equal("Loading", Play.Text("LoadingText"));
			Play.Wait(2);
			Assert.Equal("Loading.", Play.Text("LoadingText"));
			Play.Wait(1);
			Assert.Equal("Loading..", Play.Text("LoadingText"));
			Play.Wait(1);
			Assert.Equal("Loading...", Play.Text("LoadingText"));
			Play.Wait(0.6f);
			Assert.Equal("Game", Host.Scene);
			Assert.NotNull(Play.Find("StarShip(Clone)"));
			Play.NoErrors();
		}
		finally { Host.AsyncLoadSeconds = load; }
	}
}

public class ServiceCloudTests
{
	/// <summary>
	/// Writes the text as the first cloud slot file and returns its path. Each line is a key and
	/// value separated by '/'. The directory is created because the fresh data path may not exist
	/// yet.
	/// </summary>
	static string Slot(string lines)
	{
		string slot = Path.Combine(Application.persistentDataPath, "cloud-state0");
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(slot, lines);
		return slot;
	}

	[Fact]
	public void ASavedSlotComesBackIntoThePrefsAndTheMenus()
	{
		Play.Start("MenuScene");
		// The last line has no '/', so the test also checks that a malformed entry causes no
		// error. The short wait lets the game read the slot before the prefs, the star counter,
		// the survival lock and the ads are checked.
		Slot("noFirstLaunch/1\nnbStar/500\nnoPub/1\nnot an entry\n");
		string[] reports = Play.Reports(() => Play.Wait(0.1f));

		Assert.Equal(500, PlayerPrefs.GetInt("nbStar"));
		Assert.Equal("X 500", Play.Text("NbStars"));
		Assert.False(Play.Find("LockSurvival").GetComponent<Renderer>().enabled);
		Assert.Contains("[ads] hide", reports);
		Play.NoErrors();
	}

	[Fact]
	public void ARestoredSlotKeepsItsEntriesWhenTheGameSavesAgain()
	{
		Play.Start("MenuScene");
		string slot = Slot("up2/1\ntotalScore/5000\n");
		Play.Wait(0.1f);
		// The slot restores a total of 5000, and this adds 100, giving the 5100 that must appear
		// in the rewritten file.
		ManagerScript.Instance.increaseTotalScore(100);

		// The entries that came back are pushed again, the total raised from the restored one
		Assert.Contains("up2/1", File.ReadAllLines(slot));
		Assert.Contains("totalScore/5100", File.ReadAllLines(slot));
		Play.NoErrors();
	}
}

public class ServiceTranslationTests
{
	[Fact]
	public void AFrenchDeviceGetsFrenchLabelsAndUnknownKeysComeBackAsThemselves()
	{
		Play.Start("MenuScene");
		// The language is switched after Start, which sets English. The menu is then loaded again
		// so its labels are read in French.
		Application.systemLanguage = SystemLanguage.French;
		try
		{
			Host.LoadScene("MenuScene");
			Play.Wait(0.1f);
			Assert.Equal("Évolution", Play.Text("BtnEvolutionLabel"));
			Assert.Equal("Réglages", Play.Text("BtnOptionsLabel"));
			Assert.Equal("No such key", TextManager.GetText("No such key"));
			Play.NoErrors();
		}
		finally { Application.systemLanguage = SystemLanguage.English; }
	}
}

public class ServiceSoundTests
{
	/// <summary>
	/// Every sound report starts with this prefix, so this predicate matches both effects and
	/// music.
	/// </summary>
	static bool Sound(string report) => report.StartsWith("[sound]");

	[Fact]
	public void TurningSoundOffSilencesEffectsAndMusic()
	{
		Play.Start("MenuScene");
		Play.Wait(1);
		// With sound still on, this tap plays the button sound, which shows that the silence
		// checked below is meaningful.
		Assert.Contains("[sound] Btn", Play.Reports(() => Play.Tap("BtnOptions")));
		Play.Wait(2);
		// The tap that turns sound off makes no sound itself. The pref defaults to 1 when missing,
		// so reading 0 shows it was stored.
		Assert.DoesNotContain(Play.Reports(() => Play.Tap("BtnSound")), Sound);
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Assert.False(Play.Find("CheckSound").GetComponent<Renderer>().enabled);

		Play.Tap("BtnOptionsBack");
		Play.Wait(2);
		// The wait covers two async load periods plus half a second, long enough for the menu to
		// reach the game through the loading scene.
		string[] reports = Play.Reports(() => { Play.Tap("BtnEvolution"); Play.Wait(2 * Host.AsyncLoadSeconds + 0.5f); });
		Assert.Equal("Game", Host.Scene);
		Assert.DoesNotContain(reports, Sound);
		Assert.False(SoundManager.Instance.listAudio[0].isPlaying);
		// The crossfade is called directly to check that it does not start the second source while
		// sound is off.
		SoundManager.Instance.playFade2Music(SoundType.MusicBoss, 1); // a crossfade too
		Assert.False(SoundManager.Instance.listAudio[1].isPlaying);
		Play.NoErrors();
	}

	[Fact]
	public void TheWarningFadesTheMusicOutAndTheBossMusicFadesIn()
	{
		Play.Game(5); // warning at 25 s, boss at 29 s
		AudioSource music() => SoundManager.Instance.listAudio[0];
		// Times count from the game's start. At 26 s the warning is one second in, at 27.5 s the
		// old music has stopped, at 30 s the boss music is one second in, and at 31.5 s it is at
		// full volume.
		Play.Wait(26);
		Assert.Equal("Music", music().clip.name);
		Assert.InRange(music().volume, 0.4f, 0.6f);
		Play.Wait(1.5f);
		Assert.Equal(0, music().volume);
		Assert.False(music().isPlaying);

		Play.Wait(2.5f);
		Assert.Equal("MusicBoss", music().clip.name);
		Assert.True(music().isPlaying);
		Assert.InRange(music().volume, 0.4f, 0.6f);
		Play.Wait(1.5f);
		Assert.Equal(1, music().volume);
		Play.NoErrors();
	}
}

public class ServiceAppOfTheDayTests
{
	const string Button = "NGUIButtonAppOfTheDayAndroid";

	/// <summary>
	/// Sends an answer straight to the plugin's event handler. Fields are separated by '§', and a
	/// valid answer has four: a name, an icon path, an id and a link.
	/// </summary>
	static void Answer(string parameters) => AndroidPlugin.EventHandler.Instance.Mmusia_AppOfTheDayReady(parameters);

	// The icon is read on another thread: frames until it is in, or a real-time limit
	static void FramesUntil(System.Func<bool> done)
	{
		// The loop allows at most 300 sleeps of 5 ms plus frames, and it stops early once done is
		// true. Callers assert afterwards, so hitting the limit fails the test.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Thread.Sleep(5);
			Host.Frame();
		}
	}

	[Fact]
	public void AnAppOfTheDayShowsItsIconAndOpensItsLink()
	{
		Play.Start("MenuScene");
		// The "none" report must not appear within the first 1.9 s, and it must appear by 2.1 s.
		Assert.DoesNotContain("[mmusia] app of the day if available: none", Play.Reports(() => Play.Wait(1.9f)));
		Assert.Contains("[mmusia] app of the day if available: none", Play.Reports(() => Play.Wait(0.2f)));

		string icon = Path.GetTempFileName();
		try
		{
			// Any bytes will do here, because the test only checks that a texture gets set.
			File.WriteAllBytes(icon, new byte[] { 1, 2, 3 });
			UITexture texture = Play.Find(Button).GetComponent<UITexture>();
			Answer("Space Race§" + icon + "§id7§http://store.example/app7");
			FramesUntil(() => texture.mainTexture != null);
			Assert.NotNull(texture.mainTexture);

			// Reports containing "app of the day?" are filtered out, so only the click and the
			// opened link are compared, in that order.
			Assert.Equal(new[] { "[mmusia] app of the day click id7", "[url] http://store.example/app7" },
				Play.Reports(() => Play.Tap(Button)).Where(r => !r.Contains("app of the day?")));
			Play.NoErrors();
		}
		finally { File.Delete(icon); }
	}

	[Fact]
	public void AnAnswerWithoutFourFieldsOrWithoutItsIconShowsNoApp()
	{
		Play.Start("MenuScene");
		Play.Wait(1);
		string[] reports = Play.Reports(() =>
		{
			// An answer with three fields and one with five are both rejected. So no download,
			// link or click follows, and the texture stays empty.
			Answer("Space Race§/tmp/icon.png§id7");
			Answer("Space Race§/tmp/icon.png§id7§http://store.example/app7§more");
			Play.Wait(0.2f);
			Play.Tap(Button);
		});
		Assert.DoesNotContain(reports, r => r.StartsWith("[www]") || r.StartsWith("[url]") || r.Contains("click"));
		Assert.Null(Play.Find(Button).GetComponent<UITexture>().mainTexture);

		// A well-formed answer whose icon file does not exist removes the button entirely, which
		// is what FramesUntil waits for.
		Answer("Space Race§" + Path.Combine(Application.persistentDataPath, "missing.png") + "§id8§http://store.example/app8");
		FramesUntil(() => Play.Find(Button) == null);
		Assert.Null(Play.Find(Button));
		Play.NoErrors();
	}

	[Fact]
	public void ThePanelHidesBehindTheQuitQuestionAndComesBack()
	{
		Play.Start("MenuScene");
		Play.Wait(1);
		// Escape opens the quit question. The panel is absent while the question shows, and it
		// comes back with its button after BtnNo.
		Play.Escape();
		Assert.True(Play.Shown("PopupTitle"));
		Assert.Null(Play.Find("AppOfDayPanel"));
		Play.Tap("BtnNo");
		Assert.NotNull(Play.Find("AppOfDayPanel"));
		Assert.NotNull(Play.Find(Button));
		Play.NoErrors();
	}

	[Fact]
	public void AnMmusiaButtonCallsMmusiaForItsType()
	{
		Play.Start("MenuScene");
		Play.Wait(1);
		// The button is built at runtime. Click sets each type in turn and joins the reports
		// produced by the OnClick message.
		GameObject go = new GameObject("MMUSIAButton");
		MMUSIAButton button = go.AddComponent<MMUSIAButton>();
		string Click(MMUSIAButton.enumMMUSIAButonType type)
		{
			button.MMUSIAButtonType = type;
			return string.Join(" | ", Play.Reports(() => go.SendMessage("OnClick")));
		}

		Assert.Equal("[mmusia] more games | [ads] hide", Click(MMUSIAButton.enumMMUSIAButonType.MoreGames));
		// The main menu ignores taps while the list is open, until a Close button closes it
		Assert.DoesNotContain("[analytics] /menu/options", Play.Reports(() => Play.Tap("BtnOptions")));
		// Close makes no report, but the menu responds to taps again, as the options analytics
		// report shows.
		Assert.Equal("", Click(MMUSIAButton.enumMMUSIAButonType.Close));
		Assert.Contains("[analytics] /menu/options", Play.Reports(() => Play.Tap("BtnOptions")));

		Assert.Equal("[mmusia] news | [ads] hide", Click(MMUSIAButton.enumMMUSIAButonType.MMUSIANews));
		Assert.Equal("[mmusia] download dialog", Click(MMUSIAButton.enumMMUSIAButonType.OpenFromPromoDialog));
		// After News and the download dialog, the menu does not count the list as open.
		Assert.False(Play.Find("MainMenu").GetComponent<MainMenuScript>().mmusiaIsOpen);
		Assert.Equal("[mmusia] app of the day clicked", Click(MMUSIAButton.enumMMUSIAButonType.AppOfDay));
		Assert.Equal("[url] http://m.appstudio.example/?os=android", Click(MMUSIAButton.enumMMUSIAButonType.RenriVanLogo));
		// The None type produces no report at all.
		Assert.Equal("", Click(MMUSIAButton.enumMMUSIAButonType.None));
		Play.NoErrors();
	}
}

public class ServiceReminderTests
{
	[Fact]
	public void RemindersAreScheduledForTheirDaysAtStartAndOnPause()
	{
		Play.Start("MenuScene");
		// The first eight reports are one clear followed by seven reminders. The third
		// space-separated word of each reminder is its day count, for example "1" from "[alerts]
		// in 1 days: ...".
		string[] first = Host.Reports.Take(8).ToArray();
		Assert.Equal("[alerts] clear", first[0]);
		Assert.Equal(new[] { "1", "3", "7", "14", "21", "28", "35" }, first.Skip(1).Select(r => r.Split(' ')[2]));
		// The checks show that day 21 repeats the day-1 text, while day 14 has a text of its own.
		Assert.Equal("[alerts] in 1 days: The aliens are back! Come and defend the galaxy in Shooter.", first[1]);
		Assert.Equal("[alerts] in 14 days: It has been a while! A boss awaits you in Shooter.", first[4]);
		Assert.Equal("[alerts] in 21 days: The aliens are back! Come and defend the galaxy in Shooter.", first[5]);

		// Sending the pause message directly must produce the same clear and the same seven
		// reminders, in the same order.
		string[] again = Play.Reports(() => Play.Find("IOSLocalNotif").SendMessage("OnApplicationPause", true));
		Assert.Equal(first, again);
		Play.NoErrors();
	}
}

public class ServiceEffectsTests
{
	static GameObject Spawn(GameObject prefab) => (GameObject)Object.Instantiate(prefab, new Vector3(160, 240, -4), Quaternion.identity);

	/// <summary>
	/// The sky scrolls by moving the main texture's vertical offset, so y tells how far it has
	/// moved.
	/// </summary>
	static float Scroll() => Play.Find("Sky").GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y;

	[Fact]
	public void ExplosionWarningAndBackgroundPlayOut()
	{
		GameManagerScript game = Play.Game(0);
		float scroll = Scroll();
		GameObject explosion = Spawn(game.pfStarShip.GetComponent<ShipScript>().explosion);
		GameObject warning = Spawn(game.pfWarning);
		Renderer banner = warning.GetComponent<Renderer>();
		Assert.Contains("[sound] Warning", Play.Reports(() => Play.Wait(0.6f)));
		// A destroyed Unity object compares as false, so this shows the explosion ended within 0.6
		// s.
		Assert.False(explosion);
		Assert.True(banner.enabled);

		// At 1.1 s the banner is off and the sky has moved -0.22, which is 1.1 s downward at the
		// stated rate. The banner then lights again with another sound, and by 6.1 s the warning
		// object has been destroyed.
		Play.Wait(0.5f);
		Assert.False(banner.enabled);
		Assert.Equal(-0.22f, Scroll() - scroll, 2); // 0.2 a second
		Assert.Contains("[sound] Warning", Play.Reports(() => Play.Wait(1)));
		Assert.True(banner.enabled);
		Play.Wait(4);
		Assert.False(warning);
		Play.NoErrors();
	}

	[Fact]
	public void EffectsHoldStillWhileTheGameIsPaused()
	{
		GameManagerScript game = Play.Game(0);
		// While the game is paused, six seconds move neither the effects nor the sky. After
		// resume, the same six seconds finish both.
		Play.Tap("BtnPause");
		float scroll = Scroll();
		GameObject explosion = Spawn(game.pfStarShip.GetComponent<ShipScript>().explosion);
		GameObject warning = Spawn(game.pfWarning);
		Play.Wait(6);
		Assert.True(explosion);
		Assert.True(warning);
		Assert.Equal(scroll, Scroll());

		Play.Tap("BtnResume");
		Play.Wait(6);
		Assert.False(explosion);
		Assert.False(warning);
		Play.NoErrors();
	}

	[Fact]
	public void TheShieldPreviewLightsUpWhereItIsTouched()
	{
		// These prefs skip the first launch and the upgrade tutorial, and they give 100 stars so
		// that the third upgrade button opens the shield preview.
		Play.Start("MenuScene", ("noFirstLaunch", 1), ("TutoUp", 1), ("nbStar", 100));
		Play.Wait(1);
		Play.Tap("BtnEvolution");
		Play.Wait(2);
		Play.Tap("UpgradeBtn3");
		Material shield = Play.Find("TutoShield(Clone)").GetComponent<Renderer>().material; // 60x60 at (160, 180)

		// Measured from the shield's lower-left corner (130, 150), the touch lands at 30/60 = 0.5
		// across and 15/60 = 0.25 up. The collision alpha starts low and reaches 1 after 0.6 s.
		Commands.Hold(160, 165, 0.2f);
		Assert.Equal(new Vector4(0.5f, 0.25f), shield.GetVector("_Collision"));
		Assert.True(shield.GetFloat("m_CollisionAlpha") < 0.1f);
		Play.Wait(0.6f);
		Assert.Equal(1, shield.GetFloat("m_CollisionAlpha"), 3);
		Play.NoErrors();
	}
}
