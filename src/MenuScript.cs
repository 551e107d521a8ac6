using UnityEngine;

public class MenuScript : MonoBehaviour
{
	public GameObject optionsMenu; // Options menu node
	public GameObject mainMenu; // Main menu node
	public GameObject selectLevel; // Select level menu node
	public GameObject upgradeMenu; // Upgrade menu node
	public GameObject magmaStore; // store node
	public PopupScript popup; // Popup node
	
	public GameObject menuCurrent; // The current menu
	
	public AudioClip sndBtn; // Sound when player click on a button
		
	private LinearAction action; // Action for the move in/out
	private bool isMoving; // Is a menu in move progress

	public GameObject title;

	// Called when the object is created
	public void Awake()
	{
		switch(ManagerScript.Instance.menu)
		{
		case MenuType.MainMenu:
			menuCurrent = mainMenu; // Main menu by default
			menuCurrent.SendMessageUpwards("tpIn");
			break;
		case MenuType.UpgradeMenu:
			// Upgrade menu by default
			mainMenu.SendMessageUpwards("tpOut");
			menuCurrent = upgradeMenu;
			menuCurrent.SendMessageUpwards("tpIn");
			title.transform.localPosition = new Vector2(0, 480);
			break;
		default:
			menuCurrent = mainMenu;
			menuCurrent.SendMessageUpwards("tpIn");
			break;
		}
		
		// Init action var
		isMoving = false;
		action = new LinearAction();
		action.endPos = new Vector2(640, 0);

		ConfigManager.Instance.fixScale(transform);
	}

	void Start()
	{
		PluginScript.Instance.CloudFinish += onCloudFinish;

		// Set the anchor camera of Background GameObject because it is be the BGMainGame GameObject
		tk2dCameraAnchor cam = gameObject.GetComponent<tk2dCameraAnchor>();
		cam.AnchorCamera = Camera.main;
	}

	public void onCloudFinish()
	{
		bool pub = PlayerPrefs.GetInt("noPub", 0) == 1;
		if(pub && PluginScript.Instance.pub)
		{
			PluginScript.Instance.hidePub();
		}
		PluginScript.Instance.pub = !pub;

		// Refresh data menu
		BroadcastMessage("refreshData");
	}	
	
	private void OnDestroy()
	{
		PluginScript.Instance.CloudFinish -= onCloudFinish;
	}

	public void playSndBtn()
	{
		SoundManager.Instance.playSound(SoundType.Btn);
	}
	
	// Go to main menu
	public void goMainMenu()
	{
		menuCurrent.SendMessageUpwards("goOut");
		menuCurrent = mainMenu;
		menuCurrent.SendMessageUpwards("goIn");
	}

	public void goMainMenuWithTitle()
	{
		menuCurrent.SendMessageUpwards("goOut");
		menuCurrent = mainMenu;
		menuCurrent.SendMessageUpwards("goInDown");
		goInTitle();
	}

	// Go to option menu
	public void goOptionsMenu()
	{
		menuCurrent.SendMessageUpwards("goOut");
		menuCurrent = optionsMenu;
		menuCurrent.SendMessageUpwards("goIn");
	}
	
	// Go to select level menu
	public void goSelectLevel()
	{
		menuCurrent.SendMessageUpwards("goOutUp");
		menuCurrent = selectLevel;
		menuCurrent.SendMessageUpwards("goIn");
	}

	// Go to upgrade level menu
	public void goUpgradeMenu(int state)
	{	
		// 0 - map to upgrade
		// 1 - upgrade to map
		if(state == 0)
		{
			menuCurrent.SendMessageUpwards("goOutUp");
			menuCurrent = upgradeMenu;
			menuCurrent.SendMessageUpwards("goIn");
			goOutTitle();
		} else if(state == 1)
		{
			menuCurrent.SendMessageUpwards("goOut");
			menuCurrent = upgradeMenu;
			menuCurrent.SendMessageUpwards("goInDown");
		}
	}
	
	// Go to store
	public void goMagmaStore()
	{
		menuCurrent.SendMessageUpwards("goOutUp");
		menuCurrent = magmaStore;
		menuCurrent.SendMessageUpwards("goIn");
	}

	public void goOutTitle()
	{
		isMoving = true;
		action.endPos = new Vector2(0, 480);
		action.init( new Vector2(0, 0));
	}

	public void goInTitle()
	{
		isMoving = true;
		action.endPos = new Vector2(0, 0);
		action.init( new Vector2(0, 480));
	}
	
	// Show popup to warn the player
	public void showPopup(string title, string text, bool yesNo = false, string txtYes = "", string txtNo = "", bool noHide = false)
	{
		popup.showPopup( title, text, yesNo, txtYes, txtNo, noHide);
	}
	
	public void showAnimTuto(int idAnimTuto = -1, int levelAnimTuto = -1, int priceItem = 0)
	{
		popup.showAnimTuto(idAnimTuto, levelAnimTuto, priceItem);
	}

	// Is a popup be show ?
	public bool popupIsVisible()
	{
		return popup.isVisible();
	}
	
	// Response of the popup
	public void sendResponsePopup(bool response)
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			menuCurrent.SendMessageUpwards("onPopup", false, SendMessageOptions.DontRequireReceiver);
		else
			menuCurrent.SendMessageUpwards("onPopup", response, SendMessageOptions.DontRequireReceiver);
	}
	
	// Called each fixed time (50 fois per seconds)
	public void FixedUpdate()
	{
		if(isMoving) // If the menu is in a move action
		{
			// Calculate the new position from the old
			Vector2 newpos = action.moveMenu( 500*ConfigManager.Instance.MulScale.y*Time.fixedDeltaTime);
			// Set the new position of the transform
			title.transform.localPosition = newpos;
			
			// Stop the action move if it's finish
			if(action.isFinished())
				isMoving = false;
		}
	}
}
