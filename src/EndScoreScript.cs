/*
 * Shows the end-of-stage panel. Start wires the four buttons to their handlers. setScore is called
 * once a stage ends. It plays a win or lose sound and records progress in PlayerPrefs, with each
 * key mirrored to cloud saves. It then fills the time, star and score texts and centres the
 * total-star counter next to its icon. setScore finishes by raising align, so the next FixedUpdate
 * lays out the visible buttons in listBtn once. Each handler hides the pub, plays a click and then
 * restarts, moves to the next level or loads the menu scene.
 */
using UnityEngine;

public class EndScoreScript : MonoBehaviour {

	public tk2dButton retry;

	public tk2dButton upgrade;

	public tk2dButton home;

	public tk2dButton next;

	public GameObject nextBtn;

	public tk2dTextMesh textTotalStars;

	public GameObject iconTotalStars;

	public GameObject[] listBtn = new GameObject[4];

	public tk2dTextMesh timeTxt;

	public tk2dTextMesh nbStarTxt;

	public tk2dTextMesh scoreTxt;

	public tk2dTextMesh stageClear;

	public AudioClip sndBtn;

	/// <summary>
	/// Raised at the end of setScore so FixedUpdate centres the buttons once, after setScore has
	/// shown or hidden the next button.
	/// </summary>
	private bool align = false;

	// Use this for initialization
	void Start () {
		retry.ButtonPressedEvent += onRetry;
		upgrade.ButtonPressedEvent += onUpgrade;
		home.ButtonPressedEvent += onHome;
		next.ButtonPressedEvent += onNext;
		
		ConfigManager.Instance.fixScale(transform);
	}
	
