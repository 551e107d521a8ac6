/*
 * Runs the level-select screen. Ten level cards sit on a horizontal strip, listBGLevel, spaced 248
 * × Mul apart, so card i is centred when the strip's x is -i × 248 × Mul. Start and refreshData
 * read stars, unlocked levels (levelMax) and per-level difficulty limits from PlayerPrefs. Update
 * slides the whole panel in or out, turns mouse drags into inertial scrolling that snaps to the
 * nearest card, and treats a short tap on the current card as a launch. changeDiod selects a card,
 * moves the strip and updates the title, next button and difficulty buttons; launchLevel stores
 * the choice and loads LoadingScene.
 */
using UnityEngine;

public class SelectLevelScript : MonoBehaviour {
	
	public GameObject[] listDiod = new GameObject[10];
	public GameObject[] listNbStars = new GameObject[10];
	public GameObject[] listBG = new GameObject[10];
	
	public GameObject[] listCadenas = new GameObject[10];
	
	public GameObject[] listDiff = new GameObject[3];
	public GameObject[] listDiffCadenas = new GameObject[3];
	
	public GameObject listBGLevel;
	
	public GameObject nextBtn;
	public GameObject backBtn;
	public GameObject titleLevel;
	
	public MenuScript menuScript;
	
	private tk2dButton btnNextScript;
	
	/// <summary>
	/// The currently selected card button. Its tk2dButton is disabled so pressing it again does
	/// nothing, and its GameObject name is parsed as a 1-based number.
	/// </summary>
	private GameObject lastDiodBtn;
	
	private LinearAction action;
	
	private bool isMoving;
	
	/// <summary>
	/// The number of cards crossed by the current animated move, at least 1. It multiplies the
	/// animation step, so the step size grows with the distance.
	/// </summary>
	private int factorSpeed;
	private bool isMovingMenu;
	private bool isInMenu;
	
	private int levelMax;
	
	private int lastDiff;
	
	private int level;
	
	private bool tutoSelectLevel;
	
	/// <summary>
	/// For each level, the highest difficulty index (0 easy, 1 medium, 2 hard) that may be chosen;
	/// read from the diff0..diff9 PlayerPrefs keys, default 0.
	/// </summary>
	private int[] levelDiffUnlocked = new int[10];
	
	private int idBuffer = 0;
	/// <summary>
	/// Ring buffer of the last eight per-frame horizontal drag deltas; their sum is the fling
	/// speed.
	/// </summary>
	private int[] bufferLength = new int[8]{0, 0, 0, 0, 0, 0, 0, 0};
	
	private Vector2 lastTouch;
	
	private float speed = 0f;
	
