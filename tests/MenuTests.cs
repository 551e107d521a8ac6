/*
 * Drives MenuScene through taps, Escape and frame waits, and checks texts, drawn locks, enabled
 * buttons, saved PlayerPrefs and reported service lines. Menu starts the scene with saved prefs
 * and waits for the start-up cloud answers. Upgrades builds on it for a returning player who has
 * seen the upgrade tutorial and opens the upgrade menu, where most later tests begin. Slide covers
 * menu moves, and Host.AsyncLoadSeconds covers scene loads.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The menus of MenuScene as the host builds it, driven through taps, keys and frames.
public class MenuTests
{
	const float Slide = 2.5f; // a menu sliding in or out, and a bit more

	static ManagerScript M => ManagerScript.Instance;

	// The menu scene once the start-up cloud answers (sign-in and load) have come back
	static void Menu(params (string, int)[] prefs)
	{
		Play.Start("MenuScene", prefs);
		Play.Wait(1);
	}

	// A returning player's upgrade menu, reached through Evolution
	static void Upgrades(params (string, int)[] prefs)
	{
		// noFirstLaunch makes Evolution open the upgrade menu rather than start level 1, and
		// TutoUp skips that menu's tutorial popup (compare the Evolution test).
		Menu(prefs.Concat(new[] { ("noFirstLaunch", 1), ("TutoUp", 1) }).ToArray());
		Play.Tap("BtnEvolution");
		Play.Wait(Slide);
	}

	// A popup's words, whatever its line breaks
	static string Said(string name) => Regex.Replace(Play.Text(name), @"\s+", " ");

	static bool Drawn(string name) => Play.Find(name).GetComponent<Renderer>().enabled;

	static bool Enabled(string name) => Play.Find(name).GetComponent<tk2dButton>().enabled;

	/// <summary>
	/// Counts the TutoFireScript previews that an upgrade's popup shows.
	/// </summary>
	static int Previews => Object.FindObjectsOfType(typeof(TutoFireScript)).Length;

	[Fact]
	public void MainMenuOpensWithSurvivalLockedBeforeTheFirstWin()
	{
		Menu();
		Assert.True(Play.Shown("BtnEvolutionLabel"));
		Assert.Equal("Survival", Play.Text("BtnSurvivalLabel"));
		Assert.True(Drawn("LockSurvival"));

		Play.Tap("BtnSurvival");
		Assert.Equal("Tutorial", Said("PopupTitle"));
		Assert.Contains("Survival mode opens", Said("PopupText"));
		// Waiting past a scene load shows that the locked Survival starts no game.
		Play.Wait(Host.AsyncLoadSeconds + 0.1f);
		Assert.Equal("MenuScene", Host.Scene);
		Play.Tap("BtnOk");
		Assert.Null(Play.Find("Popup"));
		Play.NoErrors();
	}

	[Fact]
	public void OptionsTogglesAreSavedAndMoveTargetShowsItsTutorial()
	{
		Menu();
		Play.Tap("BtnOptions");
		Play.Wait(0.1f); // it slides in from the right
		Assert.InRange(((OptionsScript)Object.FindObjectOfType(typeof(OptionsScript))).transform.localPosition.x, 1, Screen.width - 1);
		Play.Wait(Slide);
		Assert.Contains("[sound] Btn", Play.Reports(() => Play.Tap("BtnVibration")));
		// Sound is off from here on.
		Play.Tap("BtnSound");
		string[] move = Play.Reports(() => Play.Tap("BtnMove"));
		Assert.DoesNotContain("[sound] Btn", move); // the sound is off now
		Assert.Contains("[games] save state 0", move);
		Assert.Equal("Tutorial", Said("PopupTitle"));
		Assert.Contains("Move Target is on", Said("PopupText"));
		Play.Tap("BtnOk");
		Play.NoErrors();

		// The app started again on the same saved data
		Host.Reset();
		Host.LoadScene("MenuScene");
		Host.Frame();
		// After the reload, sound and vibration read off and move target on.
		Assert.False(Drawn("CheckSound"));
		Assert.False(Drawn("CheckVibration"));
		Assert.True(Drawn("CheckMove"));
		Play.NoErrors();
	}

	[Fact]
	public void MainMenuLinksReachThePluginAndBackAsksToQuit()
	{
		Menu();
		Assert.Contains("[share] I'm blasting aliens in Shooter, a space shoot'em up. Can you beat my score? http://m.studio.example/Shooter/",
			Play.Reports(() => Play.Tap("BtnShare")));
		Assert.Contains("[facebook] YOUR_FACEBOOK_PAGE_ID", Play.Reports(() => Play.Tap("BtnFacebook")));
		Assert.Contains("[mmusia] more games", Play.Reports(() => Play.Tap("BtnMoreGames")));
		Assert.DoesNotContain("[analytics] /menu/share", Play.Reports(() => Play.Tap("BtnShare"))); // the list is open
		// Escape closes the open list only one frame later, so 0.1 s passes before the next tap.
		Play.Escape();
		Play.Wait(0.1f);
		Assert.Contains("[mmusia] news", Play.Reports(() => Play.Tap("BtnNews")));
		Play.Escape();
		Play.Wait(0.1f);

		// With no list open, Escape asks to quit; No closes the popup and brings back the
		// app-of-the-day button, and Yes reports the quit.
		Play.Escape();
		Assert.Contains("quit the game", Said("PopupTitle"));
		Assert.Null(Play.Find("AppOfDayPanel"));
		Play.Tap("BtnNo");
		Assert.Null(Play.Find("Popup"));
		Assert.NotNull(Play.Find("NGUIButtonAppOfTheDayAndroid"));
		Assert.False(Host.QuitRequested);

		Play.Escape();
		Assert.Contains("[app] quit", Play.Reports(() => Play.Tap("BtnYes")));
		Play.NoErrors();
	}

	[Fact]
	public void EvolutionStartsLevelOneFirstThenOpensUpgradesAndSurvivalStartsOnceUnlocked()
	{
		Menu();
		Play.Tap("BtnEvolution");
		Play.Wait(Host.AsyncLoadSeconds);
		Assert.Equal("LoadingScene", Host.Scene);
		// A first launch goes straight to Evolution level 1 on easy.
		Assert.Equal((GameType.Evolution, 1, 0), (M.mode, M.level, M.diff));
		Play.NoErrors();

		Menu(("noFirstLaunch", 1));
		Assert.False(Drawn("LockSurvival"));
		Play.Tap("BtnEvolution");
		Play.Wait(Slide);
		Assert.Equal("MenuScene", Host.Scene);
		Assert.True(Play.Shown("NbStars"));
		Assert.Contains("upgrade your ship", Said("PopupText")); // the upgrades' first-time tutorial
		Play.Tap("BtnOk");
		Play.Tap("BtnUpgradeBack");
		Play.Wait(Slide);
		Play.Tap("BtnSurvival");
		Play.Wait(Host.AsyncLoadSeconds);
		Assert.Equal("LoadingScene", Host.Scene);
		Assert.Equal((GameType.Survival, 1, 0), (M.mode, M.level, M.diff));
		Assert.Equal(1, PlayerPrefs.GetInt("TutoUp"));
		Play.NoErrors();
	}

	[Fact]
	public void BuyingAnUpgradeSpendsStarsRaisesItsLevelAndSavesToTheCloud()
	{
		// up0 at 2 is its maximum, so upgrade 1 shows Max and is disabled; upgrade 4 costs 60,
		// more than the 50 stars, so it is greyed and disabled.
		Upgrades(("nbStar", 50), ("up0", 2));
		Assert.Equal("X 50", Play.Text("NbStars"));
		Assert.Equal("Max", Play.Text("UpLevel1"));
		Assert.False(Enabled("UpgradeBtn1"));
		Assert.Equal("60", Play.Text("UpPrice4"));
		Assert.Equal(Color.gray, Play.Find("UpgradeBtn4").GetComponent<tk2dSprite>().color);
		Assert.False(Enabled("UpgradeBtn4"));

		Play.Tap("UpgradeBtn8"); // Fire, 20 stars
		Assert.Equal("Fire", Said("PopupTitle"));
		Assert.Equal("20", Play.Text("PopupPrice"));
		Assert.NotEqual(0, Previews);
		string[] buy = Play.Reports(() => Play.Tap("BtnYes"));
		Assert.Contains("[analytics] /menu/upgrade/buy/Power_Fire", buy);
		Assert.Contains("[games] save state 0", buy);
		// 50 − 20 leaves 30 stars.
		Assert.Equal("X 30", Play.Text("NbStars"));
		Assert.Equal("Lv. 1", Play.Text("UpLevel8"));
		Assert.Equal("100", Play.Text("UpPrice8"));
		Assert.Equal(Color.gray, Play.Find("UpgradeBtn8").GetComponent<tk2dSprite>().color); // 100 stars: out of reach now
		// Each button saves under the index one below its number: UpgradeBtn8 is up7.
		Assert.Equal((30, 1), (PlayerPrefs.GetInt("nbStar"), PlayerPrefs.GetInt("up7")));
		Play.NoErrors();
	}

	// After a buy, tapping the upgrade now out of reach must leave the menu usable
	// (UpgradeMenuScript.onPopup disables the upgrades it greys, as enableBtn does)
	[Fact]
	public void AnUpgradeOutOfReachAfterABuyDoesNotFreezeTheMenu()
	{
		Upgrades(("nbStar", 50), ("tutoSelectLevel", 0));
		Play.Tap("UpgradeBtn8");
		Play.Tap("BtnYes"); // Fire: 20 of the 50 stars; its next level costs 100
		// The second tap on Fire, now grey, opens no popup, and the Next button still works.
		Play.Tap("UpgradeBtn8");
		Assert.Null(Play.Find("Popup"));
		Play.Tap("BtnUpgradeNext");
		Play.Wait(Slide);
		Assert.True(Play.Shown("LevelNumber"));
		Play.NoErrors();
	}

	[Fact]
	public void LevelSelectShowsStarsLocksAndDifficultiesAndLaunchesTheChoice()
	{
		// Per-level prefs count from 0: nbStar0 and diff0 belong to level 1 and diff1 to level 2.
		// diff0 at 2 opens Hard on level 1; diff1 at 0 keeps Medium locked on level 2.
		Upgrades(("tutoSelectLevel", 0), ("levelMax", 2), ("nbStar0", 3), ("diff0", 2), ("diff1", 0), ("lastDiff", 1));
		Play.Tap("BtnUpgradeNext");
		Play.Wait(Slide);
		Assert.Equal("01", Play.Text("LevelNumber"));
		Assert.Equal("3", Play.Text("LevelStars1"));
		Assert.False(Drawn("LevelLock2"));
		Assert.True(Drawn("LevelLock3"));
		Assert.False(Drawn("HardLock"));

		Play.Tap("2");
		Play.Wait(1);
		Assert.Equal("02", Play.Text("LevelNumber"));
		Assert.False(Drawn("EasyLock"));
		Assert.True(Drawn("MediumLock"));
		Assert.False(Enabled("Medium"));

		// Level 3 is above levelMax, so Play is hidden and disabled.
		Play.Tap("3");
		Play.Wait(1);
		Assert.False(Drawn("BtnPlay"));
		Assert.False(Enabled("BtnPlay"));

		Play.Tap("1");
		Play.Wait(1);
		Play.Tap("Hard");
		Play.Tap("BtnPlay");
		Play.Wait(Host.AsyncLoadSeconds);
		Assert.Equal("LoadingScene", Host.Scene);
		Assert.Equal((GameType.Evolution, 1, 2), (M.mode, M.level, M.diff));
		// lastLevel saves level 1 as index 0.
		Assert.Equal((2, 0), (PlayerPrefs.GetInt("lastDiff"), PlayerPrefs.GetInt("lastLevel")));
		Play.NoErrors();
	}

	// Level select: a quick tap on the level's card plays it, only when the level is unlocked
	[Fact]
	public void TappingALevelCardPlaysItOnlyWhenUnlocked()
	{
		Upgrades(("tutoSelectLevel", 0), ("levelMax", 1), ("lastLevel", 1));
		Play.Tap("BtnUpgradeNext");
		Play.Wait(Slide);
		// A 0.02 s hold at (160, 280) is a quick tap on the card; lastLevel 1 shows level 2 first,
		// which is locked, so nothing loads.
		Commands.Hold(160, 280, 0.02f);
		Play.Wait(Host.AsyncLoadSeconds);
		Assert.Equal("MenuScene", Host.Scene);

		Play.Tap("1");
		Play.Wait(1);
		Commands.Hold(160, 280, 0.02f);
		Play.Wait(Host.AsyncLoadSeconds);
		Assert.Equal("LoadingScene", Host.Scene);
		Assert.Equal(1, M.level);
		Play.NoErrors();
	}

	[Fact]
	public void StoreShowsPacksAndAddsStarsOnlyForAPaidPurchase()
	{
		Upgrades(("nbStar", 10));
		// The store is opened by calling the Menu object's MenuScript.
		Play.Find("Menu").GetComponent<MenuScript>().goMagmaStore();
		Play.Wait(Slide);
		Assert.Equal("1,000", Play.Text("ItemStars0"));
		Assert.Equal("50,000", Play.Text("ItemStars4"));

		// The request is reported and answered with a failure popup; nbStar stays 10.
		Assert.Contains("[billing] purchase com.renrivan.game.shooter.pack2", Play.Reports(() => Play.Tap("Item1")));
		Assert.Contains("purchase failed", Said("PopupText"));
		Assert.Equal(10, PlayerPrefs.GetInt("nbStar"));
		Play.Tap("BtnOk");

		// A purchase with purchaseState "0" for Item1's pack adds 3000 stars (10 to 3010), sets
		// noPub and hides the ads.
		string[] paid = Play.Reports(() => AndroidPlugin.EventHandler.Instance.Inapp_onPurchase(
			new AndroidPlugin.Inapp.PurchaseDetails { productId = "com.renrivan.game.shooter.pack2", purchaseState = "0" }));
		Assert.Contains("[games] save state 0", paid);
		Assert.Contains("[ads] hide", paid);
		Assert.Equal((3010, 1), (PlayerPrefs.GetInt("nbStar"), PlayerPrefs.GetInt("noPub")));
		Play.Tap("BtnStoreBack");
		Play.Wait(Slide);
		Assert.Equal("X 3010", Play.Text("NbStars"));
		Play.NoErrors();
	}

	// SelectLevelScript.Start reads levelMax, which a menu loaded again (no cloud answer) relies on
	[Fact]
	public void BackFromAGameANewPlayerStillSeesLevelTwoLocked()
	{
		Menu(("TutoUp", 1), ("tutoSelectLevel", 0));
		M.menu = MenuType.UpgradeMenu; // as the end score's Upgrade button
		TransManager.Instance.LoadScene("MenuScene", true);
		Play.Wait(Host.AsyncLoadSeconds + 0.1f);
		Play.Tap("BtnUpgradeNext");
		Play.Wait(Slide);
		Play.Tap("2");
		Play.Wait(1);
		Assert.Equal("02", Play.Text("LevelNumber"));
		Assert.True(Drawn("LevelLock2"));
		Assert.False(Drawn("BtnPlay"));
		Assert.False(Enabled("BtnPlay"));
		Play.NoErrors();
	}

	// The cloud refresh does not add onUpgrade to the upgrade buttons again
	[Fact]
	public void AfterTheCloudRefreshOneTapMakesOnePreviewAndClosingLeavesNone()
	{
		Upgrades(("nbStar", 50));
		Play.Tap("UpgradeBtn8");
		// One tap makes one preview, and BtnNo removes it.
		Assert.Equal(1, Previews);
		Play.Tap("BtnNo");
		Assert.Equal(0, Previews);
		Assert.Equal("X 50", Play.Text("NbStars"));
		Play.NoErrors();
	}
}