	/// <summary>
	/// time is in seconds and nbStar is the stars collected this stage. score is shown zero-padded
	/// to six digits. win picks the banner text and decides which progress is saved. Every write
	/// goes to PlayerPrefs and to the cloud under the same key, and PlayerPrefs.Save near the end
	/// flushes them.
	/// </summary>
	public void setScore(bool win, int time, int nbStar, int score)
	{
		if(win)
		{
			SoundManager.Instance.playSound(SoundType.Win);
		}
		else
		{
			SoundManager.Instance.playSound(SoundType.Lose);
		}
		SoundManager.Instance.stopMusic();
		ManagerScript.Instance.increaseTime(time);
		
		// Ending Evolution level 1 marks the first launch as done and grants UnlockSurvival,
		// whether the stage was won or lost.
		if(ManagerScript.Instance.mode == GameType.Evolution && ManagerScript.Instance.level == 1)  //first Launch
		{
			PlayerPrefs.SetInt("noFirstLaunch",1);
			PluginScript.Instance.saveBoolForCloud("noFirstLaunch",true);
			ManagerScript.Instance.winSuccess(AchievementType.UnlockSurvival);
		}
		
		if(ManagerScript.Instance.mode == GameType.Survival)  //Submit leaderboard
		{
			PluginScript.Instance.submitScore(0,score);
		}
		
		if(win)
		{
			stageClear.text = TextManager.GetText("Stage Clear");
		}
		else
		{
			stageClear.text = TextManager.GetText("Game Over");
		}
		stageClear.Commit();
		
		if(win)
		{
			int levelMax =  PlayerPrefs.GetInt("levelMax",1);
			// Unlocks only when the next level is beyond the stored maximum and still within the
			// game's level count. The stored value grows by one rather than being set to level+1,
			// e.g. stored 3 with level 3 won gives 4.
			if(ManagerScript.Instance.level+1 > levelMax && ManagerScript.Instance.level+1 <= ManagerScript.Instance.levelMax)
			{
				PlayerPrefs.SetInt("levelMax",levelMax+1);
				PluginScript.Instance.saveIntForCloud("levelMax",levelMax+1);
			}

			//Save Diff level ?
			int level;
			int diff;
			// Winning the last level records the next difficulty (diff+1) under "diff0". Any other
			// win records the current diff under "diff"+level. The value is written only when it
			// is not lower than the one stored.
			if(ManagerScript.Instance.level == ManagerScript.Instance.levelMax)
			{
				level = 0;
				diff = ManagerScript.Instance.diff+1;
			}
			else
			{
				level = ManagerScript.Instance.level;
				diff = ManagerScript.Instance.diff;
			}
			int diffSave = PlayerPrefs.GetInt("diff"+level,0);
			if(diff >= diffSave)
			{
				PlayerPrefs.SetInt("diff"+level,diff);
				PluginScript.Instance.saveIntForCloud("diff"+level,diff);
			}

			//Level Max
			nextBtn.GetComponent<Renderer>().enabled = true;
			next.enabled = true;
			// lastLevel grows by one on each win that is not the last level. onRetry and onNext
			// rewrite the same key.
			if(ManagerScript.Instance.level+1 <= ManagerScript.Instance.levelMax)
			{
				int lastLevel = PlayerPrefs.GetInt("lastLevel",0);
				PlayerPrefs.SetInt("lastLevel",lastLevel+1);
				PluginScript.Instance.saveIntForCloud("lastLevel",lastLevel+1);
			}

			//Save Success
			if(ManagerScript.Instance.level >= ManagerScript.Instance.levelMax)
			{
				// A diff of 2 or more grants hard, 1 grants medium and 0 grants easy. A negative
				// diff grants nothing.
				if(ManagerScript.Instance.diff >= 2)
				{
					ManagerScript.Instance.winSuccess(AchievementType.FinishHard);
				}
				else if(ManagerScript.Instance.diff >= 1)
				{
					ManagerScript.Instance.winSuccess(AchievementType.FinishMedium);
				}
				else if(ManagerScript.Instance.diff >= 0)
				{
					ManagerScript.Instance.winSuccess(AchievementType.FinishEasy);
				}
			}

			//Ask for a rate
			if((ManagerScript.Instance.level%2) == 0)
			{
				PluginScript.Instance.showAsk4Rate();
			}
		}
		else
		{
			nextBtn.GetComponent<Renderer>().enabled = false;
			next.enabled = false;
		}
		
		//Time
		int min = time/60;
		int sec = time%60;
		if(min < 10)
		{
			timeTxt.text = "0"+min;
		}
		else
		{
			timeTxt.text = ""+min;
		}
		timeTxt.text += ":";
		if(sec < 10)
		{
			timeTxt.text += "0"+sec;
		}
		else
		{
			timeTxt.text += ""+sec;
		}
		timeTxt.Commit();
		
		//Nb star
		nbStarTxt.text = ""+nbStar;
		nbStarTxt.Commit();

		//Save Star diff Level
		int nbLevelStar = PlayerPrefs.GetInt("nbStar"+(ManagerScript.Instance.level-1),0);
		if(nbStar > nbLevelStar)
		{
			PlayerPrefs.SetInt("nbStar"+(ManagerScript.Instance.level-1),nbStar);
			PluginScript.Instance.saveIntForCloud("nbStar"+(ManagerScript.Instance.level-1),nbStar);
		}

		//Save Star
		nbStar += PlayerPrefs.GetInt("nbStar",0);
		PlayerPrefs.SetInt("nbStar",nbStar);
		PluginScript.Instance.saveIntForCloud("nbStar",nbStar);
		
		//Score
		int nbNumber = score > 0 ? 0 : 1;
		if(score > 0)
		{
			for(int i = score ; i > 0 ; i/=10)
			{
				nbNumber++;
			}
		}
		scoreTxt.text = "";
		for(int i = nbNumber ; i < 6 ; i++)
		{
			scoreTxt.text += "0";
		}
		scoreTxt.text += ""+score;
		scoreTxt.Commit();

		// On the final level, next stays hidden whether the stage was won or lost.
		if(ManagerScript.Instance.level >= ManagerScript.Instance.levelMax)
		{
			nextBtn.GetComponent<Renderer>().enabled = false;
			next.enabled = false;
		}
		
		//Save
		PlayerPrefs.Save();
		
		//Plugin Setting
		PluginScript.Instance.changeDefaultPub(1);
		PluginScript.Instance.showPub();

		//Letf corner
		textTotalStars.text = ""+nbStar;
		textTotalStars.Commit();

		// The do-while gives 1 digit for a total of 0.
		int nbDigit = 0;
		do
		{
			nbStar /= 10;
			nbDigit++;
		}while(nbStar > 0);
		// Per-digit width picked by ConfigManager.Mul: 18 when it is 1, 28 when it is 2, 22
		// otherwise. It is then scaled by Mul and the text's x scale.
		float size = 22;
		if(ConfigManager.Instance.Mul == 1)
		{
			size = 18;
		}
		else if(ConfigManager.Instance.Mul == 2)
		{
			size = 28;
		}
		// length is the text width plus 16*Mul for the icon, and starting the text at -length/2
		// centres the pair. The icon goes at text width plus 8*Mul, since only 16*Mul is halved.
		// With Mul 1, scale 1 and 3 digits: length is 54+16=70, the text sits at -35 and the icon
		// at -35+54+8=27.
		float length = nbDigit * size * ConfigManager.Instance.Mul * textTotalStars.transform.localScale.x + 16 * ConfigManager.Instance.Mul;
		float x = -length / 2;
		textTotalStars.transform.localPosition = new Vector3(x,textTotalStars.transform.localPosition.y,textTotalStars.transform.localPosition.z);
		x += nbDigit * size * ConfigManager.Instance.Mul * textTotalStars.transform.localScale.x + 16 * ConfigManager.Instance.Mul /2;
		iconTotalStars.transform.localPosition = new Vector3(x,iconTotalStars.transform.localPosition.y,iconTotalStars.transform.localPosition.z);

		align = true;
	}
	
