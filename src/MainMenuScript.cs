using UnityEngine;
using System.Collections.Generic;

public class MainMenuScript : MonoBehaviour
{
	public GameObject menu; // The menu node
	private MenuScript menuScript; // The script relative to the menu node

	public LinearAction action; // The action move in/out
	private bool isMoving; // Is the menu moving
	private bool isIn; // Is the menu In or Out

	private bool noFirstLaunch;

	public GameObject btnOptions; // Options button
	public GameObject btnFacebook; // Facebook button
	public GameObject btnShare; // Share button
	public GameObject btnEvolution; // Evolution button
	public GameObject btnSurvival; // Survival button
	public GameObject btnMoreGames; // MoreGames button
	public GameObject btnNews; // News button
	public GameObject btnOpenFeint; // OpenFeint button
	public GameObject btnGameCenter; // GameCenter button
	public GameObject btnAppOfDay; // AppOfDay button

	public GameObject lockSurvie; // Survie lock
	public tk2dTextMesh textSurvival; // txztBoss textMesh

	private bool isQuitting;
	public bool mmusiaIsOpen = false;

	private int align = -1;

	// Called when the store list opens
	private void MMUSIAListOpen()
	{
		PluginScript.Instance.hidePub();
		mmusiaIsOpen = true;
	}

	// Called when the store list closes
	private void MMUSIAListClose()
	{
		mmusiaIsOpen = false;
	}

	// Called when the object is created
	public void Awake()
	{
		isQuitting = false;

		menuScript = menu.GetComponent<MenuScript>(); // Get the script

		// Init the variables of the move in/out
		isMoving = false;
		action = new LinearAction();
		action.endPos = new Vector2( 640, 0);

		// Set the callback of the buttons
		tk2dButton btnOpt = btnOptions.GetComponent<tk2dButton>();
		btnOpt.ButtonPressedEvent += onOptions;

		tk2dButton btnFb = btnFacebook.GetComponent<tk2dButton>();
		btnFb.ButtonPressedEvent += onFacebook;

		tk2dButton btnSh = btnShare.GetComponent<tk2dButton>();
		btnSh.ButtonPressedEvent += onShare;

		tk2dButton btnEvo = btnEvolution.GetComponent<tk2dButton>();
		btnEvo.ButtonPressedEvent += onEvolution;

		tk2dButton btnSur = btnSurvival.GetComponent<tk2dButton>();
		btnSur.ButtonPressedEvent += onSurvival;

		tk2dButton btnMoreG = btnMoreGames.GetComponent<tk2dButton>();
		btnMoreG.ButtonPressedEvent += onMoreGames;

		tk2dButton btnNews2 = btnNews.GetComponent<tk2dButton>();
		btnNews2.ButtonPressedEvent += onNews;

		btnGameCenter.SetActive(false);

		btnOpenFeint.SetActive(false);

		noFirstLaunch = PlayerPrefs.GetInt("noFirstLaunch", 0) == 1;
	}

	// Refresh data frome server
	public void refreshData()
	{
		noFirstLaunch = PlayerPrefs.GetInt("noFirstLaunch", 0) == 1;

		if(!noFirstLaunch)
		{
			lockSurvie.GetComponent<Renderer>().enabled = true;
		} else
		{
			lockSurvie.GetComponent<Renderer>().enabled = false;
		}
	}

	// Called after Awake
	public void Start()
	{
		if(!noFirstLaunch)
		{
			lockSurvie.GetComponent<Renderer>().enabled = true;
		} else
		{
			lockSurvie.GetComponent<Renderer>().enabled = false;
		}

		align = 1;

		PluginScript.Instance.showPromo();
	}

	// Called from callback of btnOption
	public void onOptions(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/options");
		menuScript.playSndBtn();
		menuScript.goOptionsMenu();
	}

	// Called from callback of btnFacebook
	public void onFacebook(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/facebook");
		menuScript.playSndBtn();
		PluginScript.Instance.showFacebook("YOUR_FACEBOOK_PAGE_ID");
	}
	
	// Called from callback of btnShare
	public void onShare(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/share");
		menuScript.playSndBtn();
		PluginScript.Instance.share(TextManager.GetText("Share the game"), "Fun Game", "Shooter", "http://m.studio.example/Shooter/");
	}

	// Called from callback of btnEvolution
	public void onEvolution(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/evolution");
		menuScript.playSndBtn();

		if(!noFirstLaunch)
		{
			ManagerScript.Instance.mode = GameType.Evolution;
			ManagerScript.Instance.level = 1;
			ManagerScript.Instance.diff = 0;
			TransManager.Instance.LoadScene("LoadingScene", true);
		} else
		{
			menuScript.goUpgradeMenu(0);
		}
	}

	// Called from callback of btnSurvival
	public void onSurvival(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		menuScript.playSndBtn();


		if(!noFirstLaunch)
		{
			menuScript.showPopup(TextManager.GetText("Tutorial"), TextManager.GetText("TutoSurvival"), false, string.Empty, string.Empty, false);
			disableBtn();
		} else
		{
			PluginScript.Instance.track("/menu/survival");
			ManagerScript.Instance.mode = GameType.Survival;
			ManagerScript.Instance.level = 1;
			ManagerScript.Instance.diff = 0;
			TransManager.Instance.LoadScene("LoadingScene", true);
		}
	}