	private bool lastPressed = false;
	/// <summary>
	/// The time a press started on the current card, or -1 when no tap is being timed.
	/// </summary>
	private float lastTimeTouch = -1f;
	// Use this for initialization
	void Start () {
		tk2dButton backButton = backBtn.GetComponent<tk2dButton>();
		backButton.ButtonPressedEvent += onBack;
		
		btnNextScript = nextBtn.GetComponent<tk2dButton>();
		btnNextScript.ButtonPressedEvent += onNext;
		
		for(int i = 0; i < 10; i++){
			tk2dButton diodButton = listDiod[i].GetComponent<tk2dButton>();
			diodButton.ButtonPressedEvent += onDiod;
		}
		
		
		lastDiodBtn = listDiod[0];
		tk2dButton t = listDiod[0].GetComponent<tk2dButton>();
		// Card 0 starts as the selection, so changeDiod below has a previous card to turn off.
		t.enabled = false;
		
		for(int i=0; i< 3; i++){
			tk2dButton diffButton = listDiff[i].GetComponent<tk2dButton>();
			diffButton.ButtonPressedEvent += onDiff;
		}
		for(int i = 0; i < 10; i++){
			tk2dTextMesh textStar = listNbStars[i].GetComponent<tk2dTextMesh>();
			textStar.text = System.String.Empty + PlayerPrefs.GetInt("nbStar"+i, 0);
			textStar.Commit();
		}
		
		for(int i = 0; i < 10; i++){
			levelDiffUnlocked[i] = PlayerPrefs.GetInt("diff"+i, 0);
		}
		
		levelMax = PlayerPrefs.GetInt("levelMax", 1);
		
		for(int i= 0; i < levelMax; i++){
			// sharedMaterial is modified, so every renderer using that material shows the same
			// _Blend value.
			listBG[i].GetComponent<Renderer>().sharedMaterial.SetFloat("_Blend", 1.0f);
			listCadenas[i].GetComponent<Renderer>().enabled = false;
		}
		for(int i= levelMax; i < 10; i++){
			listBG[i].GetComponent<Renderer>().sharedMaterial.SetFloat("_Blend", 0.2f);
			listCadenas[i].GetComponent<Renderer>().enabled = true;
		}
		
		isMoving = false;
		
		action = new LinearAction();
		
		lastDiff = PlayerPrefs.GetInt("lastDiff", 1);
		tk2dAnimatedSprite diffAnim = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
		switch(lastDiff){
		case 0: 
			diffAnim.Play("easyOn");
			break;
		case 1: 
			diffAnim.Play("mediumOn");
			break;
		case 2: 
			diffAnim.Play("hardOn");
			break;
		default:
			break;
		}
		
		disableBtn();
		
		// Update stays off until goIn slides the panel in.
		enabled = false;
		// With immediate set, the strip is placed directly on the last played level without
		// animation.
		changeDiod(PlayerPrefs.GetInt("lastLevel",0), true);
		
		tutoSelectLevel = PlayerPrefs.GetInt("tutoSelectLevel",1) == 1;
	}
	
	/// <summary>
	/// Called with the answer to the select-level tutorial popup. Any answer re-enables the buttons
	/// and records the tutorial as seen, both locally and through PluginScript.
	/// </summary>
	void onPopup(bool response){
		//response of popup tuto select lvl
		enableBtn();
		tutoSelectLevel = false;
		PlayerPrefs.SetInt("tutoSelectLevel",  tutoSelectLevel == true ? 1 : 0);
		PluginScript.Instance.saveBoolForCloud("tutoSelectLevel",  tutoSelectLevel);
	}
	
	void refreshData(){
		for(int i = 0; i < 10; i++){
			tk2dTextMesh textStar = listNbStars[i].GetComponent<tk2dTextMesh>();
			textStar.text = System.String.Empty + PlayerPrefs.GetInt("nbStar"+i, 0);
			textStar.Commit();
		}
		
		for(int i = 0; i < 10; i++){
			levelDiffUnlocked[i] = PlayerPrefs.GetInt("diff"+i, 0);
		}
		levelMax = PlayerPrefs.GetInt("levelMax", 1);
		
		for(int i= 0; i < levelMax; i++){
			listBG[i].GetComponent<Renderer>().sharedMaterial.SetFloat("_Blend", 1.0f);
			listCadenas[i].GetComponent<Renderer>().enabled = false;
		}
		for(int i= levelMax; i < 10; i++){
			listBG[i].GetComponent<Renderer>().sharedMaterial.SetFloat("_Blend", 0.2f);
			listCadenas[i].GetComponent<Renderer>().enabled = true;
		}
		
		lastDiff = PlayerPrefs.GetInt("lastDiff", 1);
		tk2dAnimatedSprite diffAnim = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
		switch(lastDiff){
			case 0: 
				diffAnim.Play("easyOn");
				break;
			case 1: 
				diffAnim.Play("mediumOn");
				break;
			case 2: 
				diffAnim.Play("hardOn");
				break;
			default:
				break;
		}
		tutoSelectLevel = PlayerPrefs.GetInt("tutoSelectLevel",1) == 1;
		
		changeDiod(PlayerPrefs.GetInt("lastLevel",0), true);
	}
	
