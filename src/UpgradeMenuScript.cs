/*
 * Drives the upgrade screen: ten upgrade rows whose levels and star balance live in PlayerPrefs
 * and are also sent to cloud saves through PluginScript. Pressing a row opens a buy popup through
 * MenuScript, and onPopup takes the yes/no answer, spends stars, raises the level and redraws
 * every row. goIn, goInDown, goOut and goOutUp start a vertical slide that Update advances each
 * frame, while tpIn and tpOut jump at once. Buttons stay disabled during slides and popups, and
 * enableBtn re-applies affordability whenever they come back. Update also runs a timed help
 * animation that fades the row titles in and out.
 */
using UnityEngine;

public class UpgradeMenuScript : MonoBehaviour
{
	public tk2dButton backBtn;
	public tk2dButton nextBtn;
	public tk2dButton magmaBtn;
	public tk2dButton helpBtn;
	/// <summary>
	/// Indexed by upgrade id 0 to 9, matching UpgradeType values; the same index selects that row
	/// in listLevel, listPrice, listIcon, listUpTitle and levelUp.
	/// </summary>
	public tk2dButton[] listUp = new tk2dButton[10];
	public tk2dTextMesh[] listLevel = new tk2dTextMesh[10];
	public tk2dTextMesh[] listPrice = new tk2dTextMesh[10];
	/// <summary>
	/// Holds a price list per upgrade; an upgrade's level indexes its list, and a level equal to
	/// the list's Count means the upgrade is maxed.
	/// </summary>
	public PriceUpgradeInfoScript puis;
	public tk2dSprite[] listIcon = new tk2dSprite[10];
	/// <summary>
	/// Help animation phase: -1 idle, 0 fading titles in, 1 holding them, 2 fading them out.
	/// </summary>
	int stateHelp = -1;
	/// <summary>
	/// Length in seconds of each fade phase; timeShowHelp is the length of the hold phase.
	/// </summary>
	float timeFadeHelp = 0.5f;
	float timeShowHelp = 5f;
	float timeHelp;
	public tk2dTextMesh nbStarTxt;
	/// <summary>
	/// Cached star balance, reloaded from PlayerPrefs on entry and written back after each
	/// purchase.
	/// </summary>
	int nbStar;
	public tk2dTextMesh[] listUpTitle = new tk2dTextMesh[10];
	
	public MenuScript menuScript;
	
	LinearAction action;
	bool isMoving;
	bool isIn;
	bool tuto;
	bool noMoney;
	/// <summary>
	/// Upgrade id picked in onUpgrade and read by onPopup when the purchase is confirmed.
	/// </summary>
	int currentUp;
	/// <summary>
	/// Set by tpIn so that Start, if it runs afterwards, does the tutorial-or-enable step that
	/// Update would otherwise do when a slide ends.
	/// </summary>
	bool isTP;

	/// <summary>
	/// Current level of each upgrade, loaded from the keys up0 to up9.
	/// </summary>
	int[] levelUp = new int[10];
	