	/// <summary>
	/// The first pass adds up the BoxCollider widths of the buttons whose renderers are on, plus a
	/// 20*Mul gap between them. The second pass starts at (Screen.width-width)/2 and steps each
	/// button's centre along by half its width, then half its width plus the gap. first is cleared
	/// after the first element even when that element is hidden.
	/// </summary>
	void FixedUpdate(){
		if(align)
		{
			float sep = 20;
			float width = 0;
			float cur = 0;
			bool first = true;
			foreach(GameObject g in listBtn)
			{
				if(g.GetComponent<Renderer>().enabled)
				{
					if(!first)
					{
						width += sep * ConfigManager.Instance.Mul;
					}
					BoxCollider box = g.GetComponent<BoxCollider>();
					width += box.bounds.size.x;
				}
				first = false;
			}
			cur = (Screen.width - width) / 2.0f;
			foreach(GameObject g in listBtn)
			{
				if(g.GetComponent<Renderer>().enabled)
				{
					BoxCollider box = g.GetComponent<BoxCollider>();
					cur += box.bounds.size.x / 2.0f;
					g.transform.position = new Vector3(cur, g.transform.position.y, g.transform.position.z);
					cur += box.bounds.size.x / 2.0f + sep * ConfigManager.Instance.Mul;
				}
			}
			align = false;
		}
	}
	
	private void onRetry(tk2dButton btn)
	{
		PluginScript.Instance.hidePub();
		SoundManager.Instance.playSound(SoundType.Btn);
		// Retry stores level-1 as lastLevel before restarting.
		PlayerPrefs.SetInt("lastLevel",ManagerScript.Instance.level-1);
		PluginScript.Instance.saveIntForCloud("lastLevel",ManagerScript.Instance.level-1);
		GameManagerScript.Instance.restart();
	}
	
	private void onUpgrade(tk2dButton btn)
	{
		PluginScript.Instance.track("game/upgrade");
		PluginScript.Instance.hidePub();
		SoundManager.Instance.stopMusic();
		SoundManager.Instance.playSound(SoundType.Btn);
		// The menu to open is stored before the menu scene loads.
		ManagerScript.Instance.menu = MenuType.UpgradeMenu;
		TransManager.Instance.LoadScene("MenuScene",true);
	}
	
	private void onHome(tk2dButton btn)
	{
		PluginScript.Instance.track("game/home");
		PluginScript.Instance.hidePub();
		SoundManager.Instance.stopMusic();
		SoundManager.Instance.playSound(SoundType.Btn);
		ManagerScript.Instance.menu = MenuType.MainMenu;
		TransManager.Instance.LoadScene("MenuScene",true);
	}
	
	private void onNext(tk2dButton btn)
	{
		PluginScript.Instance.hidePub();
		SoundManager.Instance.playSound(SoundType.Btn);
		int lastLevel = PlayerPrefs.GetInt("lastLevel",0);
		// lastLevel grows by one only when the current level is beyond it, then the next level
		// loads.
		if(ManagerScript.Instance.level > lastLevel)
		{
			PlayerPrefs.SetInt("lastLevel",lastLevel+1);
			PluginScript.Instance.saveIntForCloud("lastLevel",lastLevel+1);
		}
		GameManagerScript.Instance.nextLevel(true);	
	}
}
