/*
 * Unity's part: the scenes MenuScene, LoadingScene and Game, built when the game loads them,
 * with the objects, names, tags, layers, components, inspector values and prefabs that the
 * scripts look up. Art is a blank placeholder (a Renderer that draws nothing).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the project's setup and builds each scene on demand through Build. Each scene builder
/// calls Managers first, then creates its own objects and fills the scripts' fields with them.
/// Objects made with Host.Prefab are kept as references in those fields and are never placed
/// directly in the scene.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The layer numbers are consecutive from 8, and the static constructor names them in this
	/// order. The names array must therefore list its entries in the same order as these constants.
	/// </summary>
	public const int ShipLayer = 8, EnemyLayer = 9, LaserLayer = 10, LaserEnemyLayer = 11, BonusLayer = 12, NGUILayer = 13, ShieldLayer = 14;

	// The project's settings: layer names, the layers that collide and the script execution order
	static Scenes()
	{
		// Entry i becomes layer ShipLayer + i. For example, i = 3 gives layer 11 "LaserEnemy",
		// which BigLaserScript looks up by name to pick its branch.
		string[] names = { "Ship", "Enemy", "Laser", "LaserEnemy", "Bonus", "NGUI", "Shield" };
		for (int i = 0; i < names.Length; i++)
			Host.DefineLayer(ShipLayer + i, names[i]);
		// Every pair of the 32 layers is ignored unless Collides holds in one order or the other,
		// so the matrix is symmetric. For example, Enemy (9) and Laser (10) collide through
		// Collides(9, 10). Laser (10) and Ship (8) match no rule, so the player's own shots pass
		// through the ship. Layers 0 to 7 collide only among themselves.
		for (int a = 0; a < 32; a++)
			for (int b = 0; b < 32; b++)
				Physics.IgnoreLayerCollision(a, b, !Collides(a, b) && !Collides(b, a));
		Host.ExecutionOrder[typeof(ShieldScript)] = 1; // after HudScript, whose shield bar it reads
	}

	/// <summary>
	/// The rule is one-way; the constructor checks both orders. Enemies meet the ship and its
	/// lasers. The ship meets enemy lasers and bonuses.
	/// </summary>
	static bool Collides(int a, int b) =>
		(a == EnemyLayer && (b == ShipLayer || b == LaserLayer)) || (a == ShipLayer && (b == LaserEnemyLayer || b == BonusLayer)) || (a < 8 && b < 8);

	/// <summary>
	/// Program installs this method as Host.SceneBuilder. Names are matched exactly and
	/// case-sensitively. An unknown name logs an error and builds nothing.
	/// </summary>
	public static void Build(string scene)
	{
		switch (scene)
		{
		case "MenuScene": Menu(); break;
		case "LoadingScene": Loading(); break;
		case "Game": Game(); break;
		default: Debug.LogError("Scene '" + scene + "' couldn't be loaded"); break;
		}
	}

	// Helpers

	static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// Passing false to SetParent keeps the given coordinates local to the parent rather
			// than in world space.
			go.transform.SetParent(parent.transform, false);
			// The child copies the parent's layer only at creation. Changing the parent's layer
			// later does not reach children made earlier. Callers that need a child on a special
			// layer therefore set the parent's layer before creating the child.
			go.layer = parent.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	// A drawn placeholder, with a collider when it has a size
	static GameObject Sprite(string name, GameObject parent, float x, float y, float w = 0, float h = 0)
	{
		GameObject go = Go(name, parent, x, y);
		go.AddComponent<Renderer>();
		// With no width the object gets no collider. Commands.Tap then presses the transform
		// position instead of a collider centre. The box is always 1 deep.
		if (w > 0)
			go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go;
	}

	static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text, bool translate = false)
	{
		// A z of -0.1 puts the text a little nearer the camera (at z -10) than the object it
		// labels. The Renderer lets Commands.Show hide the text when it or any parent's renderer
		// is disabled.
		GameObject go = Go(name, parent, x, y, -0.1f);
		go.AddComponent<Renderer>();
		tk2dTextMesh mesh = Add<tk2dTextMesh>(go);
		mesh.text = text;
		if (translate)
			Add<TranslationText>(go);
		return mesh;
	}

	static tk2dButton Button(string name, GameObject parent, float x, float y, float w, float h, string label = null)
	{
		// The label child is named after the button plus "Label" and sits at the button's centre.
		// A button made without a label has no text child at all.
		GameObject go = Sprite(name, parent, x, y, w, h);
		if (label != null)
			Text(name + "Label", go, 0, 0, label, true);
		return Add<tk2dButton>(go);
	}

	static GameObject GoOf(tk2dButton button) => button.gameObject;

	// Every scene: the camera and the singletons, whose copies destroy themselves

	static void Managers()
	{
		// The camera centres on the 320 by 480 area the other coordinates use: the sky is at (160,
		// 240) and the HUD's top anchor is at y 480.
		GameObject cam = Go("Main Camera", null, 160, 240, -10);
		cam.tag = "MainCamera";
		// The main camera draws every layer except NGUI (bit 13, value 8192). UICamera takes
		// events only from that layer, so objects moved to NGUI are handled by NGUI.
		Add<Camera>(cam).cullingMask = ~(1 << NGUILayer);
		Add<UICamera>(cam).eventReceiverMask = 1 << NGUILayer;

		ManagerScript manager = Add<ManagerScript>(Go("ManagerScript"));
		// This matches the ten levels built in SelectLevel and the ten entries of
		// GameManagerScript.listBG.
		manager.levelMax = 10;
		for (int i = 0; i < manager.listAchievements.Length; i++)
			manager.listAchievements[i] = "achievement." + ((AchievementType)i).ToString().ToLowerInvariant();

		GameObject sound = Go("SoundManager");
		SoundManager sm = Add<SoundManager>(sound);
		sm.listSound = new List<AudioClip>();
		// One clip per SoundType, in the ascending-value order that Enum.GetValues returns. Each
		// clip is named after its value.
		foreach (SoundType type in System.Enum.GetValues(typeof(SoundType)))
			sm.listSound.Add(new AudioClip { name = type.ToString() });
		// Both music sources and the effect source are children of the SoundManager object, so
		// they share its life.
		sm.listAudio = new[] { Add<AudioSource>(Go("Music1", sound)), Add<AudioSource>(Go("Music2", sound)) };
		sm.effect = Add<AudioSource>(Go("Effects", sound));

		GameObject plugin = Go("PluginScript");
		// Two ad slots are set up: a square centred on screen and a banner centred at the bottom.
		Add<PluginScript>(plugin).listPubAndroid = new[]
		{
			new PubAndroid { identifier = "pause-square", provider = AdProvider.ADMOBMEDIATION, type = AdType.SQUARE, posX = AdPos.CENTER_HORIZONTAL, posY = AdPos.CENTER_VERTICAL },
			new PubAndroid { identifier = "menu-banner", provider = AdProvider.ADMOBMEDIATION, type = AdType.BANNER, posX = AdPos.CENTER_HORIZONTAL, posY = AdPos.BOTTOM }
		};
		Add<MyEventHandler>(plugin);
		Add<mmusia>(Go("mmusia"));
	}

	// MenuScene

	static readonly int[][] prices =
	{
		new[] { 30, 120 }, new[] { 40, 150, 400 }, new[] { 25, 100, 300 }, new[] { 60, 200, 500 }, new[] { 25, 100, 300 },
		new[] { 25, 100, 300 }, new[] { 40, 150, 400 }, new[] { 20, 100 }, new[] { 40, 160 }, new[] { 20, 80, 250 }
	};

	static void Menu()
	{
		Managers();
		// Only MenuScene gets StartGame and the iOS notification object.
		Add<StartGame>(Go("StartGame"));
		Add<IOSLocalNotif>(Go("IOSLocalNotif"));

		// Submenus are placed relative to this root. Options sits 640 to the right and the other
		// menus 960 below, so at first only the main menu and the popup are on screen.
		// Commands.Tap refuses anything off screen.
		GameObject root = Go("Menu", null, 160, 240);
		MenuScript menu = Add<MenuScript>(root);
		Add<tk2dCameraAnchor>(root);
		menu.title = Text("Title", root, 0, 200, "app_name", true).gameObject;

		PriceUpgradeInfoScript puis = Add<PriceUpgradeInfoScript>(Go("Prices", root));
		for (int i = 0; i < 10; i++)
		{
			// ToList gives each entry its own list. A change to an iOS price list therefore leaves
			// the Android one untouched, and the reverse holds too.
			puis.listPriceValue[i] = new PriceUpgrade { type = (UpgradeType)i, price = prices[i].ToList() };
			puis.listPriceValueAndroid[i] = new PriceUpgrade { type = (UpgradeType)i, price = prices[i].ToList() };
		}
		// There are five packs, one for each of the five items built in Store.
		puis.starByPack = new[] { 1000, 3000, 7500, 20000, 50000 };

		menu.mainMenu = MainMenu(root);
		menu.optionsMenu = Options(root);
		menu.upgradeMenu = Upgrades(root, menu, puis);
		menu.selectLevel = SelectLevel(root, menu);
		menu.magmaStore = Store(root, menu, puis);
		menu.popup = Popup(root, menu);
	}

	static GameObject MainMenu(GameObject root)
	{
		GameObject main = Go("MainMenu", root);
		MainMenuScript s = Add<MainMenuScript>(main);
		s.menu = root;
		s.btnEvolution = GoOf(Button("BtnEvolution", main, 0, 70, 160, 50, "Evolution"));
		s.btnSurvival = GoOf(Button("BtnSurvival", main, 0, 10, 160, 50, "Survival"));
		// The survival button object itself has no text mesh. GetComponentInChildren therefore
		// returns its "BtnSurvivalLabel" child.
		s.textSurvival = s.btnSurvival.GetComponentInChildren<tk2dTextMesh>();
		s.lockSurvie = Sprite("LockSurvival", s.btnSurvival, 65, 0);
		s.btnMoreGames = GoOf(Button("BtnMoreGames", main, -75, -60, 130, 40, "More Games"));
		s.btnNews = GoOf(Button("BtnNews", main, 75, -60, 130, 40, "News"));

		// The app-of-the-day panel and the five buttons after it all share the same position and
		// size, so they overlap. A tap by name presses the centre of whichever one is named.
		s.btnAppOfDay = Sprite("AppOfDayPanel", main, 0, -205, 40, 40);
		GameObject appOfDay = Sprite("NGUIButtonAppOfTheDayAndroid", s.btnAppOfDay, 0, 0, 40, 40);
		// The layer is set after the sprite is made. Only this child moves to NGUI, while its
		// parent panel stays on the default layer.
		appOfDay.layer = NGUILayer;
		Add<AppOfTheDay>(appOfDay).spriteButton = Add<UITexture>(appOfDay);

		s.btnOptions = GoOf(Button("BtnOptions", main, 0, -205, 40, 40, "Options"));
		s.btnShare = GoOf(Button("BtnShare", main, 0, -205, 40, 40, "Share"));
		s.btnFacebook = GoOf(Button("BtnFacebook", main, 0, -205, 40, 40, "Facebook"));
		// These two buttons have no label and so no text child.
		s.btnOpenFeint = GoOf(Button("BtnOpenFeint", main, 0, -205, 40, 40));
		s.btnGameCenter = GoOf(Button("BtnGameCenter", main, 0, -205, 40, 40));
		return main;
	}

	static GameObject Options(GameObject root)
	{
		GameObject o = Go("OptionsMenu", root, 640, 0);
		OptionsScript s = Add<OptionsScript>(o);
		s.menu = root;
		Text("OptionsTitle", o, 0, 150, "Options", true);
		s.btnSound = GoOf(Button("BtnSound", o, 0, 80, 180, 44, "Sound"));
		// Each check mark is a child of its button and has no size, so it has no collider and
		// catches no taps.
		s.checkSound = Sprite("CheckSound", s.btnSound, 75, 0);
		s.btnVibration = GoOf(Button("BtnVibration", o, 0, 20, 180, 44, "Vibration"));
		s.checkVibration = Sprite("CheckVibration", s.btnVibration, 75, 0);
		s.btnMove = GoOf(Button("BtnMove", o, 0, -40, 180, 44, "Move Target"));
		s.checkMove = Sprite("CheckMove", s.btnMove, 75, 0);
		s.btnBack = GoOf(Button("BtnOptionsBack", o, 0, -110, 120, 40, "Back"));
		return o;
	}

	static GameObject Upgrades(GameObject root, MenuScript menu, PriceUpgradeInfoScript puis)
	{
		string[] titles = { "Bombs", "Arc", "Shield", "Big Laser", "Life", "Defense", "Missile", "Fire", "Lives", "Attack" };
		GameObject u = Go("UpgradeMenu", root, 0, -960);
		UpgradeMenuScript s = Add<UpgradeMenuScript>(u);
		s.menuScript = menu;
		s.puis = puis;
		Text("UpgradesTitle", u, 0, 205, "Upgrades", true);
		s.nbStarTxt = Text("NbStars", u, 0, 170, "");
		for (int i = 0; i < 10; i++)
		{
			// The buttons form two columns at x -75 and 75, with rows 52 apart from y 125. For
			// example, i = 0 sits at (-75, 125), i = 1 at (75, 125) and i = 9 at (75, -83). Index
			// i lines up across listIcon, listUp, listUpTitle, listLevel, listPrice and titles.
			GameObject b = Sprite("UpgradeBtn" + (i + 1), u, i % 2 == 0 ? -75 : 75, 125 - (i / 2) * 52, 140, 50);
			s.listIcon[i] = Add<tk2dSprite>(b);
			s.listUp[i] = Add<tk2dButton>(b);
			s.listUpTitle[i] = Text("UpTitle" + (i + 1), b, 0, 12, titles[i], true);
			// With alpha 0, Commands.Show leaves these titles out.
			s.listUpTitle[i].color = new Color(1, 1, 1, 0);
			s.listLevel[i] = Text("UpLevel" + (i + 1), b, -30, -8, "");
			s.listPrice[i] = Text("UpPrice" + (i + 1), b, 35, -8, "");
		}
		s.backBtn = Button("BtnUpgradeBack", u, -110, -205, 90, 40, "Back");
		s.helpBtn = Button("BtnHelp", u, 0, -205, 90, 40, "Help");
		s.nextBtn = Button("BtnUpgradeNext", u, 110, -205, 90, 40, "Next");
		s.magmaBtn = Button("BtnStore", u, 0, -150, 100, 30, "Store");
		return u;
	}

	static GameObject SelectLevel(GameObject root, MenuScript menu)
	{
		string[] diffs = { "Easy", "Medium", "Hard" };
		GameObject sl = Go("SelectLevel", root, 0, -960);
		SelectLevelScript s = Add<SelectLevelScript>(sl);
		s.menuScript = menu;
		Text("SelectTitle", sl, 0, 205, "Select Level", true);
		s.titleLevel = Text("LevelNumber", sl, 0, 175, "01").gameObject;
		// This container sits at z -1, in front of the menu plane.
		s.listBGLevel = Go("Levels", sl, 0, 40, -1);
		for (int i = 0; i < 10; i++)
		{
			// Levels are spaced 248 apart along x, so only level 1 starts at the container's
			// centre. Level 3, for instance, is 496 to the right.
			s.listBG[i] = Sprite("Level" + (i + 1), s.listBGLevel, i * 248, 0);
			s.listBG[i].transform.localScale = new Vector3(200, 200, 1);
			// Each level picture gets its own material instance through sharedMaterial.
			s.listBG[i].GetComponent<Renderer>().sharedMaterial = new Material();
			s.listCadenas[i] = Sprite("LevelLock" + (i + 1), s.listBGLevel, i * 248, 0);
			s.listNbStars[i] = Text("LevelStars" + (i + 1), s.listBGLevel, i * 248, -85, "").gameObject;
			// The level dots are named "1" to "10", so "tap 4" finds the fourth one. They run from
			// x -135 in steps of 30, ending at 135 for i = 9.
			s.listDiod[i] = Sprite((i + 1).ToString(), sl, -135 + i * 30, -70, 24, 24);
			Add<tk2dAnimatedSprite>(s.listDiod[i]);
			Add<tk2dButton>(s.listDiod[i]);
		}
		for (int i = 0; i < 3; i++)
		{
			// The difficulty buttons sit at x -95, 0 and 95. Each is named after its label, so the
			// text child is named, for example, "EasyLabel".
			s.listDiff[i] = GoOf(Button(diffs[i], sl, -95 + i * 95, -110, 85, 34, diffs[i]));
			Add<tk2dAnimatedSprite>(s.listDiff[i]);
			s.listDiffCadenas[i] = Sprite(diffs[i] + "Lock", s.listDiff[i], 30, 0);
		}
		s.backBtn = GoOf(Button("BtnSelectBack", sl, -100, -205, 100, 40, "Back"));
		s.nextBtn = GoOf(Button("BtnPlay", sl, 100, -205, 100, 40, "Play"));
		return sl;
	}

	static GameObject Store(GameObject root, MenuScript menu, PriceUpgradeInfoScript puis)
	{
		GameObject st = Go("MagmaStore", root, 0, -960);
		MagmaStoreScript s = Add<MagmaStoreScript>(st);
		s.menuScript = menu;
		s.puis = puis;
		Text("StoreTitle", st, 0, 205, "Store", true);
		for (int i = 0; i < 5; i++)
		{
			// Store items are named Item0 to Item4 and run down from y 130 in steps of 55, so
			// Item4 is at y -90.
			s.listItem[i] = Button("Item" + i, st, 0, 130 - i * 55, 220, 50);
			s.listItemValue[i] = Text("ItemStars" + i, GoOf(s.listItem[i]), -20, 0, "");
			Text("ItemLabel" + i, GoOf(s.listItem[i]), 60, 0, "Stars", true);
		}
		s.back = Button("BtnStoreBack", st, 0, -205, 120, 40, "Back");
		return st;
	}

	static PopupScript Popup(GameObject root, MenuScript menu)
	{
		GameObject p = Sprite("Popup", root, 0, 0);
		// A z of -5 puts the popup in front of the menus at z 0. The popup sprite has no size, so
		// only its buttons take taps.
		p.transform.localPosition = new Vector3(0, 0, -5);
		PopupScript s = Add<PopupScript>(p);
		s.menu = menu;
		s.title = Text("PopupTitle", p, 0, 110, "");
		s.text = Text("PopupText", p, 0, 60, "");
		s.price = Text("PopupPrice", p, 0, -10, "");
		s.posAnimTuto = Go("PosAnimTuto", p, 0, -60);
		// Yes, no and ok are sprites with a tk2dButton added separately. Ok's box (x -45 to 45)
		// overlaps both yes (-105 to -15) and no (15 to 105).
		s.yes = Sprite("BtnYes", p, -60, -160, 90, 40);
		s.yesBtn = Add<tk2dButton>(s.yes);
		s.yesTxt = Text("YesTxt", s.yes, 0, 0, "").gameObject;
		s.no = Sprite("BtnNo", p, 60, -160, 90, 40);
		s.noBtn = Add<tk2dButton>(s.no);
		s.noTxt = Text("NoTxt", s.no, 0, 0, "").gameObject;
		s.ok = Sprite("BtnOk", p, 0, -160, 90, 40);
		s.okBtn = Add<tk2dButton>(s.ok);
		s.okTxt = Text("OkTxt", s.ok, 0, 0, "Ok", true).gameObject;
		s.listPfTuto = Tutos();
		return s;
	}

	// The previews of the upgrades, in the order of PopupScript.showAnimTuto
	static List<GameObject> Tutos()
	{
		GameObject shield = Host.Prefab("TutoShield");
		shield.AddComponent<Renderer>();
		// Only the shield preview gets a collider (60 by 60) and TestScript.
		shield.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		Add<TestScript>(shield);

		GameObject life = Host.Prefab("TutoLife");
		Add<TutoLifeScript>(life).container = Sprite("LifeBar", life, 0, 0);

		GameObject bomb = Host.Prefab("TutoNbBomb");
		Add<TutoNbBombScript>(bomb).txt = Text("BombCount", bomb, 0, 0, "");

		GameObject lives = Host.Prefab("TutoNbLife");
		Add<TutoNbLifeScript>(lives).txt = Text("LifeCount", lives, 0, 0, "");

		GameObject arc = Host.Prefab("TutoArc");
		TutoArcScript a = Add<TutoArcScript>(arc);
		for (int i = 0; i < 3; i++)
			a.listArc[i] = Sprite("Arc" + i, arc, 0, 0);

		GameObject big = Host.Prefab("TutoBigLaser");
		TutoBigLaserScript b = Add<TutoBigLaserScript>(big);
		b.container = Go("Container", big);
		b.bigLaser = Sprite("Beam", b.container, 0, 0);
		b.storm = Sprite("Storm", b.container, 0, 0);

		GameObject fire = Host.Prefab("TutoFire");
		TutoFireScript f = Add<TutoFireScript>(fire);
		for (int i = 0; i < 6; i++)
			f.listFire[i] = Sprite("Shot" + i, fire, 0, 0);

		GameObject missile = Host.Prefab("TutoMissile");
		TutoMissileScript m = Add<TutoMissileScript>(missile);
		for (int i = 0; i < 3; i++)
			m.listMissile[i] = Sprite("Missile" + i, missile, 0, 0);

		// The list order must follow the order given above the method, because PopupScript picks
		// previews by position in it.
		return new List<GameObject> { shield, life, bomb, lives, arc, big, fire, missile };
	}

	// LoadingScene

	static void Loading()
	{
		Managers();
		// The loading text is a child of the panel prefab. LoadingScript receives only the panel.
		GameObject panel = Host.Prefab("LoadingPanel");
		Text("LoadingText", panel, 0, 0, "");
		Add<LoadingScript>(Go("Loading")).pfLoading = panel;
	}

	// Game

	static void Game()
	{
		Managers();
		GameManagerScript g = Add<GameManagerScript>(Go("GameManager"));
		// There is one entry per difficulty, from easiest to hardest. BigLaserScript multiplies an
		// enemy beam's hit by ratioDamageEnemy, so on the first entry a beam does half its damage.
		g.listRatio = new[]
		{
			new RatioDiff { ratioStar = 1, ratioDamageEnemy = 0.5f, ratioLifeEnemy = 0.8f, ratioLifeBonus = 0.3f },
			new RatioDiff { ratioStar = 2, ratioDamageEnemy = 1f, ratioLifeEnemy = 1f, ratioLifeBonus = 0.25f },
			new RatioDiff { ratioStar = 3, ratioDamageEnemy = 1.5f, ratioLifeEnemy = 1.3f, ratioLifeBonus = 0.2f }
		};
		// Each upgrade curve has four steps starting at 1. Defense falls, from 1 to 0.45, where
		// the other curves rise.
		g.listRatioUp = new RatioUp
		{
			life = new[] { 1f, 1.3f, 1.6f, 2f },
			shield = new[] { 1f, 1.5f, 2f, 2.5f },
			defense = new[] { 1f, 0.8f, 0.6f, 0.45f },
			attack = new[] { 1f, 1.3f, 1.6f, 2f }
		};
		g.damageBomb = 50;
		g.speedBonus = 60;
		g.timeBossBonus = 10;
		// There is one entry per level (ten, like levelMax), each 1, 2 or 3. There are three
		// background prefabs, named Background1 to Background3.
		g.listBG = new[] { 1, 2, 3, 1, 2, 3, 1, 2, 3, 1 };
		g.listPfBG = new List<GameObject> { Background(1), Background(2), Background(3) };

		// One explosion prefab is shared by the boom generator, every enemy and the ship.
		GameObject explosion = Explosion("Explosion");
		GameObject boom = Host.Prefab("GeneratorBoom");
		GeneratorBoomScript gb = Add<GeneratorBoomScript>(boom);
		gb.explosion = explosion;
		gb.pfBonusStar = Bonus("BonusStar", BonusScript.BonusType.Star);

		// The enemy shot moves straight down (direction -1) at 150, deals 10 and has an 8 by 8
		// box.
		GameObject laser = Laser("LaserEnemy", LaserEnemyLayer, -1, 150, 10, 8, 8);
		GameObject beam = Host.Prefab("BeamEnemy");
		beam.tag = "Laser";
		// The beam's layer is set before its Beam child is made, so the child inherits LaserEnemy.
		// That is the layer on which BigLaserScript takes its ship-damaging branch. The box,
		// centred 200 below and 400 tall, runs from the prefab's origin down to 400 below it.
		beam.layer = LaserEnemyLayer;
		Add<BigLaserScript>(Sprite("Beam", beam, 0, -200, 16, 400));
		GameObject aoe = Explosion("ExplosionAoe");

		GameObject[] enemies =
		{
			Enemy("Enemy1", Info("EnemyInfo1", 10, 80, 0, 100, 30, new List<Shoot>(), BoomAt(0, 0, 0)), 30, boom, explosion, aoe, laser),
			Enemy("Enemy2", Info("EnemyInfo2", 20, 60, 0, 200, 30, new List<Shoot> { Shot(laser, 2, 1, 1, 0, 0) }, BoomAt(0, 0, 0)), 34, boom, explosion, aoe, laser),
			Enemy("Enemy3", Info("EnemyInfo3", 40, 50, 0, 300, 40, new List<Shoot> { Shot(laser, 2.5f, 1.5f, 3, -20, 20) }, BoomAt(-8, 0, 0), BoomAt(8, 0, 0.2f)), 40, boom, explosion, aoe, laser)
		};
		GameObject generator = Host.Prefab("GeneratorEnemy");
		Add<GeneratorEnemyScript>(generator).listEnemy = enemies.ToList();
		g.generatorEnemy = generator;

		g.listPfBoss = new List<GameObject>();
		for (int i = 1; i <= 2; i++)
		{
			// The laser attack spreads five shots from -40 in steps of 20 (-40 to 40) over three
			// waves. The beam attack has time 2 and shoot id i, and passes 30 as damageLaser.
			List<Shoot> shoots = new List<Shoot> { Shot(laser, 2.5f, 1, 5, -40, 20, 3), Shot(beam, 7, 4, 1, 0, 0, 1, 2, i, 30) };
			// Bosses 1 and 2 get life 300 and 500 and score 5000 and 10000. Each has five booms,
			// 0.2 apart.
			EnemyInfoScript info = Info("BossInfo" + i, 200 * i + 100, 60, i, 5000 * i, 100, shoots,
				BoomAt(0, 0, 0), BoomAt(-30, 10, 0.2f), BoomAt(30, -10, 0.4f), BoomAt(-20, -20, 0.6f), BoomAt(20, 20, 0.8f));
			// A size of 0 gives Body a zero box, which is resized to 100 by 60 on the next line.
			GameObject boss = Enemy("Boss" + i, info, 0, boom, explosion, aoe, laser);
			boss.GetComponent<BoxCollider>().size = new Vector3(100, 60, 1);
			// The extra body collider is larger (120 by 80) and tagged ColliderBoss. It inherits
			// the Enemy layer from the boss through Go.
			GameObject body = Go("ColliderBoss", boss);
			body.tag = "ColliderBoss";
			body.AddComponent<BoxCollider>().size = new Vector3(120, 80, 1);
			g.listPfBoss.Add(boss);
		}

		// Every bonus type but Star gets a prefab here. The Star bonus belongs to GeneratorBoom
		// instead.
		g.bonusFire = Bonus("BonusFire", BonusScript.BonusType.Fire);
		g.bonusArc = Bonus("BonusArc", BonusScript.BonusType.Arc);
		g.bonusMissile = Bonus("BonusMissile", BonusScript.BonusType.Missile);
		g.bonusBigLaser = Bonus("BonusBigLaser", BonusScript.BonusType.BigLaser);
		g.bonusShield = Bonus("BonusShield", BonusScript.BonusType.Shield);
		g.bonusHealth = Bonus("BonusHealth", BonusScript.BonusType.Health);
		g.bonusMini = Bonus("BonusMini", BonusScript.BonusType.Mini);

		g.pfStarShip = Ship(explosion);
		g.pfHudLayer = Hud();
		g.pfPause = Pause();
		g.pfEndScore = EndScore();
		g.pfWarning = Warning();
	}

	static GameObject Background(int n)
	{
		GameObject bg = Host.Prefab("Background" + n);
		ParallaxScript p = Add<ParallaxScript>(bg);
		// The sky is centred in the 320 by 480 area, and the four elements are placed around it.
		p.bg = Sprite("Sky", bg, 160, 240);
		p.elem01 = Sprite("Element1", bg, 60, 400);
		p.elem02 = Sprite("Element2", bg, 250, 300);
		p.elem03 = Sprite("Element3", bg, 100, 150);
		p.elem04 = Sprite("Element4", bg, 220, 60);
		Add<tk2dCameraAnchor>(Go("Anchor", bg));
		return bg;
	}

	static GameObject Explosion(string name)
	{
		GameObject e = Host.Prefab(name);
		e.AddComponent<Renderer>();
		tk2dAnimatedSprite anim = Add<tk2dAnimatedSprite>(e);
		anim.clipName = "Explode";
		// The explosion plays its "Explode" clip as soon as it exists.
		anim.playAutomatically = true;
		Add<ExplosionScript>(e);
		return e;
	}

	// A drawn prefab with its tag, layer and collider
	static GameObject Body(string name, string tag, int layer, float w, float h)
	{
		GameObject go = Host.Prefab(name);
		go.tag = tag;
		go.layer = layer;
		go.AddComponent<Renderer>();
		// Every body gets a box that is 1 deep, with the given width and height.
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go;
	}

	static GameObject Bonus(string name, BonusScript.BonusType type)
	{
		GameObject b = Body(name, "Bonus", BonusLayer, 20, 20);
		Add<BonusScript>(b).type = type;
		return b;
	}

	static GameObject Laser(string name, int layer, float dirY, float speed, float damage, float w, float h)
	{
		GameObject l = Body(name, "Laser", layer, w, h);
		LaserScript s = Add<LaserScript>(l);
		// The direction is vertical only. Player shots pass 1 to go up, and enemy shots pass -1 to
		// go down.
		s.dir = new Vector2(0, dirY);
		s.speed = speed;
		s.damage = damage;
		return l;
	}

	static Boom BoomAt(float x, float y, float time) => new Boom { offset = new Vector2(x, y), time = time };

	// nb shots spread from angleBeg by angleInc, in waves; a time above 0 makes a beam
	static Shoot Shot(GameObject laser, float rate, float first, int nb, float angleBeg, float angleInc, int waves = 1, float time = 0, int id = 0, float damage = 0) =>
		new Shoot
		{
			pfLaser = laser, shootRate = rate, firstTimeShoot = first, offset = new Vector2(0, -15), damageLaser = damage,
			waveShoot = new TypeWaveShoot { nbShoot = nb, nbWave = waves, angleBeg = angleBeg, angleInc = angleInc, rateWave = 0.4f, time = time, idShoot = id }
		};

	static EnemyInfoScript Info(string name, int life, float speed, int boss, int score, int damage, List<Shoot> shoots, params Boom[] booms)
	{
		EnemyInfoScript info = Add<EnemyInfoScript>(Host.Prefab(name));
		info.life = life;
		info.speed = speed;
		info.boss = boss;
		info.score = score;
		info.damageCollision = damage;
		info.listShoot = shoots;
		info.listBoom = booms.ToList();
		return info;
	}

	static GameObject Enemy(string name, EnemyInfoScript info, float size, GameObject boom, GameObject explosion, GameObject aoe, GameObject laser)
	{
		GameObject e = Body(name, "Enemy", EnemyLayer, size, size);
		Add<tk2dAnimatedSprite>(e);
		EnemyScript s = Add<EnemyScript>(e);
		// The enemy keeps the info prefab's GameObject, not the EnemyInfoScript component.
		s.prefabEnemyInfo = info.gameObject;
		s.generatorBoom = boom;
		s.explosion = explosion;
		s.pfExplosion = aoe;
		s.pfLaser = laser;
		return e;
	}

	static ShootShip At(float x, float y, float angle = 0, float scale = 1) => new ShootShip { offset = new Vector2(x, y), angle = angle, scale = scale };

	static TypeShootShip Weapon(GameObject laser, float speed, float damage, float rate, params ShootShip[] shots) =>
		new TypeShootShip { pfLaser = laser, speed = speed, damage = damage, rate = rate, listShoot = shots.ToList() };

	static GameObject Ship(GameObject explosion)
	{
		GameObject fire = Laser("LaserFire", LaserLayer, 1, 400, 2, 6, 14);
		GameObject arc = Laser("LaserArc", LaserLayer, 1, 350, 3, 10, 10);
		GameObject missile = Laser("LaserMissile", LaserLayer, 1, 250, 6, 8, 16);
		Add<MissileScript>(missile).speedTrail = 1;
		GameObject mini = Laser("LaserMini", LaserLayer, 1, 400, 1, 4, 10);

		ShipInfoScript info = Add<ShipInfoScript>(Host.Prefab("ShipInfo"));
		info.life = 100;
		info.speed = 200;
		info.zoneTouchNeutral = new Vector2(4, 4);
		info.offsetVertical = 40;
		info.lifeShield = 60;
		info.lifeBonus = 30;
		// Each list holds weapon levels in rising order. For example, fire level 3 fires three
		// shots at angles 10, 0 and -10 and slightly back at the sides.
		info.listFireShoot = new List<TypeShootShip>
		{
			Weapon(fire, 400, 2, 0.25f, At(0, 20)),
			Weapon(fire, 400, 2, 0.2f, At(-6, 20), At(6, 20)),
			Weapon(fire, 400, 2, 0.2f, At(-8, 18, 10), At(0, 20), At(8, 18, -10))
		};
		info.listArcShoot = new List<TypeShootShip>
		{
			Weapon(arc, 350, 3, 0.3f, At(0, 20)),
			Weapon(arc, 350, 3, 0.3f, At(-6, 20, 15), At(6, 20, -15)),
			Weapon(arc, 350, 3, 0.3f, At(-6, 20, 15), At(0, 20), At(6, 20, -15))
		};
		info.listMissileShoot = new List<TypeShootShip>
		{
			Weapon(missile, 250, 6, 0.8f, At(0, 10)),
			Weapon(missile, 250, 6, 0.8f, At(-12, 10, 20), At(12, 10, -20)),
			Weapon(missile, 250, 6, 0.8f, At(-12, 10, 20), At(0, 10), At(12, 10, -20))
		};
		// The loop gives every missile level area damage with a reach of 40.
		foreach (TypeShootShip t in info.listMissileShoot)
		{
			t.aoe = true;
			t.distMaxAoe = 40;
		}
		info.listBigLaserShoot = new List<TypeShootShip>
		{
			Weapon(null, 0, 20, 0.1f, At(0, 0)), Weapon(null, 0, 30, 0.1f, At(0, 0, 0, 1.25f)), Weapon(null, 0, 40, 0.1f, At(0, 0, 0, 1.5f))
		};
		// The two mini levels are identical.
		info.listMiniShoot = new List<TypeShootShip> { Weapon(mini, 400, 1, 0.4f, At(0, 10)), Weapon(mini, 400, 1, 0.4f, At(0, 10)) };

		GameObject ship = Host.Prefab("StarShip");
		ship.tag = "Player";
		ship.layer = ShipLayer;
		ship.AddComponent<Renderer>();
		ship.AddComponent<MeshCollider>().size = new Vector3(30, 30, 1);
		Add<tk2dAnimatedSprite>(ship);
		ShipScript s = Add<ShipScript>(ship);
		s.explosion = explosion;
		s.prefabShipInfo = info.gameObject;
		s.speedTrail = 1;

		s.shield = Go("Shield", ship);
		// The Shield object's layer is set before ShieldFx is created, so the effect sprite
		// inherits ShieldLayer. Its 56 by 56 box is larger than the ship's 30 by 30.
		s.shield.layer = ShieldLayer;
		ShieldScript shield = Add<ShieldScript>(s.shield);
		shield.Shield = Sprite("ShieldFx", s.shield, 0, 0);
		s.shield.AddComponent<BoxCollider>().size = new Vector3(56, 56, 1);
		// The shield reads the same ship info prefab as the ship.
		shield.prefabShipInfo = info.gameObject;

		s.trail = Sprite("Trail", ship, 0, -20);
		s.mini[0] = Sprite("Mini1", ship, -28, -8);
		s.mini[1] = Sprite("Mini2", ship, 28, -8);
		s.bigLaser = Go("BigLaser", ship, 0, 16);
		// The layer is set before the Beam child is made, so the beam inherits Laser and
		// BigLaserScript takes its enemy-damaging branch. The box reaches from the BigLaser origin
		// (16 above the ship) up 480.
		s.bigLaser.layer = LaserLayer;
		Add<BigLaserScript>(Sprite("Beam", s.bigLaser, 0, 240, 16, 480));
		return ship;
	}

	static GameObject Hud()
	{
		GameObject hud = Host.Prefab("HUD");
		hud.tag = "HUD";
		HudScript h = Add<HudScript>(hud);
		// HUD children are placed relative to the two anchors, at y 480 and y 0. For example, the
		// pause button ends up at (295, 455).
		GameObject top = Go("AnchorTop", hud, 0, 480);
		GameObject bottom = Go("AnchorBottom", hud, 0, 0);
		Add<tk2dCameraAnchor>(top);
		Add<tk2dCameraAnchor>(bottom);
		h.listAnchor = new List<GameObject> { top, bottom };

		h.textScore = Text("Score", top, 160, -20, "").gameObject;
		h.btnPause = Sprite("BtnPause", top, 295, -25, 40, 40);
		Add<tk2dButton>(h.btnPause);
		h.life = Go("Life", top, 60, -20);
		h.lifeLife = Sprite("LifeBar", h.life, 0, 0);
		h.lifeShieldBar = Sprite("ShieldBar", h.life, 0, -8);

		h.bomb = Button("BtnBomb", bottom, 30, 30, 50, 50);
		h.nbBombTxt = Text("NbBomb", GoOf(h.bomb), 0, -20, "");
		h.nbLifeTxt = Text("NbLife", bottom, 290, 20, "");
		// The three primary-weapon icons and their frame share one spot at (90, 20). The missile
		// icon and the secondary frame share (150, 20).
		h.fire = Sprite("IconFire", bottom, 90, 20);
		h.arc = Sprite("IconArc", bottom, 90, 20);
		h.bigLaser = Sprite("IconBigLaser", bottom, 90, 20);
		h.cadrePrimary = Sprite("FramePrimary", bottom, 90, 20);
		h.lvlPrimary = Text("LvlPrimary", bottom, 90, 5, "");
		h.missile = Sprite("IconMissile", bottom, 150, 20);
		h.cadreSecondary = Sprite("FrameSecondary", bottom, 150, 20);
		h.lvlSecondary = Text("LvlSecondary", bottom, 150, 5, "");
		h.splashWhite = Sprite("SplashWhite", hud, 160, 240);
		h.rateBomb = 1;
		return hud;
	}

	static GameObject Pause()
	{
		GameObject p = Host.Prefab("Pause");
		PauseScript s = Add<PauseScript>(p);
		Text("PauseTitle", p, 0, 120, "Pause", true);
		s.btnResume = GoOf(Button("BtnResume", p, 0, 40, 160, 44, "Resume"));
		s.btnMoreGames = GoOf(Button("BtnPauseMoreGames", p, 0, -20, 160, 44, "More Games"));
		s.btnExit = GoOf(Button("BtnExit", p, 0, -80, 160, 44, "Exit"));
		return p;
	}

	static GameObject EndScore()
	{
		GameObject e = Host.Prefab("EndScore");
		EndScoreScript s = Add<EndScoreScript>(e);
		s.stageClear = Text("StageClear", e, 160, 390, "");
		Text("TimeLabel", e, 110, 320, "Time", true);
		s.timeTxt = Text("TimeValue", e, 210, 320, "");
		Text("StarsLabel", e, 110, 280, "Stars", true);
		s.nbStarTxt = Text("StarsValue", e, 210, 280, "");
		Text("ScoreLabel", e, 110, 240, "Score", true);
		s.scoreTxt = Text("ScoreValue", e, 210, 240, "");
		GameObject total = Go("TotalStars", e, 40, 450);
		s.textTotalStars = Text("TotalStarsValue", total, 0, 0, "");
		s.iconTotalStars = Sprite("TotalStarsIcon", total, 20, 0);
		// The four end buttons run along y 150 from x 50 in steps of 70.
		s.retry = Button("BtnRetry", e, 50, 150, 60, 40, "Retry");
		s.upgrade = Button("BtnUpgrade", e, 120, 150, 60, 40, "Upgrade");
		s.home = Button("BtnHome", e, 190, 150, 60, 40, "Home");
		s.next = Button("BtnNext", e, 260, 150, 60, 40, "Next");
		s.nextBtn = GoOf(s.next);
		// listBtn keeps the order retry, upgrade, home, next. nextBtn is the same object as the
		// last entry.
		s.listBtn = new[] { GoOf(s.retry), GoOf(s.upgrade), GoOf(s.home), GoOf(s.next) };
		return e;
	}

	static GameObject Warning()
	{
		GameObject w = Host.Prefab("WarningBanner");
		w.AddComponent<Renderer>();
		Add<WarningScript>(w).warning = Text("WarningText", w, 0, 0, "Warning", true);
		return w;
	}
}
