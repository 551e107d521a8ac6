/*
 * Runs one play session as a scene singleton. Awake loads the level JSON and the saved upgrade
 * levels. Start creates the background, end-score screen, ship, HUD and pause layer, and parses
 * the level into listObjects. FixedUpdate then advances a level clock, spawns every entry whose
 * time has passed, drops random bonuses during boss fights, respawns the ship after a delay and
 * detects the end of the level. nextLevel, restart, loseLife and showEndScore are called from
 * outside and reset or advance the shared counters (index, time, score, lives, shot levels).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameManagerScript : MonoBehaviour
{
	//ratio
	public RatioDiff[] listRatio = new RatioDiff[3];
	public RatioUp listRatioUp;
	
	//physique
	public TextAsset levelAsset;
	
	//Gameobject
	public GameObject generatorEnemy;
	
	//movement
	public bool pause;
	
	//pause
	public GameObject pauseLayer;
	
	//HUD
	public GameObject hudLayer;
	/// <summary>
	/// Set in Start; the Score setter, restart and loseLife dereference it, so they must not run
	/// before Start.
	/// </summary>
	private HudScript hudLayerScript;
	
	//star
	public int nbStar;
	
	//score
	private int score;
	
	//Level
	private int idLevel;
	
	//Ship
	public int nbLife = 3;
	
	//Start
	public GameObject starShip;
	
	//Usefull objects bonus
	public int nbBomb = 3;
	public float damageBomb = 10.0f;
	public GameObject bonusArc;
	public GameObject bonusMissile;
	public GameObject bonusFire;
	public GameObject bonusShield;
	public GameObject bonusHealth;
	public GameObject bonusBigLaser;
	public GameObject bonusMini;
	public float speedBonus;
	
	//to end
	public GameObject endScore;
	
	//BGLayer
	private GameObject BG;
	private int idBG;
	/// <summary>
	/// Maps a level index to a 1-based position in listPfBG, so every entry that gets used must be
	/// 1 or more.
	/// </summary>
	public int[] listBG = new int[10];
	
	//upgrade
	public bool unlockUpgrade = false;
	/// <summary>
	/// Indexed by (int)UpgradeType and filled in Awake from the PlayerPrefs keys "up0" to "up9";
	/// the bonus spawning code treats a value above 0 as unlocked.
	/// </summary>
	public int[] levelUp = new int[10];
	/// <summary>
	/// Shot level per BonusScript.BonusType index: -1 means the shot is off and 0 or more is its
	/// level; each respawn without reset lowers every active level by one.
	/// </summary>
	public int[] listLevelShoot = new int[6];
    
	
	//en dur pour le moment && list
	private int index;
	/// <summary>
	/// Seconds on the current level's spawn timeline, reset by nextLevel and restart; totalTime
	/// survives nextLevel and is reset only by restart, so it covers the whole run shown on the end
	/// screen.
	/// </summary>
	private float time;
	private float totalTime;
	/// <summary>
	/// Entries stay in file order and index only moves forward, so an entry with an earlier time
	/// than the one before it waits for that one.
	/// </summary>
	private List<ObjectInfo> listObjects = new List<ObjectInfo>();
	
	//control l'input
	public bool moveType;
	
	//Respawn
	private float timeCurRespawn;
	/// <summary>
	/// Seconds between losing a life and the new ship appearing.
	/// </summary>
	private float timeRespawn = 1.0f;
	private bool mustRespawn;
	
	//Boss
	public bool bossIsActive;
	public float timeBossBonus = 10.0f;
	/// <summary>
	/// Accumulates fixed steps while a boss is active; each time it reaches timeBossBonus a random
	/// bonus is dropped.
	/// </summary>
	private float timeCurBossBonus; //en second
	
	//Instantiate Object
	public GameObject pfEndScore;
	public GameObject pfStarShip;
	public GameObject pfHudLayer;
	public GameObject pfPause;
	
	public List<GameObject> listPfBG;
	/// <summary>
	/// Indexed by the boss entry's id minus one, so boss ids in the JSON start at 1.
	/// </summary>
	public List<GameObject> listPfBoss;
	
	public GameObject pfWarning;
	
	public bool mmusiaIsOpen;
	
	/// <summary>
	/// Assigned in Awake with no check, so the instance that ran Awake last wins.
	/// </summary>
	private static GameManagerScript instance = null;
	public static GameManagerScript Instance
	{
		get
		{
			return instance;
		}
	}
	
	public int GetLevelUp(UpgradeType up)
	{
		return levelUp[(int)up];
	}
	
	/// <summary>
	/// The setter also pushes the value to the HUD; nextLevel and restart write the score field
	/// directly and skip that update.
	/// </summary>
	public int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
			hudLayerScript.score = score;
		}
	}
	
	/// <summary>
	/// Picks the tuning for ManagerScript.Instance.diff, which nextLevel caps at 2, matching the
	/// three slots of listRatio.
	/// </summary>
	public RatioDiff getRatio()
	{
		return listRatio[ManagerScript.Instance.diff];
	}
	
	void MMUSIAListOpen()
	{
		PluginScript.Instance.hidePub();
		mmusiaIsOpen = true;
	}
	
	void MMUSIAListClose()
	{
		mmusiaIsOpen = false;
	}
	
	/// <summary>
	/// With unlockUpgrade set, every level is forced to 100 whatever was saved; moveType is true
	/// only when the saved "move" value is 1.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		idLevel = ManagerScript.Instance.level;
		
		// For example, level 3 loads JSON/level3 from Resources; if no such TextAsset exists, the
		// cast yields null and readLevel throws when it reads its text.
		levelAsset = Resources.Load("JSON/level" + idLevel) as TextAsset;
		for(int i = 0; i < 10; ++i)
		{
			levelUp[i] = PlayerPrefs.GetInt("up" + i, 0);
			
			if (unlockUpgrade)
			{
				levelUp[i] = 100;
			}
		}
		
		moveType = PlayerPrefs.GetInt("move", 0) == 1;
		
		SoundManager.Instance.playMusic(SoundType.Music, 0.0f);
	}

	// Use this for initialization
	void Start ()
	{	
		// Indices 0, 4 and 5 start active at level 0 and indices 1 to 3 start off; restart and
		// respawnShip(true) later replace this with only Fire active.
		listLevelShoot[1] = -1;
		listLevelShoot[0] = 0;
		listLevelShoot[2] = -1;
		listLevelShoot[3] = -1;
		listLevelShoot[4] = 0;
		listLevelShoot[5] = 0;
		
		// In Evolution the background follows the level (level 1 uses listBG[0]); other modes pick
		// an index from 0 to levelMax - 1, because the integer Random.Range excludes its maximum.
		if (ManagerScript.Instance.mode == GameType.Evolution)
			idBG = ManagerScript.Instance.level - 1;
		else
			idBG = UnityEngine.Random.Range(0, ManagerScript.Instance.levelMax);
		
		if (idBG < 0)
			idBG = 0;
		
		// listBG holds 1-based prefab numbers, hence the - 1; the child anchor is given the main
		// camera to anchor against.
		BG = Instantiate(listPfBG[listBG[idBG] - 1], Vector3.zero, Quaternion.identity) as GameObject;
		tk2dCameraAnchor anchorBG = BG.GetComponentInChildren<tk2dCameraAnchor>();
		anchorBG.AnchorCamera = Camera.main;

		endScore = Instantiate(pfEndScore, new Vector3(0.0f, 0.0f, -6.0f), Quaternion.identity) as GameObject;
		// Created hidden here; showEndScore enables and shows it, and restart hides it again.
		endScore.SetActiveRecursively(false);
		
		index = 0;
		time = 0;
		totalTime = 0.0f;
		// Starts from a base of 1 bomb and 2 lives plus the saved upgrade levels, which overrides
		// the inspector values of nbBomb and nbLife.
		nbBomb = 1 + PlayerPrefs.GetInt("up" + (int)UpgradeType.NbBomb, 0);
		nbLife = 2 + PlayerPrefs.GetInt("up" + (int)UpgradeType.NbLife, 0);
		
		readLevel();
		
		// The ship starts horizontally centred and 50 scaled units below the origin; respawnShip
		// uses the same spot.
		starShip = Instantiate(pfStarShip, new Vector3(Screen.width / 2, -50.0f * ConfigManager.Instance.MulScale.y, -2.0f), Quaternion.identity) as GameObject;
		hudLayer = Instantiate(pfHudLayer, new Vector3(0.0f, 0.0f, -3.0f), Quaternion.identity) as GameObject;
		hudLayerScript = hudLayer.GetComponent<HudScript>();
		hudLayerScript.damageBomb = damageBomb;
		hudLayerScript.gms = this;
        
		pauseLayer = Instantiate(pfPause, new Vector3(Screen.width / 2, Screen.height / 2, -7.0f), Quaternion.identity) as GameObject;
		pauseLayer.SetActiveRecursively(false);
		
		PluginScript.Instance.track(stringLevelTracker());
	}
	
	/// <summary>
	/// Builds the tracking path. For example, diff 1, Survival mode and level 4 give
	/// "/game/Survival/medium/4"; an unlisted diff or mode leaves its segment empty.
	/// </summary>
	string stringLevelTracker()
	{
		string diff = string.Empty;
		
		switch (ManagerScript.Instance.diff)
		{
		case 0:
			diff = "easy";
			break;
		case 1:
			diff = "medium";
			break;
		case 2:
			diff = "hard";
			break;
		}
		
		string type = string.Empty;
		
		switch(ManagerScript.Instance.mode)
		{
		case GameType.Evolution:
			type = "Evolution";
			break;
		case GameType.Survival:
			type = "Survival";
			break;
		}
		
		return "/game/" + type + "/" + diff + "/" + ManagerScript.Instance.level;
	}
	
	/// <summary>
	/// Expects {"level": {"object": [...]}} where every field, numbers included, is a JSON string
	/// parsed here; a missing key or non-numeric text throws and stops the load.
	/// </summary>
	void readLevel()
	{
		Dictionary<string, System.Object> result = RenriVan.MagmaJson.Deserialize(levelAsset.text) as Dictionary<string, System.Object>;
		Dictionary<string, System.Object> level = result["level"] as Dictionary<string, System.Object>;
		List<System.Object> objectList = (List<System.Object>)level["object"];
		
		listObjects.Clear();
	
		for (int i = 0; i < objectList.Count; ++i)
		{
			Dictionary<string, System.Object> objectDico = objectList[i] as Dictionary<string, System.Object>;
			
			ObjectInfo objInfo = new ObjectInfo();
			objInfo.type = (string)objectDico["type"];
			objInfo.id = (string)objectDico["id"];
			// Floats are parsed with the invariant culture, so "1.5" reads the same under every
			// device locale; x and y are integers multiplied by MulScale, and z is fixed at -2.
			objInfo.time = float.Parse((string)objectDico["time"], System.Globalization.CultureInfo.InvariantCulture);
			objInfo.pos.x = ConfigManager.Instance.MulScale.x * int.Parse((string)objectDico["x"]);
			objInfo.pos.y = ConfigManager.Instance.MulScale.y * int.Parse((string)objectDico["y"]);
			objInfo.pos.z = -2.0f;
			objInfo.rate = float.Parse((string)objectDico["rate"], System.Globalization.CultureInfo.InvariantCulture);
			// nb is the default count; an nbEasy, nbMedium or nbHard key overrides it for
			// difficulty 0, 1 or 2.
			objInfo.nb = int.Parse((string)objectDico["nb"]);
			
			//for diff
			switch (ManagerScript.Instance.diff)
			{
			case 0:
				if (objectDico.ContainsKey("nbEasy"))
					objInfo.nb = int.Parse((string)objectDico["nbEasy"]);
				break;
			case 1:
				if (objectDico.ContainsKey("nbMedium"))
					objInfo.nb = int.Parse((string)objectDico["nbMedium"]);
				break;
			case 2:
				if (objectDico.ContainsKey("nbHard"))
					objInfo.nb = int.Parse((string)objectDico["nbHard"]);
				break;
			}
			
			// Entries whose count ends up at 0 or less are dropped, so a level can remove an
			// object on one difficulty by giving it a zero count; movements are read only for
			// enemy and boss entries.
			if (objInfo.nb > 0)
			{
				if (objInfo.type == "enemy" || objInfo.type == "boss")
				{
					List<System.Object> movementsList = (List<System.Object>)objectDico["movement"];
					readMvt(movementsList, objInfo.listMvt);
				}
			
				listObjects.Add(objInfo);
			}
		}
	}
	
	/// <summary>
	/// Survival wraps past levelMax to level 0 and raises diff by one, capped at 2. For example,
	/// with levelMax 10 and diff 1, level 10 becomes 11, then 0 with diff 2.
	/// </summary>
	public void nextLevel(bool res = true) 
	{
		ManagerScript.Instance.level += 1;
		
		if (ManagerScript.Instance.mode == GameType.Survival &&
			ManagerScript.Instance.level > ManagerScript.Instance.levelMax)
		{
			ManagerScript.Instance.level = 0;
			ManagerScript.Instance.diff = ManagerScript.Instance.diff + 1;
			
			if (ManagerScript.Instance.diff > 2)
				ManagerScript.Instance.diff = 2;
		}
		
		idLevel = ManagerScript.Instance.level;
		
		levelAsset = Resources.Load("JSON/level" + idLevel) as TextAsset;
		
		// The background is rebuilt only in Evolution, so Survival keeps the random one picked in
		// Start.
		if (ManagerScript.Instance.mode == GameType.Evolution)
		{
			Destroy(BG);
			idBG = ManagerScript.Instance.level - 1;
		
			if (idBG < 0)
				idBG = 0;
			
			BG = Instantiate(listPfBG[listBG[idBG] - 1], Vector3.zero, Quaternion.identity) as GameObject;
			tk2dCameraAnchor anchorBG = BG.GetComponentInChildren<tk2dCameraAnchor>();
			anchorBG.AnchorCamera = Camera.main;
		}
		
		readLevel();
		
		time = 0.0f;
		index = 0;
		
		// Score and stars are zeroed here only in Evolution; with res true, restart zeroes them
		// anyway, so only the res false path carries them into the next level.
		if (ManagerScript.Instance.mode == GameType.Evolution)
		{
			nbStar = 0;
			score = 0;
		}
		
		// res false comes from the Survival auto-advance in FixedUpdate: the ship, lives and shot
		// levels stay, and only the music restarts.
		if (res)
			restart();
		else
			SoundManager.Instance.playMusic(SoundType.Music, 0.0f);
		
		PluginScript.Instance.track(stringLevelTracker() + "/next");
	}
	
	/// <summary>
	/// totalTime is truncated to whole seconds for the end screen; starShip is destroyed and set to
	/// null, so the Extro step in FixedUpdate, which is guarded by starShip, is skipped.
	/// </summary>
	public void showEndScore(bool win)
	{
		if (win)
			PluginScript.Instance.track(stringLevelTracker() + "/finish/win");
		else
			PluginScript.Instance.track(stringLevelTracker() + "/finish/loose");
		
		hudLayer.SetActiveRecursively(false);
		EndScoreScript endScript = endScore.GetComponent<EndScoreScript>();
		endScript.enabled = true;
		endScript.setScore(win, (int)totalTime, nbStar, score);
		endScore.SetActiveRecursively(true);
		
		Destroy(starShip);
		starShip = null;
	}
	
	/// <summary>
	/// Replays the current level from its start: listObjects is not reread, index and timers go
	/// back to zero, lives and bombs are reloaded from saved upgrades, and respawnShip(true) resets
	/// the shot levels.
	/// </summary>
	public void restart()
	{   
		SoundManager.Instance.playMusic(SoundType.Music, 0.0f);		
		PluginScript.Instance.track(stringLevelTracker() + "/restart");
		
		// Clears the count of idle end-of-level steps, so the Extro delay starts over.
		verifEnd = 0;
		
		//for some restart at the same time
		nbBomb = 1 + PlayerPrefs.GetInt("up" + (int)UpgradeType.NbBomb, 0);
		nbLife = 2 + PlayerPrefs.GetInt("up" + (int)UpgradeType.NbLife, 0);
		//end
		
		time = 0.0f;
		index = 0;
		score = 0;
		nbStar = 0;
		totalTime = 0.0f;
		
		respawnShip(true);
		
		hudLayerScript.restart();
		hudLayer.SetActiveRecursively(true);
		endScore.SetActiveRecursively(false);
		
		bossIsActive = false;
	}
	
	public void loseLife()
	{
		nbLife--;
		
		hudLayerScript.loseLife();
		
		// At 0 lives the run ends with a loss; otherwise the flags set below make FixedUpdate
		// spawn a new ship after timeRespawn seconds.
		if (nbLife <= 0)
		{
			showEndScore(false);
		}
		else
		{
			timeCurRespawn = 0;
			mustRespawn = true;
		}
	}
	
	/// <summary>
	/// Example without reset: Fire 0 and another shot at 1 become -1 and 0, and Fire stays off
	/// because the other shot is still active. On the next respawn that shot drops to -1 too and
	/// Fire is put back to 0, so the ship never ends up with every shot off.
	/// </summary>
	public void respawnShip(bool reset = false)
	{
		if (reset)
		{
			for (int i = 0; i < 6; i++)
				listLevelShoot[i] = -1;
			
			listLevelShoot[(int)BonusScript.BonusType.Fire] = 0;
		}
		else
		{
			bool shootChanged = false;
			for (int i = 0; i < 6; i++)
			{
				if (listLevelShoot[i] >= 0)
				{
					listLevelShoot[i]--;
					hudLayerScript.setHudShoot((BonusScript.BonusType)i, listLevelShoot[i]);
				}
				
				if (listLevelShoot[i] >= 0 && i != (int)BonusScript.BonusType.Fire)
					shootChanged = true;
			}
			
			if (shootChanged == false && listLevelShoot[(int)BonusScript.BonusType.Fire] < 0)
				listLevelShoot[(int)BonusScript.BonusType.Fire] = 0;
		}
		
		starShip = Instantiate(pfStarShip, new Vector3(Screen.width / 2, -50.0f * ConfigManager.Instance.MulScale.y, -2.0f), Quaternion.identity) as GameObject;
	}
	
	/// <summary>
	/// Turns each movement dictionary into an IAction appended to listMvt. Unknown types are
	/// skipped, and positions and sinAmpl are scaled by MulScale. A repeater reads its own nested
	/// movement list recursively, and a count of 0 is raised to 1.
	/// </summary>
	private void readMvt(List<System.Object> movementsList, List<IAction> listMvt)
	{
		for (int j = 0; j < movementsList.Count; ++j)
		{
			Dictionary<string, System.Object> movDico = movementsList[j] as Dictionary<string, System.Object>;
			
			switch ((string)movDico["type"])
			{
			case "pause":
				PauseAction pauseAct = new PauseAction();
				pauseAct.timePause = int.Parse((string)movDico["time"]);
				listMvt.Add(pauseAct);
				break;
			case "linear":
				LinearAction act = new LinearAction();
				act.endPos = new Vector2(ConfigManager.Instance.MulScale.x * int.Parse((string)movDico["endX"]),
					ConfigManager.Instance.MulScale.y * int.Parse((string)movDico["endY"]));
				listMvt.Add(act);
				break;
			case "sin":
				SinAction sinA = new SinAction();
				sinA.endPos = new Vector2(ConfigManager.Instance.MulScale.x * int.Parse((string)movDico["endX"]),
					ConfigManager.Instance.MulScale.y * int.Parse((string)movDico["endY"]));
				sinA.sinAmpl = ConfigManager.Instance.MulScale.x * float.Parse((string)movDico["sinAmpl"], System.Globalization.CultureInfo.InvariantCulture);
				sinA.sinOsci = float.Parse((string)movDico["sinOsci"], System.Globalization.CultureInfo.InvariantCulture);
				listMvt.Add(sinA);
				break;
			case "bezier":
				BezierAction bezierA = new BezierAction();
				bezierA.endPos = new Vector2(ConfigManager.Instance.MulScale.x * int.Parse((string)movDico["endX"]),
					ConfigManager.Instance.MulScale.y * int.Parse((string)movDico["endY"]));
				bezierA.ptControl = new Vector2(ConfigManager.Instance.MulScale.x * int.Parse((string)movDico["ptX"]),
					ConfigManager.Instance.MulScale.y * int.Parse((string)movDico["ptY"]));
				listMvt.Add(bezierA);
				break;
			case "repeater":
				RepeaterAction repeat = new RepeaterAction();
				repeat.nb = int.Parse((string)movDico["nb"]);
				
				if (repeat.nb == 0)
					repeat.nb = 1;
				
				List<System.Object> movementsList2 = (List<System.Object>)movDico["movement"];
				readMvt(movementsList2, repeat.listMvt);
				listMvt.Add(repeat);
				break;
			case "rot":
				RotAction rot = new RotAction();
				rot.angle = float.Parse((string)movDico["angle"], System.Globalization.CultureInfo.InvariantCulture);
				rot.center = new Vector2(ConfigManager.Instance.MulScale.x * float.Parse((string)movDico["centerX"], System.Globalization.CultureInfo.InvariantCulture),
					ConfigManager.Instance.MulScale.y * float.Parse((string)movDico["centerY"], System.Globalization.CultureInfo.InvariantCulture));
				rot.trans = float.Parse((string)movDico["trans"], System.Globalization.CultureInfo.InvariantCulture);
				listMvt.Add(rot);
				break;
			}
		}
	}
	
	/// <summary>
	/// Counts FixedUpdate steps in which the timeline is finished and no Enemy or Bonus tagged
	/// objects exist; the steps need not be consecutive, and after 15 of them the ship is set to
	/// Extro.
	/// </summary>
	int verifEnd;
	
	/// <summary>
	/// Each step runs in order: respawn timer, boss bonus drop, end-of-level check, then timeline
	/// spawning; nothing advances while paused.
	/// </summary>
	void FixedUpdate ()
	{
		if (Instance.pause)
			return;
		
		if (mustRespawn)
		{
			timeCurRespawn += Time.fixedDeltaTime;
			if (timeCurRespawn >= timeRespawn)
			{
				timeCurRespawn = 0;
				mustRespawn = false;
				respawnShip(false);
			}
		}
		
		if (bossIsActive)
		{
			timeCurBossBonus += Time.fixedDeltaTime;
			
			if (timeCurBossBonus >= timeBossBonus)
			{
				// Subtracting instead of zeroing keeps the overshoot, so drops stay on a steady
				// timeBossBonus rhythm.
				timeCurBossBonus -= timeBossBonus;
				
				// x is a random integer from a quarter to just under three quarters of the screen
				// width; y is 500 scaled units up.
				Vector3 pt = new Vector3(UnityEngine.Random.Range(Screen.width / 4, Screen.width * 3 / 4), 500 * ConfigManager.Instance.MulScale.y, -2.0f);
				
				// The first three bonuses are always eligible, and each unlocked power is appended
				// after them. maxOffset counts the filled slots, so Random.Range(0, maxOffset)
				// never picks an empty one; for example, with only Fire and Arc unlocked it is 5.
				int maxOffset = 3;
				GameObject [] listBonus = new GameObject[7];
				listBonus[0] = bonusShield;
				listBonus[1] = bonusHealth;
				listBonus[2] = bonusMini;
				
				if (levelUp[(int)UpgradeType.Power_Fire] > 0)
				{
					listBonus[maxOffset] = bonusFire;
					++maxOffset;
				}
				
				if (levelUp[(int)UpgradeType.Power_Missile] > 0)
				{
					listBonus[maxOffset] = bonusMissile;
					++maxOffset;
				}
				
				if (levelUp[(int)UpgradeType.Power_Arc] > 0)
				{
					listBonus[maxOffset] = bonusArc;
					++maxOffset;
				}
				
				if (levelUp[(int)UpgradeType.Power_BigLaser] > 0)
				{
					listBonus[maxOffset] = bonusBigLaser;
					++maxOffset;
				}
				
				GameObject obj = Instantiate(listBonus[UnityEngine.Random.Range(0, maxOffset)], pt, Quaternion.identity) as GameObject;
				
				if (obj != null)
				{
					BonusScript bon = obj.GetComponent<BonusScript>();
					bon.speed = speedBonus * ConfigManager.Instance.MulScale.y;
					bon.dir = new Vector2(0, -1);
				}
			}
		}
		
		// Survival advances at once with nextLevel(false); Evolution waits for verifEnd before
		// putting the ship into its Extro state.
		if (index >= listObjects.Count)
		{
			if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0
				&& GameObject.FindGameObjectsWithTag("Bonus").Length == 0)
			{
				if (ManagerScript.Instance.mode == GameType.Survival)
				{
					nextLevel(false);
				}
				else
				{
					++verifEnd;
				
					if (verifEnd >= 15 && starShip)
					{
						ShipScript ship = starShip.GetComponent<ShipScript>();
						ship.setState(ShipScript.ShipState.Extro);
					}
				}
			}
		}
		
		totalTime += Time.fixedDeltaTime;
		
		time += Time.fixedDeltaTime;
		
		// The while loop spawns every entry due by now within this step; time is incremented
		// first, so an entry at time 0 spawns on the first step.
		while (index < listObjects.Count && time > listObjects[index].time)
		{
			if (listObjects[index].type == "enemy")
			{
				// The generator keeps a reference to this same ObjectInfo and clones its movements
				// for each enemy it spawns.
				GameObject genGo = Instantiate(generatorEnemy, listObjects[index].pos, Quaternion.identity) as GameObject;
				GeneratorEnemyScript gen = genGo.GetComponent<GeneratorEnemyScript>();
				gen.info = listObjects[index];
			}
			else if (listObjects[index].type == "bonus")
			{
				GameObject obj = null;
				
				switch (listObjects[index].id)
				{
				// A locked power leaves obj null and spawns nothing; an unknown id falls back to a
				// shield.
				case "fire":
					if (levelUp[(int)UpgradeType.Power_Fire] > 0)
						obj = Instantiate(bonusFire, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				case "missile":
					if (levelUp[(int)UpgradeType.Power_Missile] > 0)
						obj = Instantiate(bonusMissile, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				case "arc":
					if (levelUp[(int)UpgradeType.Power_Arc] > 0)
						obj = Instantiate(bonusArc, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				case "shield":
					obj = Instantiate(bonusShield, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				case "health":
					obj = Instantiate(bonusHealth, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				case "biglaser":
					if (levelUp[(int)UpgradeType.Power_BigLaser] > 0)
						obj = Instantiate(bonusBigLaser, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				case "mini":
					obj = Instantiate(bonusMini, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				default:
					obj = Instantiate(bonusShield, listObjects[index].pos, Quaternion.identity) as GameObject;
					break;
				}
				
				if (obj != null)
				{
					BonusScript bon = obj.GetComponent<BonusScript>();
					bon.speed = speedBonus * ConfigManager.Instance.MulScale.y;
					bon.dir = new Vector2(0, -1);
				}
			}
			else if (listObjects[index].type == "boss")
			{
				// Boss music starts only while the player still has lives. The id is 1-based into
				// listPfBoss, and each movement is cloned so the stored templates stay reusable
				// when the level restarts.
				Resources.UnloadUnusedAssets();
				
				if (Instance.nbLife > 0)
					SoundManager.Instance.playMusic(SoundType.MusicBoss, 2.0f);
				
				int idBoss = int.Parse(listObjects[index].id) - 1;
				GameObject genGo = Instantiate(listPfBoss[idBoss], listObjects[index].pos, Quaternion.identity) as GameObject;
				EnemyScript enemy = genGo.GetComponent<EnemyScript>();
				
				foreach (IAction act in listObjects[index].listMvt)
				{
					enemy.listMvt.Add(act.clone());
				}
				
				// Boss bonus drops start counting from zero; restart clears bossIsActive.
				bossIsActive = true;
				timeCurBossBonus = 0;
			}
			else if (listObjects[index].type == "warning")
			{
				Instantiate(pfWarning,  new Vector3(Screen.width / 2, Screen.height / 2, -4.0f), Quaternion.identity);
			}
			
			++index;
		}
		
		
	}
	
	/// <summary>
	/// The pause flag is checked by this class and by the generators, which halts the timeline,
	/// spawning and respawn timers.
	/// </summary>
	public void pauseGame()
	{
		pause = true;
		pauseLayer.SetActiveRecursively(true);
		
		PluginScript.Instance.changeDefaultPub(0);
		PluginScript.Instance.showPub();
	}
	
	public void resumeGame()
	{
		pause = false;
		pauseLayer.SetActiveRecursively(false);
		// SendMessageUpwards calls resume on the HUD object and on each of its parents.
		hudLayer.SendMessageUpwards("resume");
		
		PluginScript.Instance.hidePub();
		PluginScript.Instance.changeDefaultPub(1);
	}
}