	// Use this for initialization
	void Start ()
	{
		stateHelp = -1;
		nbStar = PlayerPrefs.GetInt("nbStar", 0);
		nbStarTxt.text = "X " + nbStar;
		nbStarTxt.Commit();
		for(int i = 0 ; i < 10 ; i++)
		{
			// All rows share one handler; onUpgrade tells them apart by the button's name.
			listUp[i].ButtonPressedEvent += onUpgrade;
			
			levelUp[i] = PlayerPrefs.GetInt("up" + i, 0);
			
			// A level below the price count means another purchase is possible, and the price
			// shown is the cost of the next level.
			if(levelUp[i] < puis.listPriceValueAndroid[i].price.Count)
			{
				listLevel[i].text = TextManager.GetText("Lvl") + " " + levelUp[i];
				listLevel[i].Commit();
				listPrice[i].text = "" + puis.listPriceValueAndroid[i].price[levelUp[i]];
				listPrice[i].Commit();
				// Here the icon is only greyed; enableBtn later also disables the button when the
				// balance falls short.
				if(nbStar < puis.listPriceValueAndroid[i].price[levelUp[i]])
				{
					listIcon[i].color = Color.gray;
				}
				else
				{
					listIcon[i].color = Color.white;
				}
			}
			else
			{
				// Maxed row: show the max label, clear the price and turn the button off.
				listLevel[i].text = TextManager.GetText("Max");
				listLevel[i].Commit();
				listPrice[i].text = "";
				listPrice[i].Commit();
				listUp[i].enabled = false;
			}
		}
		
		backBtn.ButtonPressedEvent += onBack;
		nextBtn.ButtonPressedEvent += onNext;
		helpBtn.ButtonPressedEvent += onHelp;
		
		// TutoUp stays 0 until onPopup handles the tutorial popup.
		tuto = PlayerPrefs.GetInt("TutoUp", 0) == 0;
		
		isMoving = false;
		action = new LinearAction();
		// After tpIn there is no slide to finish, so the end-of-slide step happens here: show the
		// tutorial with buttons off, or enable the buttons.
		if(isTP)
		{
			if(tuto)
			{
				menuScript.showPopup(TextManager.GetText("Tutorial"), TextManager.GetText("TutoUp"), false, "", "", false);
				disableBtn();
			}
			else
			{
				enableBtn();
			}
			isTP = false;
		}
		else
		{
			isIn = false;
		}
		// magmaBtn is hidden and disabled, and enableBtn keeps it disabled.
		magmaBtn.enabled = false;
		magmaBtn.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// Reloads the balance, the levels and the tutorial flag and redraws every row, disabling
	/// buttons the balance cannot pay for.
	/// </summary>
	void refreshData ()
	{
		nbStar = PlayerPrefs.GetInt("nbStar", 0);
		nbStarTxt.text = "X " + nbStar;
		nbStarTxt.Commit();
		for(int i = 0 ; i < 10 ; i++)
		{
			levelUp[i] = PlayerPrefs.GetInt("up" + i, 0);
			
			if(levelUp[i] < puis.listPriceValue[i].price.Count)
			{
				listLevel[i].text = TextManager.GetText("Lvl") + " " + levelUp[i];
				listLevel[i].Commit();
				listPrice[i].text = "" + puis.listPriceValue[i].price[levelUp[i]];
				listPrice[i].Commit();
				if(nbStar < puis.listPriceValue[i].price[levelUp[i]])
				{
					listIcon[i].color = Color.gray;
					listUp[i].enabled = false;
				}
				else
				{
					listIcon[i].color = Color.white;
				}
			}
			else
			{
				listLevel[i].text = TextManager.GetText("Max");
				listLevel[i].Commit();
				listPrice[i].text = "";
				listPrice[i].Commit();
				listUp[i].enabled = false;
			}
		}
		
		tuto = PlayerPrefs.GetInt("TutoUp", 0) == 0;
	}
	
	void onBack (tk2dButton btn)
	{
		menuScript.playSndBtn();
		menuScript.goMainMenuWithTitle();

		StartGame.Instance.ShowAppOfDayGameObject();
	}
	
	void onNext (tk2dButton btn)
	{
		PluginScript.Instance.track("/menu/selectlevel");
		menuScript.playSndBtn();
		menuScript.goSelectLevel();
	}

	void onMagmaStore(tk2dButton btn)
	{
		PluginScript.Instance.track("/menu/magmastore");
		menuScript.playSndBtn();
		menuScript.goMagmaStore();
	}
	
	void onHelp (tk2dButton btn)
	{
		PluginScript.Instance.track("/menu/upgrade/help");
		menuScript.playSndBtn();
		// A press while idle or fading out restarts the fade-in; a press while titles are held
		// resets the timer so they stay another timeShowHelp seconds; a press during fade-in
		// changes nothing.
		if(stateHelp == -1 || stateHelp == 2)
		{
			stateHelp = 0;
		}
		
		if(stateHelp != 0)
			timeHelp = 0;
	}
	
	public void onUpgrade (tk2dButton btn)
	{
		menuScript.playSndBtn();
		
		// The button name must end in 'n' followed by a 1-based number: a name ending in "n3"
		// gives 3 - 1 = 2, which is UpgradeType.Shield.
		int idUp = int.Parse(btn.name.Substring(btn.name.LastIndexOf('n') + 1)) - 1;
		
		// The popup opens only when the next level's price fits the balance.
		if(puis.listPriceValueAndroid[idUp].price[levelUp[idUp]] <= nbStar)
		{
			currentUp = idUp;
			int price = puis.listPriceValueAndroid[idUp].price[levelUp[idUp]];
			// Each case shows that upgrade's title and description keys, then showAnimTuto with
			// its id, level and price.
			switch((UpgradeType)idUp)
			{
			case UpgradeType.Attack : 
				menuScript.showPopup(TextManager.GetText("UpAttack"), TextManager.GetText("DescAttack"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Defense : 
				menuScript.showPopup(TextManager.GetText("UpDefense"), TextManager.GetText("DescDefense"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Shield : 
				menuScript.showPopup(TextManager.GetText("UpShield"), TextManager.GetText("DescShield"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Life : 
				menuScript.showPopup(TextManager.GetText("UpLife"), TextManager.GetText("DescLife"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.NbBomb : 
				menuScript.showPopup(TextManager.GetText("UpNbBomb"), TextManager.GetText("DescNbBomb"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.NbLife : 
				menuScript.showPopup(TextManager.GetText("UpNbLife"), TextManager.GetText("DescNbLife"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Power_Arc : 
				menuScript.showPopup(TextManager.GetText("UpArc"), TextManager.GetText("DescArc"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Power_BigLaser : 
				menuScript.showPopup(TextManager.GetText("UpBigLaser"), TextManager.GetText("DescBigLaser"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Power_Fire : 
				menuScript.showPopup(TextManager.GetText("UpShoot"), TextManager.GetText("DescShoot"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			case UpgradeType.Power_Missile : 
				menuScript.showPopup(TextManager.GetText("UpMissile"), TextManager.GetText("DescMissile"), true, TextManager.GetText("BuyYes"), TextManager.GetText("BuyNo"), false);
				menuScript.showAnimTuto(idUp, levelUp[idUp], price);
				break;
			}
		}
		
		// All child buttons are disabled after every press; onPopup's call to enableBtn turns them
		// back on.
		disableBtn();
	}
	
	void onPopup (bool response)
	{
		// enableBtn runs first, so rows come back even on a "no"; the purchase branch below then
		// disables any row the new balance cannot pay for.
		enableBtn();
		
		// While the tutorial is pending, any answer only marks it seen, in PlayerPrefs and the
		// cloud save; nothing is bought.
		if(tuto)
		{
			PlayerPrefs.SetInt("TutoUp", 1);
			PluginScript.Instance.saveBoolForCloud("TutoUp", true);
			PlayerPrefs.Save ();
			tuto = false;
		}
		else
		{
			if(response)
			{
				if(noMoney)
				{
					noMoney = false;
					PluginScript.Instance.track("/menu/magmastore");
					menuScript.goMagmaStore();
				}
				else
				{
					string upName = "";
					// upName is used only in the tracking path.
					switch((UpgradeType)currentUp)
					{
					case UpgradeType.Attack : 
						upName = "Attack";
						break;
					case UpgradeType.Defense : 
						upName = "Defense";
						break;
					case UpgradeType.Life : 
						upName = "Life";
						break;
					case UpgradeType.Shield : 
						upName = "Shield";
						break;
					case UpgradeType.NbBomb : 
						upName = "NbBomb";
						break;
					case UpgradeType.NbLife : 
						upName = "NbLife";
						break;
					case UpgradeType.Power_Arc : 
						upName = "Power_Arc";
						break;
					case UpgradeType.Power_BigLaser : 
						upName = "Power_BigLaser";
						break;
					case UpgradeType.Power_Fire : 
						upName = "Power_Fire";
						break;
					case UpgradeType.Power_Missile : 
						upName = "Power_Missile";
						break;
					}
					PluginScript.Instance.track("/menu/upgrade/buy/" + upName);
					// The price is read before levelUp is raised, so it is the cost of the level
					// being bought; for example, 50 stars and a price of 30 leave 20.
					nbStar -= puis.listPriceValueAndroid[currentUp].price[levelUp[currentUp]];
					nbStarTxt.text = "X " + nbStar;
					nbStarTxt.Commit();
					
					levelUp[currentUp] ++;
					
					if(levelUp[currentUp] < puis.listPriceValueAndroid[currentUp].price.Count)
					{
						listLevel[currentUp].text = TextManager.GetText("Lvl") + " " + levelUp[currentUp];
						listLevel[currentUp].Commit();
						listPrice[currentUp].text = "" + puis.listPriceValueAndroid[currentUp].price[levelUp[currentUp]];
						listPrice[currentUp].Commit();
						if(nbStar < puis.listPriceValueAndroid[currentUp].price[levelUp[currentUp]])
						{
							listIcon[currentUp].color = Color.gray;
						}
						else
						{
							listIcon[currentUp].color = Color.white;
						}
					}
					else
					{
						listLevel[currentUp].text = TextManager.GetText("Max");
						listLevel[currentUp].Commit();
						listPrice[currentUp].text = "";
						listPrice[currentUp].Commit();
						listUp[currentUp].enabled = false;
					}
					
					// The lower balance can make other rows unaffordable, so every row is checked
					// again.
					for(int i = 0 ; i < 10 ; i++)
					{
						if(levelUp[i] < puis.listPriceValueAndroid[i].price.Count)
						{
							if(nbStar < puis.listPriceValueAndroid[i].price[levelUp[i]])
							{
								listIcon[i].color = Color.gray;
								listUp[i].enabled = false;
							}
							else
							{
								listIcon[i].color = Color.white;
							}
						}
						else
						{
							listUp[i].enabled = false;
						}
					}
					
					// Level and balance go to PlayerPrefs and the cloud save, then Save writes
					// PlayerPrefs to storage.
					PlayerPrefs.SetInt("up" + currentUp, levelUp[currentUp]);
					
					PlayerPrefs.SetInt("nbStar", nbStar);
						
					
					PluginScript.Instance.saveIntForCloud("up" + currentUp, levelUp[currentUp]);
					PluginScript.Instance.saveIntForCloud("nbStar", nbStar);
					
					PlayerPrefs.Save ();
				}
			}
		}
	}
	
	/// <summary>
	/// Slides the menu from (0,-960) to the origin; buttons stay off until Update sees the slide
	/// finish.
	/// </summary>
	public void goIn ()
	{
		disableBtn();

		nbStar = PlayerPrefs.GetInt("nbStar", 0);
		nbStarTxt.text = "X " + nbStar;
		nbStarTxt.Commit();

		isIn = true;
		isMoving = true;
		
		action.endPos = new Vector2(0, 0);
		
		action.init(new Vector2 (0, -960));
	}
	
	/// <summary>
	/// Same as goIn, but the slide starts from (0,960).
	/// </summary>
	public void goInDown ()
	{
		disableBtn();

		nbStar = PlayerPrefs.GetInt("nbStar", 0);
		nbStarTxt.text = "X " + nbStar;
		nbStarTxt.Commit();

		isIn = true;
		isMoving = true;
		
		action.endPos = new Vector2(0, 0);
		
		action.init(new Vector2 (0, 960));
	}
	
	/// <summary>
	/// Hides ads, disables buttons and slides the menu from the origin to (0,-960).
	/// </summary>
	public void goOut ()
	{
		PluginScript.Instance.hidePub();
		disableBtn();

		isIn = false;
		isMoving = true;
		
		action.endPos = new Vector2(0, -960);
		
		action.init(new Vector2 (0, 0));
	}

	/// <summary>
	/// Same as goOut, but the slide ends at (0,960).
	/// </summary>
	public void goOutUp ()
	{
		PluginScript.Instance.hidePub();
		disableBtn();

		isIn = false;
		isMoving = true;
		
		action.endPos = new Vector2(0, 960);
		
		action.init(new Vector2 (0, 0));
	}
	
	/// <summary>
	/// Moves off-screen at once, with no slide.
	/// </summary>
	public void tpOut ()
	{
		isIn = false;
		transform.localPosition = new Vector2(0, -960);
	}
	
	/// <summary>
	/// Moves on-screen at once and shows ads; isTP makes Start do the step that ends a slide.
	/// </summary>
	public void tpIn ()
	{
		isTP = true;
		isIn = true;
		transform.localPosition = new Vector2(0, 0);
		tuto = PlayerPrefs.GetInt("TutoUp", 0) == 0;
		PluginScript.Instance.changeDefaultPub(1);
		PluginScript.Instance.showPub();
	}
	
	public void Update()
	{
		if(isMoving)
		{
			// The slide moves 500 units per second, scaled by ConfigManager's vertical scale.
			Vector2 move = action.moveMenu(500 * Time.deltaTime * ConfigManager.Instance.MulScale.y);
			
			transform.localPosition = move;
			
			// When a slide in ends, ads are shown, then either the tutorial popup opens with
			// buttons off or the buttons are enabled.
			if(action.isFinished())
			{
				isMoving = false;
				if(isIn)
				{
					PluginScript.Instance.changeDefaultPub(1);
					PluginScript.Instance.showPub();
					if(tuto)
					{
						menuScript.showPopup(TextManager.GetText("Tutorial"), TextManager.GetText("TutoUp"), false, "", "", false);
						disableBtn();
					}
					else
					{
						enableBtn();
					}
				}
			}
		}
		else
		{
			// Escape acts as Back only when no slide or popup is active and the menu is in.
			if(Input.GetKeyDown(KeyCode.Escape) && !menuScript.popupIsVisible() && isIn)
			{
				onBack(null);
			}
		}
		
		// Each phase subtracts its length from timeHelp when it ends, so leftover time carries
		// into the next phase.
		if(stateHelp >= 0)
		{
			timeHelp += Time.deltaTime;
			switch(stateHelp)
			{
			case 0 :
				float t;
				if(timeHelp > timeFadeHelp)
				{
					timeHelp -= timeFadeHelp;
					stateHelp ++;
					
					t = 1f;
				}
				else
				{
					// t runs from 0 to 1 over timeFadeHelp while icons fade from alpha 1 to 0.5
					// and titles appear; timeHelp 0.25 gives t 0.5, icon alpha 0.75 and title
					// alpha 0.5.
					t = timeHelp / timeFadeHelp;
				}
				for(int i = 0 ; i < 10 ; i++)
				{
					listIcon[i].color = new Color(listIcon[i].color.r, listIcon[i].color.g, listIcon[i].color.b, 1f - t * 0.5f);
					listUpTitle[i].color = new Color(listUpTitle[i].color.r, listUpTitle[i].color.g, listUpTitle[i].color.b, t);
					listUpTitle[i].Commit();
				}
				break;
			
			case 1 :
				if(timeHelp > timeShowHelp)
				{
					timeHelp -= timeShowHelp;
					stateHelp ++;
				}
				break;
				
			case 2 :
				if(timeHelp > timeFadeHelp)
				{
					timeHelp -= timeFadeHelp;
					stateHelp = -1;
					t = 0f;
				}
				else
				{
					// Fade-out mirrors fade-in with t running from 1 to 0, ending with full icons
					// and hidden titles.
					t = 1f - timeHelp / timeFadeHelp;
				}
				for(int i = 0 ; i < 10 ; i++)
				{
					listIcon[i].color = new Color(listIcon[i].color.r, listIcon[i].color.g, listIcon[i].color.b, 1f - t * 0.5f);
					listUpTitle[i].color = new Color(listUpTitle[i].color.r, listUpTitle[i].color.g, listUpTitle[i].color.b, t);
					listUpTitle[i].Commit();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Turns off every tk2dButton that GetComponentsInChildren finds under this object, which
	/// blocks input during slides and popups.
	/// </summary>
	public void disableBtn()
	{
		tk2dButton[] btn = gameObject.GetComponentsInChildren<tk2dButton>();

		foreach(tk2dButton b in btn)
		{
			b.enabled = false;
		}
	}

	/// <summary>
	/// Turns all child buttons on, then turns magmaBtn and each maxed or unaffordable row back off
	/// and recolors the icons, so nbStar and levelUp must be current first.
	/// </summary>
	public void enableBtn()
	{
		tk2dButton[] btn = gameObject.GetComponentsInChildren<tk2dButton>();
		
		foreach(tk2dButton b in btn)
		{
			b.enabled = true;
		}
		magmaBtn.enabled = false;

		for(int i = 0 ; i < 10 ; i++)
		{
			if(levelUp[i] < puis.listPriceValueAndroid[i].price.Count)
			{
				if(nbStar < puis.listPriceValueAndroid[i].price[levelUp[i]])
				{
					listIcon[i].color = Color.gray;
					listUp[i].enabled = false;
				}
				else
				{
					listIcon[i].color = Color.white;
				}
			}
			else
			{
				listUp[i].enabled = false;
			}
		}
	}
}