	// Call when popup close
	// response : user response
	void onPopup(bool response)
	{
		if(mmusiaIsOpen) return;

		enableBtn();
		if(isQuitting)
		{
			if(response)
			{
				Application.Quit();
			} else
			{
				StartGame.Instance.ShowAppOfDayGameObject();
			}
			isQuitting = false;
		}
	}

	// Called from callback of btnMoreGames
	public void onMoreGames(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/moregames");
		menuScript.playSndBtn();
		PluginScript.Instance.showMoreGames();
	}

	// Called from callback of btnNews
	public void onNews(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/news");
		menuScript.playSndBtn();
		PluginScript.Instance.showNews();
	}

	// Called from callback of btnOpenFeint
	public void onOpenFeint(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		menuScript.playSndBtn();
	}

	// Called from callback of btnGameCenter
	public void onGameCenter(tk2dButton btn)
	{
		if(mmusiaIsOpen) return;
		PluginScript.Instance.track("/menu/gamecenter");
		menuScript.playSndBtn();
		PluginScript.Instance.showLeaderboardAchievements();
	}

	// Call to move in the menu and enableBtn
	public void goIn()
	{
		isIn = true;
		isMoving = true;
		action.endPos = new Vector2( 0, 0);
		action.init( new Vector2(-640, 0));
	}
	
	// Call to move out the menu and disableBtn
	public void goOut()
	{
		disableBtn();

		isIn = false;
		isMoving = true;
		action.endPos = new Vector2(-640, 0);
		action.init( new Vector2(0, 0));
	}

	// Call to move up out the menu and disableBtn
	public void goOutUp()
	{
		disableBtn();
		isIn = false;
		isMoving = true;
		action.endPos = new Vector2( 0, 960);
		action.init( new Vector2(0, 0));
	}

	// Call to move down in the menu and enableBtn
	public void goInDown()
	{
		isIn = true;
		isMoving = true;
		action.endPos = new Vector2( 0, 0);
		action.init( new Vector2(0, 960));
	}

	public void tpOut()
	{
		isIn = false;
		transform.localPosition = new Vector2(0, 960);
	}

	public void tpIn()
	{
		isIn = true;
		transform.localPosition = new Vector2(0, 0);
	}

	// Call tu disable all button
	public void disableBtn()
	{		
		tk2dButton[] buttonList = gameObject.GetComponentsInChildren<tk2dButton>();
		foreach(tk2dButton btn in buttonList)
			btn.enabled = false;
	}

	// Call tu enable all button
	public void enableBtn()
	{		
		tk2dButton[] buttonList = gameObject.GetComponentsInChildren<tk2dButton>();
		foreach(tk2dButton btn in buttonList)
			btn.enabled = true;
	}

	// Called each frame
	public void Update()
	{
		if(isMoving) // If the menu is in a move action
		{
			// Calculate the new position from the old
			Vector2 newpos = action.moveMenu( 500*ConfigManager.Instance.MulScale.y*Time.deltaTime);
			// Set the new position of the transform
			transform.localPosition = newpos;

			// Stop the action move if it's finish
			if(action.isFinished())
			{
				isMoving = false;
				if(isIn)
				{
					enableBtn();
				}
			}
		} else if( !menuScript.popupIsVisible() && isIn && Input.GetKeyDown(KeyCode.Escape)) // Go out the app
		{
			if(mmusiaIsOpen) return;
			Debug.LogWarning("Escape MainMenuScript");
			isQuitting = true;
			StartGame.Instance.HideAppOfDayGameObject();
			menuScript.showPopup( TextManager.GetText("QuitGame"), string.Empty, true, TextManager.GetText("Yes"), TextManager.GetText("No"), true);
			disableBtn();
		}
		else if(menuScript.popupIsVisible() && Input.GetKeyDown(KeyCode.Escape))
		{
			if(mmusiaIsOpen) return;
			menuScript.popup.menu.sendResponsePopup(false);
			menuScript.popup.hidePopup();
		}

		// Dynamic align
		if(align>=0)
		{
			if(align == 0)
			{
				float space = 10;
				float wTotal = 0;
				float wCur = 0;
				bool firstBtn = true;

				List<GameObject> arrayBtn = new List<GameObject>();
				if(btnGameCenter.activeSelf)
					arrayBtn.Add(btnGameCenter);
				if(btnOpenFeint.activeSelf)
					arrayBtn.Add(btnOpenFeint);

				arrayBtn.Add(btnAppOfDay);
				arrayBtn.Add(btnOptions);
				arrayBtn.Add(btnShare);
				arrayBtn.Add(btnFacebook);

				foreach(GameObject go in arrayBtn)
				{
					if(go.activeSelf)
					{
						if(!firstBtn)
							wTotal += space*ConfigManager.Instance.Mul;
						BoxCollider bc = go.GetComponent<BoxCollider>();
						wTotal += bc.size.x*go.transform.localScale.x;
						firstBtn = false;
					}
				}
				
				firstBtn = true;
				
				wCur = -wTotal/2;

				foreach(GameObject go in arrayBtn)
				{
					if(go.activeSelf)
					{
						BoxCollider bc = go.GetComponent<BoxCollider>();
						wCur += bc.size.x*go.transform.localScale.x/2;
						go.transform.localPosition = new Vector3(wCur, go.transform.localPosition.y, go.transform.localPosition.z);
						wCur += bc.size.x*go.transform.localScale.x/2 + space*ConfigManager.Instance.Mul;
						firstBtn = false;
					}
				}
			}
			
			align--;
		}
	}
}