	public void onBack(tk2dButton btn){
		PluginScript.Instance.track("/menu/mainmenu");
		menuScript.playSndBtn();
		menuScript.goUpgradeMenu(1);
	}
	public void onNext(tk2dButton btn){
		launchLevel();
	}
	public void launchLevel()
	{
		menuScript.playSndBtn();
		PluginScript.Instance.hidePub();
		ManagerScript.Instance.mode = GameType.Evolution;
		ManagerScript.Instance.diff = lastDiff;
		// ManagerScript gets a 1-based level while lastLevel is saved 0-based, matching
		// changeDiod's card index.
		ManagerScript.Instance.level = level + 1;
		PlayerPrefs.SetInt("lastDiff", lastDiff);
		PlayerPrefs.SetInt("lastLevel", level);
		PluginScript.Instance.saveIntForCloud("lastDiff", lastDiff);
		PluginScript.Instance.saveIntForCloud("lastLevel", level);
		PlayerPrefs.Save();
		TransManager.Instance.LoadScene("LoadingScene", true);
	}
	
	public void onDiod(tk2dButton btn){
		menuScript.playSndBtn();
			
		// Card button names must be the numbers 1 to 10; a non-numeric name makes Parse throw.
		changeDiod(System.Int32.Parse(btn.name) - 1);
	}
	
	public void onDiff(tk2dButton btn){
		menuScript.playSndBtn();
		tk2dAnimatedSprite tAnims = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
		
		switch(lastDiff){
		case 0: 
			tAnims.Play("easyOff");
			break;
		case 1: 
			tAnims.Play("mediumOff");
			break;
		case 2: 
			tAnims.Play("hardOff");
			break;
		default:
			break;
		}
		
		
		// The new difficulty is chosen by the pressed button's GameObject name. Any other name
		// leaves lastDiff unchanged after the old one was switched off.
		switch(btn.gameObject.name){
		case "Easy": 
			lastDiff = 0;
			tAnims = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
			tAnims.Play("easyOn");
			break;
		case "Medium": 
			lastDiff = 1;
			tAnims = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
			tAnims.Play("mediumOn");
			break;
		case "Hard": 
			lastDiff = 2;
			tAnims = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
			tAnims.Play("hardOn");
			break;
		default:
			break;
		} 
	}
	
