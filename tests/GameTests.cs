/*
 * Plays the Game scene frame by frame through Play and Host and checks what a player would see:
 * spawn times and paths, HUD texts and bars, saved PlayerPrefs and the lines the services report.
 * GamePlay gathers the shared helpers: waiting to a level time, finding the ship and clones by
 * name, spawning prefabs taken from the running GameManagerScript, and shortcuts for bonuses, hits
 * and deaths. Each test starts a fresh game with Play.Game, passing saved prefs such as upgrade
 * levels and move mode, and ends with Play.NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Game scene: levels, ship, weapons, damage, bonuses, bomb, pause, end score, survival.
static class GamePlay
{
	/// <summary>
	/// An expression-bodied property, read on every access, so after Play.Game loads a new scene it
	/// gives that scene's manager.
	/// </summary>
	public static GameManagerScript Gms => GameManagerScript.Instance;

	// Level time: the Game scene's first frame follows the 2 s load
	public static void At(float levelTime) => Play.Wait(levelTime - (Time.time - Host.AsyncLoadSeconds - 0.02f));

	/// <summary>
	/// Looked up by its clone name on each access, so it is null once the last life is lost, as the
	/// Game Over test checks.
	/// </summary>
	public static GameObject Ship => Play.Find("StarShip(Clone)");

	public static Vector2 Pos(GameObject go) => go.transform.position;

	/// <summary>
	/// Only objects with a Collider are found; Distinct keeps an object with several colliders
	/// once.
	/// </summary>
	public static GameObject[] All(string name) => Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
		.Select(c => c.gameObject).Where(g => g.name == name).Distinct().ToArray();

	/// <summary>
	/// Positions must match within 0.01 units, and the failure message shows both points.
	/// </summary>
	public static void Near(Vector2 expected, GameObject go) => Assert.True((Pos(go) - expected).magnitude < 0.01f, expected + " != " + Pos(go));

	/// <summary>
	/// A bar's fill is its x scale on a 100-point scale: 1 is full, and a 5-point hit leaves 0.95.
	/// </summary>
	public static float Bar(string name) => Play.Find(name).transform.localScale.x;

	public static bool Drawn(string name) => Play.Find(name).GetComponent<Renderer>().enabled;

	/// <summary>
	/// z = -2 is the depth readLevel gives level objects, as the pos (160, 500, -2) in
	/// LevelReadingTests shows.
	/// </summary>
	public static GameObject Spawn(GameObject prefab, Vector2 at) =>
		(GameObject)Object.Instantiate(prefab, new Vector3(at.x, at.y, -2), Quaternion.identity);

	/// <summary>
	/// Generator ids start at 1, so id 1 is listEnemy[0].
	/// </summary>
	static GameObject Prefab(int id) => Gms.generatorEnemy.GetComponent<GeneratorEnemyScript>().listEnemy[id - 1];

	// An enemy of the generator's list (0: the first boss) that waits where it is put
	public static GameObject Enemy(int id, float x, float y)
	{
		// Id 0 takes the first boss prefab instead of an entry of the generator's list.
		GameObject e = Spawn(id == 0 ? Gms.listPfBoss[0] : Prefab(id), new Vector2(x, y));
		// The 100 s pause outlasts every test here, so the enemy moves only if something else
		// moves it.
		e.GetComponent<EnemyScript>().listMvt.Add(new PauseAction { timePause = 100 });
		return e;
	}

	/// <summary>
	/// The enemy laser and the star bonus come from Enemy1's prefab references, so the tests need
	/// no prefabs of their own.
	/// </summary>
	public static GameObject EnemyLaser => Prefab(1).GetComponent<EnemyScript>().pfLaser;

	public static GameObject Star => Prefab(1).GetComponent<EnemyScript>().generatorBoom.GetComponent<GeneratorBoomScript>().pfBonusStar;

	// A bonus put on the ship, picked up on the next frame
	public static void Give(GameObject bonus)
	{
		Spawn(bonus, Pos(Ship));
		Play.Wait(0.04f);
	}

	public static void Hit(GameObject what)
	{
		// The thing is spawned right on the ship, and the 0.3 s wait lets the hit land before the
		// bars are read.
		Spawn(what, Pos(Ship));
		Play.Wait(0.3f);
	}

	public static void KillShip()
	{
		// 1000 damage is ten times the 100-point life bar, so one call takes a life; the 1.1 s
		// wait lets the next ship come before lives are checked.
		Ship.GetComponent<ShipScript>().damagePlayer(1000);
		Play.Wait(1.1f);
	}
}

public class GameLevelTests
{
	[Fact]
	public void ALevelBringsEnemiesBonusesWarningAndBossOnTimeAlongTheirPaths()
	{
		// up7 is the Fire upgrade (bought as up7 in MenuTests); with it at 1 the level's fire
		// bonus can appear, which the next test shows it does not do without.
		Play.Game(5, prefs: new[] { ("move", 1), ("up7", 1) });
		Host.Pointer(true, new Vector2(20, 100)); // the ship waits aside, out of the way
		// Nothing at 0.96 s and enemies at 1.1 s place the first wave's start between the two.
		GamePlay.At(0.96f);
		Assert.Empty(GamePlay.All("Enemy1(Clone)"));
		GamePlay.At(1.1f);
		// The leftmost clone of the wave is the one whose path starts at x = 60.
		GameObject left = GamePlay.All("Enemy1(Clone)").OrderBy(e => e.transform.position.x).First();
		Assert.Equal(60, left.transform.position.x, 1);
		GamePlay.At(1.6f); // each of the two waves: one enemy every 0.5 s
		Assert.Equal(4, GamePlay.All("Enemy1(Clone)").Length);
		// its bezier path (60,520) (60,240) (260,-60) goes through the curve's middle point (110,235)
		float closest = 1000;
		for (; left.transform.position.y > 200; Play.Wait(0.02f))
			closest = System.Math.Min(closest, (GamePlay.Pos(left) - new Vector2(110, 235)).magnitude);
		// Up to 2 units off is allowed, since frames sample the path at steps.
		Assert.InRange(closest, 0, 2);

		GamePlay.At(8f); // Enemy2 went down to (160,350) and pauses there 1 s, then leaves to the right
		GameObject e2 = GamePlay.All("Enemy2(Clone)").OrderBy(e => e.transform.position.y).First();
		GamePlay.Near(new Vector2(160, 350), e2);
		Assert.Empty(GamePlay.All("BonusFire(Clone)"));
		GamePlay.At(8.8f); // and the fire bonus came at 8 s
		GamePlay.Near(new Vector2(160, 350), e2);
		Assert.Single(GamePlay.All("BonusFire(Clone)"));
		GamePlay.At(9.3f);
		Assert.True(e2.transform.position.x > 170);
		GamePlay.At(13f); // gone at the end of its path, off screen
		// Assert.False works on a destroyed object because a UnityEngine.Object converts to false
		// once destroyed.
		Assert.False(e2);

		GamePlay.At(24.9f);
		Assert.Null(Play.Find("WarningBanner(Clone)"));
		// Play.Reports collects only the lines printed while its action runs, so the warning sound
		// is checked within this window.
		string[] reports = Play.Reports(() => GamePlay.At(25.2f));
		Assert.NotNull(Play.Find("WarningBanner(Clone)"));
		Assert.Contains("[sound] Warning", reports);
		GamePlay.At(28.9f);
		Assert.Empty(GamePlay.All("Boss1(Clone)"));
		reports = Play.Reports(() => GamePlay.At(29.1f));
		Assert.Single(GamePlay.All("Boss1(Clone)"));
		Assert.Contains("[sound] play MusicBoss (loop)", reports);
		// while the boss lives, a bonus falls every 10 s
		int bonuses = GameObject.FindGameObjectsWithTag("Bonus").Count(b => b.transform.position.y > 480);
		GamePlay.At(39.1f);
		Assert.Null(Play.Find("WarningBanner(Clone)")); // after 5 s
		Assert.Equal(bonuses + 1, GameObject.FindGameObjectsWithTag("Bonus").Count(b => b.transform.position.y > 480));

		// a sine path toward the right goes right
		SinAction sine = new SinAction { endPos = new Vector2(200, 0), sinAmpl = 10, sinOsci = 1 };
		sine.init(Vector2.zero);
		Vector2 at = Vector2.zero;
		for (int i = 0; i < 20; i++)
			at = sine.move(5);
		Assert.InRange(at.x, 50, 150);
		Play.NoErrors();
	}

	[Fact]
	public void AWeaponBonusOfTheLevelComesOnlyOnceItsWeaponIsUpgraded()
	{
		// Only move mode is set, so with no weapon upgraded the fire bonus due at 8 s never comes
		// while the shield bonus at 15 s still does.
		Play.Game(5, prefs: ("move", 1));
		Host.Pointer(true, new Vector2(20, 100));
		GamePlay.At(8.2f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Bonus"));
		GamePlay.At(15.2f);
		Assert.Single(GamePlay.All("BonusShield(Clone)"));
		Play.NoErrors();
	}
}

public class GameShipTests
{
	[Fact]
	public void TheShipEntersFollowsATouchInBothMoveModesAndFires()
	{
		Play.Game(2);
		GameObject ship = GamePlay.Ship;
		// The ship starts below the screen and flies in to (160, 50) within 0.5 s.
		Assert.True(ship.transform.position.y < 0);
		Play.Wait(0.5f);
		GamePlay.Near(new Vector2(160, 50), ship);
		// move 0: the ship follows the drag of a touch anywhere
		Host.Pointer(true, new Vector2(100, 200));
		Play.Wait(0.1f);
		Host.Pointer(true, new Vector2(60, 280));
		Play.Wait(1);
		Host.Pointer(false, new Vector2(60, 280));
		Play.Wait(0.5f);
		GamePlay.Near(new Vector2(120, 130), ship);
		// A fire laser at x = 120 shows the ship kept firing from its new place.
		Assert.Contains(GamePlay.All("LaserFire(Clone)"), l => Mathf.Abs(l.transform.position.x - 120) < 0.01f);

		// move 1: the ship goes under the touch
		Play.Game(2, prefs: ("move", 1));
		Play.Wait(0.5f);
		// In move mode 1 the ship ends at (250, 160), 40 units below the point held.
		Commands.Hold(250, 200, 1.5f);
		GamePlay.Near(new Vector2(250, 160), GamePlay.Ship);
		Play.NoErrors();
	}

	[Fact]
	public void TheShipStaysOnScreenAndIgnoresTouchesOnTheButtons()
	{
		Play.Game(2, prefs: ("move", 1));
		Play.Wait(0.5f);
		// Taps on the bomb, pause and resume buttons must not pull the ship; it stays at its start
		// (160, 50).
		Play.Tap("BtnBomb");
		Play.Tap("BtnPause");
		Play.Tap("BtnResume");
		Play.Wait(1);
		GamePlay.Near(new Vector2(160, 50), GamePlay.Ship);
		// Holding the top-right corner (319, 479) leaves the ship held at (305, 417) inside the
		// screen.
		Commands.Hold(319, 479, 2);
		GamePlay.Near(new Vector2(305, 417), GamePlay.Ship);
		Play.NoErrors();
	}
}

public class GameCombatTests
{
	[Fact]
	public void AKilledEnemyAddsScoreAndItsKillScoreAndStarFeedAchievements()
	{
		// Each counter starts just below a round value; one kill worth 100 points and one star
		// bring them to 100 kills, 20050 total score and 2000 stars.
		Play.Game(2, prefs: new[] { ("nbEnemiesKilled", 99), ("totalScore", 19950), ("totalStars", 1999) });
		GameObject enemy = GamePlay.Enemy(1, 160, 150);
		// The enemy sits in the ship's line at x = 160, so the ship's fire kills it within 3.5 s
		// and the star it drops is collected.
		string[] reports = Play.Reports(() => Play.Wait(3.5f));
		Assert.False(enemy);
		// The HUD score is nine digits wide.
		Assert.Equal("000000100", Play.Text("Score"));
		Assert.Equal(100, PlayerPrefs.GetInt("nbEnemiesKilled"));
		Assert.Equal(20050, PlayerPrefs.GetInt("totalScore"));
		Assert.Equal(2000, PlayerPrefs.GetInt("totalStars"));
		Assert.Contains("[sound] Star", reports);
		// a kill past two score steps at once unlocks both
		foreach (string ach in new[] { "destroyenemy1", "gettotalscore1", "gettotalscore2", "collectstars1" })
			Assert.Single(reports, "[games] achievement achievement." + ach + " 100%");
		Assert.Equal(1, PlayerPrefs.GetInt("ach12"));

		// two hits in one frame on a dying enemy count its kill once
		EnemyScript twice = GamePlay.Enemy(1, 300, 400).GetComponent<EnemyScript>();
		// Both calls come before the next frame; the score goes from 100 to 200 and kills from 100
		// to 101, one kill's worth.
		twice.damageEnemy(100);
		twice.damageEnemy(100);
		Play.Wait(0.04f);
		Assert.Equal("000000200", Play.Text("Score"));
		Assert.Equal(101, PlayerPrefs.GetInt("nbEnemiesKilled"));
		Play.NoErrors();
	}

	[Fact]
	public void TheAttackUpgradeMultipliesTheDamageEnemiesTake()
	{
		// With no Attack upgrade, 4 damage is half of Enemy1's 8 life on easy, so it lives; with
		// up9 at 3 the multiplied damage reaches 8 and it dies. The exact factor is not checked.
		foreach ((int attack, bool killed) in new[] { (0, false), (3, true) })
		{
			Play.Game(2, prefs: ("up9", attack));
			GameObject enemy = GamePlay.Enemy(1, 100, 300);
			enemy.GetComponent<EnemyScript>().damageEnemy(4); // Enemy1: 10 life x 0.8 (easy)
			Play.Wait(0.04f);
			Assert.Equal(killed, !enemy);
		}
		Play.NoErrors();
	}

	[Fact]
	public void AMissileAlsoHurtsTheEnemiesAroundWhatItHits()
	{
		Play.Game(2);
		GamePlay.Gms.listLevelShoot[0] = -1; // missiles only, as a missile bonus with no fire
		GamePlay.Gms.listLevelShoot[2] = 0;
		// Enemy3 takes the missiles and survives, while the Enemy1 beside it dies; the score of
		// 100 is that one Enemy1 kill.
		GameObject hit = GamePlay.Enemy(3, 160, 300);
		GameObject near = GamePlay.Enemy(1, 180, 272); // beside the missiles' way
		Play.Wait(3.5f);
		Assert.True(hit);
		Assert.False(near);
		Assert.Equal("000000100", Play.Text("Score"));
		Play.NoErrors();
	}
}

public class GameDamageTests
{
	[Fact]
	public void EnemyLasersAndCollisionsHurtTheShipAndLosingEveryLifeEndsTheGame()
	{
		Play.Game(2);
		// Waiting 3.2 s gets past the ship's starting invincibility, under which a hit at 0.5 s
		// changes nothing (next test).
		Play.Wait(3.2f);
		GamePlay.Hit(GamePlay.EnemyLaser); // 10 x 0.5 (easy)
		Assert.Equal(0.95f, GamePlay.Bar("LifeBar"), 3);
		GameObject enemy = GamePlay.Enemy(1, 160, 50);
		Play.Wait(0.3f); // 30 x 0.5, and the enemy dies
		Assert.False(enemy);
		Assert.Equal(0.8f, GamePlay.Bar("LifeBar"), 3);
		// The game starts with one life in reserve, shown X1; each KillShip takes one, and the one
		// after X0 ends the game.
		Assert.Equal("X1", Play.Text("NbLife"));
		GamePlay.KillShip();
		Assert.Equal("X0", Play.Text("NbLife"));
		Assert.NotNull(GamePlay.Ship);
		// The next ship comes with a full life bar.
		Assert.Equal(1f, GamePlay.Bar("LifeBar"));
		GamePlay.KillShip();
		Assert.Null(GamePlay.Ship);
		Assert.Equal("Game Over", Play.Text("StageClear"));
		Play.NoErrors();
	}

	// The first ship's shield breaks once its bar is empty (HudScript runs before ShieldScript)
	[Fact]
	public void TheShipIsInvincibleAtFirstAndItsShieldAbsorbsTheHitsUntilItBreaks()
	{
		Play.Game(2);
		Play.Wait(0.5f);
		GamePlay.Hit(GamePlay.EnemyLaser);
		Assert.Equal(1f, GamePlay.Bar("LifeBar"));
		Play.Wait(2.5f);
		GamePlay.Give(GamePlay.Gms.bonusShield);
		for (int i = 1; i <= 4; i++) // 60 shield against 15 a collision
		{
			GamePlay.Enemy(1, 160, 50);
			Play.Wait(0.3f);
			Assert.Equal(1f, GamePlay.Bar("LifeBar"));
			// After collision i the shield bar is 1 − i/4: 0.75, 0.5, 0.25, then 0.
			Assert.Equal(1 - i / 4f, GamePlay.Bar("ShieldBar"), 3);
		}
		Assert.False(GamePlay.Ship.GetComponent<ShipScript>().shieldIsActive);
		// The fifth collision finds no shield and takes its 15 from the hull: 1 to 0.85.
		GamePlay.Enemy(1, 160, 50);
		Play.Wait(0.3f);
		Assert.Equal(0.85f, GamePlay.Bar("LifeBar"), 3);
		Play.NoErrors();
	}

	// An enemy beam wears the shield, without a LaserScript to throw on, and spares the hull
	[Fact]
	public void AnEnemyBeamWearsTheShieldAndSparesTheHull()
	{
		Play.Game(2);
		Play.Wait(3.2f);
		GamePlay.Give(GamePlay.Gms.bonusShield);
		EnemyInfoScript boss = GamePlay.Gms.listPfBoss[0].GetComponent<EnemyScript>().prefabEnemyInfo.GetComponent<EnemyInfoScript>();
		// The boss's second shot pattern supplies the beam prefab, placed 100 units above the ship
		// so it reaches it.
		GameObject beam = GamePlay.Spawn(boss.listShoot[1].pfLaser, GamePlay.Pos(GamePlay.Ship) + new Vector2(0, 100));
		beam.GetComponentInChildren<BigLaserScript>().damage = 60; // 60 x 0.5 (easy) a second against 60 shield
		Play.Wait(1);
		Assert.Equal(1f, GamePlay.Bar("LifeBar"));
		// 30 a second for 1 s takes half of the 60 shield, checked to one decimal.
		Assert.Equal(0.5f, GamePlay.Bar("ShieldBar"), 1);
		Play.NoErrors();
	}

	[Fact]
	public void LosingALifeTakesALevelFromEachWeapon()
	{
		// up6 caps the missile level: at 2, two missile bonuses show 2/2.
		Play.Game(2, prefs: new[] { ("up6", 2), ("up8", 1) });
		Play.Wait(0.5f);
		GamePlay.Give(GamePlay.Gms.bonusMissile);
		GamePlay.Give(GamePlay.Gms.bonusMissile);
		Assert.Equal("2/2", Play.Text("LvlSecondary"));
		GamePlay.KillShip();
		// One death drops the missile level from 2 to 1, and missiles still fire at level 1.
		Assert.Equal("1/2", Play.Text("LvlSecondary"));
		Play.Wait(1.5f);
		Assert.NotEmpty(GamePlay.All("LaserMissile(Clone)"));
		Play.NoErrors();
	}

	// The Defense upgrade (up5) reduces the damage of a hit, not the Attack upgrade (up9)
	[Fact]
	public void TheDefenseUpgradeAndNotTheAttackOneReducesTheDamageOfAHit()
	{
		// With up5 at 3 the 5-point hit becomes 5 × 0.45 = 2.25, leaving 1 − 0.0225 = 0.9775; with
		// up9 at 3 the hit stays 5 and the bar shows 0.95.
		foreach ((string up, float life) in new[] { ("up5", 1 - 5 * 0.45f / 100), ("up9", 0.95f) })
		{
			Play.Game(2, prefs: (up, 3));
			Play.Wait(3.2f);
			GamePlay.Hit(GamePlay.EnemyLaser);
			Assert.Equal(life, GamePlay.Bar("LifeBar"), 4);
		}
		Play.NoErrors();
	}
}

public class GameBonusTests
{
	[Fact]
	public void WeaponBonusesRaiseTheirLevelUpToTheUpgradeAndShowItOnTheHud()
	{
		// up7 at 2 caps Fire at level 2, so the third fire bonus leaves it at 2/2.
		Play.Game(2, prefs: new[] { ("up7", 2), ("up1", 1), ("up6", 1), ("up3", 1) });
		Play.Wait(0.5f);
		GamePlay.Give(GamePlay.Gms.bonusFire);
		Assert.Equal("1/2", Play.Text("LvlPrimary"));
		Assert.True(Play.Shown("LvlPrimary") && GamePlay.Drawn("IconFire"));
		GamePlay.Give(GamePlay.Gms.bonusFire);
		GamePlay.Give(GamePlay.Gms.bonusFire);
		Assert.Equal("2/2", Play.Text("LvlPrimary"));
		Play.Wait(0.5f);
		// At Fire level 2 the lasers fly in three distinct directions, counted by each laser's
		// dir.x rounded to two decimals.
		Assert.Equal(3, GamePlay.All("LaserFire(Clone)").Select(l => System.Math.Round(l.GetComponent<LaserScript>().dir.x, 2)).Distinct().Count());

		// The arc bonus replaces fire as the primary weapon: the level counter starts over at 1/1,
		// the arc icon shows and the fire icon hides.
		GamePlay.Give(GamePlay.Gms.bonusArc);
		Assert.Equal("1/1", Play.Text("LvlPrimary"));
		Assert.True(GamePlay.Drawn("IconArc") && !GamePlay.Drawn("IconFire"));
		GamePlay.Give(GamePlay.Gms.bonusMissile);
		Assert.Equal("1/1", Play.Text("LvlSecondary"));
		Assert.True(GamePlay.Drawn("IconMissile"));
		Play.Wait(1);
		// A second later no fire laser is left, while arc and missile lasers fly.
		Assert.Empty(GamePlay.All("LaserFire(Clone)"));
		Assert.NotEmpty(GamePlay.All("LaserArc(Clone)"));
		Assert.NotEmpty(GamePlay.All("LaserMissile(Clone)"));

		// The big laser replaces arc in its turn and brings a Beam object.
		GamePlay.Give(GamePlay.Gms.bonusBigLaser);
		Play.Wait(0.1f);
		Assert.True(GamePlay.Drawn("IconBigLaser") && !GamePlay.Drawn("IconArc"));
		Assert.NotNull(Play.Find("Beam"));
		Play.NoErrors();
	}

	[Fact]
	public void ShieldHealthStarAndMiniBonusesDoTheirPart()
	{
		Play.Game(2);
		Play.Wait(3.2f);
		GamePlay.Ship.GetComponent<ShipScript>().damagePlayer(50);
		GamePlay.Give(GamePlay.Gms.bonusHealth); // 30% (easy)
		Play.Wait(0.2f);
		// 50 damage leaves 0.5 and the health bonus adds 0.3.
		Assert.Equal(0.8f, GamePlay.Bar("LifeBar"), 3);
		GamePlay.Give(GamePlay.Gms.bonusShield);
		Play.Wait(0.2f);
		Assert.Equal(1f, GamePlay.Bar("ShieldBar"));
		Assert.NotNull(Play.Find("ShieldFx"));
		string[] reports = Play.Reports(() => GamePlay.Give(GamePlay.Star));
		Assert.Contains("[sound] Star", reports);
		Assert.Equal(1, PlayerPrefs.GetInt("totalStars"));
		for (int i = 0; i < 3; i++)
			GamePlay.Give(GamePlay.Gms.bonusMini);
		Assert.NotNull(Play.Find("Mini1"));
		Assert.NotNull(Play.Find("Mini2"));
		Play.Wait(0.5f);
		// Three mini bonuses bring Mini1 and Mini2, whose lasers leave at x = 132 and 188, 28
		// units either side of the ship at 160.
		Assert.Equal(new[] { 132f, 188f }, GamePlay.All("LaserMini(Clone)").Select(l => l.transform.position.x).Distinct().OrderBy(x => x));
		Play.NoErrors();
	}
}

public class GameBombTests
{
	[Fact]
	public void TheBombHurtsEveryEnemyAndCountsDown()
	{
		// up0 sets the bomb count: at 1 the game starts with two bombs.
		Play.Game(2, prefs: ("up0", 1));
		Assert.Equal("X2", Play.Text("NbBomb"));
		GameObject small = GamePlay.Enemy(1, 60, 400), big = GamePlay.Enemy(3, 260, 400), boss = GamePlay.Enemy(0, 160, 400);
		string[] reports = Play.Reports(() => Play.Tap("BtnBomb"));
		Assert.Contains("[sound] Explosion", reports);
		Assert.False(small);
		Assert.False(big);
		Assert.True(boss);
		// Enemy1 is worth 100, so Enemy3's kill brings the other 300; the boss survives and adds
		// nothing.
		Assert.Equal("000000400", Play.Text("Score"));
		Assert.Equal("X1", Play.Text("NbBomb"));
		Play.Tap("BtnBomb"); // the bomb needs 1 s to reload
		Assert.Equal("X1", Play.Text("NbBomb"));
		Play.Wait(1);
		Play.Tap("BtnBomb");
		Assert.Equal("X0", Play.Text("NbBomb"));
		Play.Wait(1);
		// With no bombs left a tap makes no explosion and the count stays at X0.
		Assert.DoesNotContain("[sound] Explosion", Play.Reports(() => Play.Tap("BtnBomb")));
		Assert.Equal("X0", Play.Text("NbBomb"));
		Play.NoErrors();
	}
}

public class GamePauseTests
{
	[Fact]
	public void PauseFreezesTheGameResumeGoesOnAndExitGoesToTheMenu()
	{
		Play.Game(2);
		Play.Wait(1.5f);
		// 1.5 s into level 2 the first Enemy1 is on screen.
		GameObject enemy = GamePlay.All("Enemy1(Clone)")[0];
		string[] reports = Play.Reports(() => Play.Tap("BtnPause"));
		Assert.Contains("[ads] show SQUARE pause-square from ADMOBMEDIATION at 48", reports);
		Assert.True(Play.Shown("BtnResumeLabel"));
		Vector2 at = GamePlay.Pos(enemy);
		// A bomb tapped during pause does nothing: the enemy keeps its place for the whole second
		// and one bomb remains.
		Play.Tap("BtnBomb");
		Play.Wait(1);
		Assert.Equal(at, GamePlay.Pos(enemy));
		Assert.Equal("X1", Play.Text("NbBomb"));
		Assert.Contains("[ads] hide", Play.Reports(() => Play.Tap("BtnResume")));
		// Resume removes the pause panel, its button included.
		Assert.Null(Play.Find("BtnResume"));
		Play.Wait(0.5f);
		Assert.NotEqual(at, GamePlay.Pos(enemy));

		Play.Tap("BtnPause");
		// Exit goes through the 2 s scene load to the main menu of MenuScene.
		reports = Play.Reports(() => { Play.Tap("BtnExit"); Play.Wait(2); });
		Assert.Contains("[analytics] /game/exit", reports);
		Assert.Equal("MenuScene", Host.Scene);
		Assert.Equal(MenuType.MainMenu, ManagerScript.Instance.menu);
		Play.NoErrors();
	}
}

public class GameEndTests
{
	[Fact]
	public void WinningALevelShowsAndSavesTheEndScoreAndNextPlaysTheNextLevel()
	{
		// nbStar0 holds level 1's stars, as LevelStars1 shows in MenuTests; the test expects its
		// 50 to stay after a win that earns fewer.
		Play.Game(1, prefs: new[] { ("nbStar", 5), ("nbStar0", 50) });
		// Up to 2000 waits of 0.02 s, 40 s of play, until the StageClear text appears.
		string[] reports = Play.Reports(() => { for (int i = 0; i < 2000 && !Play.Find("StageClear"); i++) Play.Wait(0.02f); });
		Assert.Equal("Stage Clear!", Play.Text("StageClear"));
		// Time.time minus the 2.02 s before the level's first frame is the level's time, shown as
		// minutes and seconds.
		Assert.Equal($"00:{(int)(Time.time - 2.02f):00}", Play.Text("TimeValue")); // the level's time
		Assert.Contains("[analytics] /game/Evolution/easy/1/finish/win", reports);
		Assert.Contains("[games] achievement achievement.unlocksurvival 100%", reports);
		int stars = int.Parse(Play.Text("StarsValue"));
		Assert.True(stars > 0);
		Assert.Equal(PlayerPrefs.GetInt("totalStars"), stars);
		Assert.Equal(PlayerPrefs.GetInt("totalScore").ToString("000000"), Play.Text("ScoreValue"));
		Assert.Equal((5 + stars).ToString(), Play.Text("TotalStarsValue"));
		// The stars of the win are added to the 5 saved, both on screen and in nbStar.
		Assert.Equal(5 + stars, PlayerPrefs.GetInt("nbStar"));
		Assert.Equal(50, PlayerPrefs.GetInt("nbStar0"));
		Assert.Equal(2, PlayerPrefs.GetInt("levelMax"));
		Assert.Equal(1, PlayerPrefs.GetInt("lastLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("noFirstLaunch"));
		Assert.True(Play.Shown("BtnNextLabel"));

		reports = Play.Reports(() => { Play.Tap("BtnNext"); Play.Wait(1); });
		Assert.Contains("[analytics] /game/Evolution/easy/2/next", reports);
		Assert.Equal(2, ManagerScript.Instance.level);
		Assert.Null(Play.Find("StageClear"));
		Assert.Equal("000000000", Play.Text("Score"));
		Assert.NotNull(GamePlay.Ship);
		Play.NoErrors();
	}

	[Fact]
	public void LosingShowsGameOverWithoutNextAndRetryOrUpgradeFollow()
	{
		// Losing level 3 leaves levelMax at 3, and retrying saves lastLevel 2.
		Play.Game(3, prefs: new[] { ("levelMax", 3), ("lastLevel", 3) });
		GamePlay.KillShip();
		GamePlay.KillShip();
		Assert.Equal("Game Over", Play.Text("StageClear"));
		string noScore = Play.Text("ScoreValue");
		Assert.False(Play.Shown("BtnNextLabel"));
		Assert.Equal(3, PlayerPrefs.GetInt("levelMax"));
		string[] reports = Play.Reports(() => { Play.Tap("BtnRetry"); Play.Wait(1); });
		Assert.Contains("[analytics] /game/Evolution/easy/3/restart", reports);
		Assert.Equal(2, PlayerPrefs.GetInt("lastLevel"));
		Assert.Null(Play.Find("StageClear"));
		Assert.Equal("X1", Play.Text("NbLife"));
		Assert.NotNull(GamePlay.Ship);

		GamePlay.KillShip();
		GamePlay.KillShip();
		Play.Tap("BtnUpgrade");
		Play.Wait(2);
		Assert.Equal("MenuScene", Host.Scene);
		Assert.Equal(MenuType.UpgradeMenu, ManagerScript.Instance.menu);
		Assert.Equal("000000", noScore); // six digits, as any other score
		Play.NoErrors();
	}

	[Fact]
	public void WinningTheLastLevelUnlocksTheNextDifficultyAndHomeGoesToTheMenu()
	{
		// showEndScore(true) is called straight away on level 10, the last level; the win sets
		// diff0 to 1, leaves levelMax at 10 and shows no Next button.
		Play.Game(10, 0, GameType.Evolution, ("levelMax", 10));
		string[] reports = Play.Reports(() => { GamePlay.Gms.showEndScore(true); Play.Wait(0.1f); });
		Assert.Contains("[games] achievement achievement.finisheasy 100%", reports);
		Assert.Contains("[mmusia] ask for a rating", reports);
		Assert.Equal(1, PlayerPrefs.GetInt("diff0"));
		Assert.Equal(10, PlayerPrefs.GetInt("levelMax"));
		Assert.False(Play.Shown("BtnNextLabel"));
		Play.Tap("BtnHome");
		Play.Wait(2);
		Assert.Equal("MenuScene", Host.Scene);
		Assert.Equal(MenuType.MainMenu, ManagerScript.Instance.menu);
		Play.NoErrors();
	}

	// The TimePlayed achievement comes once the saved total crosses 20 hours
	[Fact]
	public void TwentyHoursPlayedUnlockTheTimePlayedAchievement()
	{
		// 20 hours is 72000 s; the game adds 3 s, so starting 100 s short stays short and starting
		// 2 s short crosses the line.
		foreach ((int before, bool unlocked) in new[] { (20 * 3600 - 100, false), (20 * 3600 - 2, true) })
		{
			Play.Game(2, prefs: ("timePlayed", before));
			Play.Wait(2);
			string[] reports = Play.Reports(() => { GamePlay.KillShip(); GamePlay.KillShip(); });
			Assert.Equal(unlocked, reports.Contains("[games] achievement achievement.timeplayed 100%"));
			Assert.Equal(unlocked ? 1 : 0, PlayerPrefs.GetInt("ach17"));
			Assert.Equal(before + 3, PlayerPrefs.GetInt("timePlayed"));
		}
		Play.NoErrors();
	}
}

public class GameSurvivalTests
{
	[Fact]
	public void SurvivalGoesOnToTheNextLevelKeepingTheScoreAndSubmitsIt()
	{
		Play.Game(1, 0, GameType.Survival);
		string score = "";
		// Waits up to 40 s for the level to change, keeping the last score shown on level 1.
		string[] reports = Play.Reports(() => { for (int i = 0; i < 2000 && ManagerScript.Instance.level == 1; i++) { score = Play.Text("Score"); Play.Wait(0.02f); } });
		Assert.Contains("[analytics] /game/Survival/easy/2/next", reports);
		Assert.Null(Play.Find("StageClear"));
		Assert.True(int.Parse(score) > 0);
		Play.Wait(2);
		Assert.NotEmpty(GamePlay.All("Enemy1(Clone)"));
		GamePlay.KillShip();
		reports = Play.Reports(GamePlay.KillShip);
		int total = int.Parse(Play.Text("ScoreValue"));
		// The final score shown is what goes to leaderboard 0.
		Assert.Contains("[games] score " + total + " to leaderboard 0", reports);
		Assert.True(total >= int.Parse(score)); // level 1's score was kept
		Play.NoErrors();
	}

	[Fact]
	public void AfterTheLastLevelSurvivalStartsAgainAtTheNextDifficultyUpToHard()
	{
		foreach ((int diff, string next) in new[] { (0, "medium"), (2, "hard") })
		{
			Play.Game(10, diff, GameType.Survival);
			// nextLevel(false) on level 10 starts level 0 at the next difficulty: easy goes to
			// medium, and hard stays hard.
			Assert.Contains("[analytics] /game/Survival/" + next + "/0/next", Play.Reports(() => GamePlay.Gms.nextLevel(false)));
			Assert.Equal(0, ManagerScript.Instance.level);
		}
		Play.NoErrors();
	}
}
