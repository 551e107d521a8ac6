using UnityEngine;

public class OptionsScript : MonoBehaviour
{
	public GameObject menu; // The menu node
	private MenuScript menuScript; // The script relative to the menu node

	public LinearAction action; // The action move in/out
	private bool isMoving; // Is the menu moving
	private bool isIn; // Is the menu In or Out

	// Button node to active sound, vibration or target enemy
	public GameObject btnSound;
	public GameObject btnVibration;
	public GameObject btnMove;
	public GameObject btnBack;

	// Check the state of the buttons
	public GameObject checkSound;
	public GameObject checkVibration;
	public GameObject checkMove;

	// Called after Awake
	void Start()
	{
		// Get the script
		menuScript = menu.GetComponent<MenuScript>();
		
		// Set the callback of the buttons
		tk2dButton btnSnd = btnSound.GetComponent<tk2dButton>();
		btnSnd.ButtonPressedEvent += onSound;

		tk2dButton btnVib = btnVibration.GetComponent<tk2dButton>();
		btnVib.ButtonPressedEvent += onVibration;

		tk2dButton btnMov = btnMove.GetComponent<tk2dButton>();
		btnMov.ButtonPressedEvent += onMove;

		tk2dButton btnB = btnBack.GetComponent<tk2dButton>();
		btnB.ButtonPressedEvent += onBack;

		// Set the state of the check buttons
		checkSound.GetComponent<Renderer>().enabled = ConfigManager.Instance.Sound;
		checkVibration.GetComponent<Renderer>().enabled = ConfigManager.Instance.Vibration;
		checkMove.GetComponent<Renderer>().enabled = PlayerPrefs.GetInt("move", 0) == 1;
	}

	// Call this CallBack when a popup have finis
	void onPopup(bool response)
	{
		enableBtn();
	}

	// Call when player clic on "Sound" button
	void onSound(tk2dButton btn)
	{
		ConfigManager.Instance.Sound = !ConfigManager.Instance.Sound;
		checkSound.GetComponent<Renderer>().enabled = ConfigManager.Instance.Sound;
		menuScript.playSndBtn();
	}
	
	// Call when player clic on "Vibration" button
	void onVibration(tk2dButton btn)
	{
		menuScript.playSndBtn();
		ConfigManager.Instance.Vibration = !ConfigManager.Instance.Vibration;
		checkVibration.GetComponent<Renderer>().enabled = ConfigManager.Instance.Vibration;
	}

	// Call when player clic on "Move Target" button
	void onMove(tk2dButton btn)
	{
		menuScript.playSndBtn();
		checkMove.GetComponent<Renderer>().enabled = !checkMove.GetComponent<Renderer>().enabled;
		PlayerPrefs.SetInt("move", checkMove.GetComponent<Renderer>().enabled?1:0);
		PluginScript.Instance.saveBoolForCloud("move", checkMove.GetComponent<Renderer>().enabled);
		PlayerPrefs.Save();

		if(checkMove.GetComponent<Renderer>().enabled)
		{
			menuScript.showPopup(TextManager.GetText("Tutorial"), TextManager.GetText("TutoMoveTarget"), false, string.Empty, string.Empty, false);
		} else
		{
			menuScript.showPopup(TextManager.GetText("Tutorial"), TextManager.GetText("TutoNoMoveTarget"), false, string.Empty, string.Empty, false);
		}
		disableBtn();
	}

	// Call when player clic on "Back" button
	void onBack(tk2dButton btn)
	{
		PluginScript.Instance.track("/menu/mainmenu");
		menuScript.playSndBtn();
		menuScript.goMainMenu();
	}

	// Called when the object is created
	public void Awake()
	{
		// Init the variables of the move in/out
		isMoving = false;
		action = new LinearAction();
		action.endPos = new Vector2( Screen.width, 0);
	}
	
	// Call to move in the menu and enableBtn
	public void goIn()
	{
		isIn = true;
		isMoving = true;
		action.endPos = new Vector2( 0, 0);
		action.init( new Vector2(Screen.width, 0));
	}
	
	// Call to move out the menu and disableBtn
	public void goOut()
	{
		PluginScript.Instance.hidePub();
		disableBtn();
		
		isIn = false;
		isMoving = true;
		action.endPos = new Vector2(Screen.width*2, 0);
		action.init( new Vector2(0, 0));
	}

	// Called each frame
	public void Update()
	{
		if(isMoving) // If the menu is in a move action
		{
			// Calculate the new position from the old
			Vector2 newpos = action.moveMenu( 500*Time.deltaTime*ConfigManager.Instance.MulScale.x);
			// Set the new position of the transform
			transform.localPosition = newpos;

			// Stop the action move if it's finish
			if(action.isFinished())
			{
				isMoving = false;
				if(isIn)
				{
					enableBtn();
					PluginScript.Instance.changeDefaultPub(1);
					PluginScript.Instance.showPub();
				}
			}
		} else if( !menuScript.popupIsVisible() && isIn && Input.GetKeyDown(KeyCode.Escape)) // Go out the app
		{
			onBack(null);
		}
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
}