	// Update is called once per frame
	void Update () {
		if(isMovingMenu){
			// Slides the panel between y -960 and 0; all other input waits until the slide
			// finishes.
			Vector2 pos = action.moveMenu(500f * Time.deltaTime * ConfigManager.Instance.MulScale.x);
			transform.localPosition = pos;
			if(action.isFinished()){
				isMovingMenu = false;
				
				lastPressed = false;
				speed = 0f;
				
				// Snaps to the nearest card. With Mul 1 and strip x -600, -600/248 = -2.42 rounds
				// to -2, which selects card 2.
				int nextDiodHaveToBeSelected = -Mathf.RoundToInt(listBGLevel.transform.localPosition.x / (248f * ConfigManager.Instance.Mul));
				changeDiod(nextDiodHaveToBeSelected);
				
				if(isInMenu){
					PluginScript.Instance.changeDefaultPub (1);
					PluginScript.Instance.showPub();
					if(tutoSelectLevel){
						menuScript.showPopup(TextManager.GetText("Tutorial"), TextManager.GetText("TutoSelectLevel"), false, System.String.Empty, System.String.Empty, false);
						disableBtn();
					}
					else{
						enableBtn();
					}
					
				}
				else{
					// After sliding out, the component disables itself so Update stops.
					enabled = false;
				}
			}
			return;
		}
		
		
		
		
		if(!menuScript.popupIsVisible()){
			if(isInMenu){
				if(Input.GetKeyDown(KeyCode.Escape)){
					onBack(null);
				}
			}
		}
		
		// While the tutorial flag is set, scrolling and taps are ignored until onPopup clears it.
		if(tutoSelectLevel){
			return;
		}
		
		if(isMoving){
			Vector2 pos = action.moveMenu(500f * Time.deltaTime * ConfigManager.Instance.MulScale.y * factorSpeed );
			listBGLevel.transform.localPosition = new Vector3(pos.x, pos.y, -1.0f);
			if(action.isFinished()){
				isMoving = false;
			}
		}
		
		Vector2 touch = Vector2.zero;
		
		bool touchIn = false;
		
		// Only the left mouse button is read as a drag or tap.
		if(Input.GetMouseButton(0)){
			
			touch = Input.mousePosition;
			touchIn = true;
		}
		
		if(touchIn){
			if(isInSelector(touch)){
				// A tap is timed only if the press starts inside the currently selected card.
				if(lastTimeTouch == -1f && isInBg(touch)){
					lastTimeTouch = Time.fixedTime;
				}
				if(!lastPressed){
					lastTouch = touch;
				}
				
				// Moves under 5 × MulScale.x pixels since the last frame count as zero, so a shaky
				// tap is not read as a drag.
				if( Mathf.Abs(lastTouch.x - touch.x) < 5f * ConfigManager.Instance.MulScale.x){
					touch = lastTouch;
				}
				
				bufferLength[idBuffer] = (int)(touch.x - lastTouch.x);
				idBuffer ++;
				// Masking with 7 wraps the index from 0 to 7 around the eight-slot buffer.
				idBuffer &= 7;
				
				speed = 0f;
				for(int i =0; i < 8; i++){
					speed += bufferLength[i];
				}
				
				lastTouch = touch;
				isMoving = false;
				lastPressed = true;
			}
			else{
				// A press outside the card row still counts as held, so the release handling below
				// waits until the button is let go.
				touchIn = true;
			}
		}
		
		if(!touchIn)
		{
			//tapcheck
			if(lastTimeTouch != -1f){
				// A tap launches only if it lasted under 0.2 s, barely moved, no snap animation is
				// running and the card is unlocked (level < levelMax).
				if(Time.fixedTime - lastTimeTouch < 0.2f){
					if(Mathf.Abs(speed) < 5f * ConfigManager.Instance.MulScale.x){
						if(!isMoving){
							if(level < levelMax){
								launchLevel();
							}
						}
					}
				}
				lastTimeTouch = -1f;
			}
			
			
			
			lastPressed = false;
			
			if(idBuffer > 0){
			for(int i = 0; i < 8; i++){
				bufferLength[i] = 0;
			}
			idBuffer = 0;
			}
			if(!isMoving){
				if(Mathf.Abs(speed) < (0.05) * ConfigManager.Instance.MulScale.x){
				speed = 0f;
					
				int nextDiodHaveToBeSelected = -Mathf.RoundToInt(listBGLevel.transform.localPosition.x / (248f * ConfigManager.Instance.Mul));
				changeDiod(nextDiodHaveToBeSelected);
				
				}
			}
			
		}
		if(speed != 0f){
			// Inertia: each frame removes an eighth of the speed, so 80 becomes 70, then 61.25.
			// Once it falls under 0.05 × MulScale.x after release, the strip snaps to the nearest
			// card.
			speed -= speed / 8f;
			if(Mathf.Abs(speed) < (0.05) * ConfigManager.Instance.MulScale.x){
				if(!touchIn){
				speed = 0f;
					
				int nextDiodHaveToBeSelected = -Mathf.RoundToInt(listBGLevel.transform.localPosition.x / (248f * ConfigManager.Instance.Mul));
				changeDiod(nextDiodHaveToBeSelected);
				}
			}
			listBGLevel.transform.Translate(new Vector3(speed * 10f * ConfigManager.Instance.MulScale.x * Time.deltaTime, 0.0f));
			// Clamps the strip between card 9 (x = -9 × 248 × Mul = -2232 × Mul) and card 0 (x =
			// 0), stopping the fling and selecting the end card.
			if(listBGLevel.transform.localPosition.x < -2232f * ConfigManager.Instance.Mul){
				speed = 0f;
				listBGLevel.transform.localPosition = new Vector3(-2232f * ConfigManager.Instance.Mul, listBGLevel.transform.localPosition.y, listBGLevel.transform.localPosition.z);
				changeDiod(9);
			}
			else if(listBGLevel.transform.localPosition.x > 0f){
				speed = 0f;
				listBGLevel.transform.localPosition = new Vector3(0f, listBGLevel.transform.localPosition.y, listBGLevel.transform.localPosition.z);
				changeDiod(0);
			}
		}
	}
	private bool isInBg(Vector2 p){
		Transform bg = listBG[level].transform;
		// bg's world position is taken as the centre and its localScale as full width and height.
		// Both are compared directly with the screen-space mouse position.
		if(p.x >= bg.position.x - bg.localScale.x/2 && p.y >= bg.position.y - bg.localScale.y/2){
			if(p.x <= bg.position.x + bg.localScale.x/2 &&p.y <= bg.position.y + bg.localScale.y/2)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Checks only the vertical band of the card row, so a drag anywhere along the row scrolls.
	/// </summary>
	private bool isInSelector(Vector2 p){
		Transform bg = listBG[level].transform;
		if(p.y >= bg.position.y - bg.localScale.y/2 && p.y <= bg.position.y + bg.localScale.y/2){
			return true;
		}
		return false;
	}
	
	void changeDiod(int idDiod, bool immediate = false)
	{
		level = idDiod;
		tk2dButton btn = lastDiodBtn.GetComponent<tk2dButton>();
		btn.enabled = true;
		tk2dAnimatedSprite tAnims = lastDiodBtn.GetComponent<tk2dAnimatedSprite>();
		tAnims.Play("diodeOff");
		
		int lastDiodeID = System.Int32.Parse(lastDiodBtn.name) - 1;
		
		lastDiodBtn = listDiod[idDiod];
		
		btn = lastDiodBtn.GetComponent<tk2dButton>();
		btn.enabled = false;
		tAnims = lastDiodBtn.GetComponent<tk2dAnimatedSprite>();
		tAnims.Play("diodeOn");
		
		if(!immediate){
			isMoving = true;
			action.endPos = new Vector2( -idDiod * 248 * ConfigManager.Instance.Mul, listBGLevel.transform.localPosition.y);	
			action.init(new Vector2(listBGLevel.transform.localPosition.x, listBGLevel.transform.localPosition.y));
		
			// Example: moving from card 1 to card 6 gives a factorSpeed of 5; reselecting the same
			// card gives 0, which is raised to 1.
			factorSpeed = Mathf.Abs(idDiod - lastDiodeID);
			if(factorSpeed < 1){
				factorSpeed =1;
			}
		}
		else{
			listBGLevel.transform.localPosition = new Vector3(-idDiod * 248 * ConfigManager.Instance.Mul, listBGLevel.transform.localPosition.y, listBGLevel.transform.localPosition.z);	
		}
		
		tk2dTextMesh text = titleLevel.GetComponent<tk2dTextMesh>();
		// Titles are two digits: card 0 shows 01 and card 9 shows 10.
		if(idDiod < 9){
			text.text = "0" + (idDiod + 1);
		}
		else{
			text.text = System.String.Empty + (idDiod + 1);
		}
		text.Commit();
		
		if(idDiod < levelMax){
			nextBtn.GetComponent<Renderer>().enabled = true;
			btnNextScript.enabled = true;
			
			tk2dAnimatedSprite spSprite;
			for(int i =0; i < 3; i++){
				spSprite = listDiff[i].GetComponent<tk2dAnimatedSprite>();
				tk2dButton btnD = listDiff[i].GetComponent<tk2dButton>();
				// Difficulty i is usable when the level's unlocked limit is at least i. The others
				// are dimmed to half alpha with their listDiffCadenas renderer shown.
				if(levelDiffUnlocked[idDiod] >= i){
					spSprite.color = new Color(1f, 1f, 1f, 1f);
					btnD.enabled = true;
					listDiffCadenas[i].GetComponent<Renderer>().enabled = false;
					
				}
				else{
					spSprite.color = new Color(1f, 1f, 1f, 0.5f);
					btnD.enabled = false;
					listDiffCadenas[i].GetComponent<Renderer>().enabled = true;
				}
			}
			int t = lastDiff;
			// If the remembered difficulty is above this level's limit, the highest allowed one is
			// selected instead and lastDiff is lowered to it.
			if(levelDiffUnlocked[idDiod] < lastDiff){
				t = levelDiffUnlocked[idDiod];
			}
			
			spSprite = listDiff[t].GetComponent<tk2dAnimatedSprite>();
			switch(t){
			case 0: 
				spSprite.Play("easyOn");
				break;
			case 1: 
				spSprite.Play("mediumOn");
				break;
			case 2: 
				spSprite.Play("hardOn");
				break;
			default:
				break;
			}
			if(t != lastDiff){
				spSprite = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
				switch(lastDiff){
				case 0: 
					spSprite.Play("easyOff");
					break;
				case 1: 
					spSprite.Play("mediumOff");
					break;
				case 2: 
					spSprite.Play("hardOff");
					break;
				default:
					break;
				}
				lastDiff = t;
			}
		}
		else{
			// Locked card: the next button is hidden and every difficulty is dimmed and disabled.
			nextBtn.GetComponent<Renderer>().enabled = false;
			btnNextScript.enabled = false;
			
			tk2dAnimatedSprite spSprite;
			for(int i =0; i < 3; i++){
				spSprite = listDiff[i].GetComponent<tk2dAnimatedSprite>();
				spSprite.color = new Color(1f, 1f, 1f, 0.5f);
				listDiffCadenas[i].GetComponent<Renderer>().enabled = true;
				tk2dButton btnD = listDiff[i].GetComponent<tk2dButton>();
				btnD.enabled = false;
			}
			spSprite = listDiff[lastDiff].GetComponent<tk2dAnimatedSprite>();
			switch(lastDiff){
			case 0: 
				spSprite.Play("easyOff");
				break;
			case 1: 
				spSprite.Play("mediumOff");
				break;
			case 2: 
				spSprite.Play("hardOff");
				break;
			default:
				break;
			}
		}
	}
	
	public void goIn(){
		enabled = true;
		isInMenu = true;
		isMovingMenu = true;
		action.endPos = new Vector2(0f, 0f);
		// Starts the slide from y -960 into place; Update completes it, then enables the buttons
		// or shows the tutorial.
		action.init(new Vector2(0f, -960f));
	}
	
	public void goOut(){
		PluginScript.Instance.hidePub();
		// Buttons are disabled first so nothing can be pressed while sliding out.
		disableBtn();
		isInMenu = false;
		isMovingMenu = true;
		action.endPos = new Vector2(0f, -960f);
		action.init(new Vector2(0f, 0f));
	}
	
	public void disableBtn()
	{
		// GetComponentsInChildren covers this object and its active children, so the card,
		// difficulty, next and back buttons are all switched together.
		tk2dButton[] listBtn = gameObject.GetComponentsInChildren<tk2dButton>();
		
		foreach(tk2dButton b in listBtn){
			b.enabled = false;
		}
	}
	
	public void enableBtn()
	{
		tk2dButton[] listBtn = gameObject.GetComponentsInChildren<tk2dButton>();
		foreach(tk2dButton b in listBtn){
			b.enabled = true;
		}
	}
}
