/*
 * Drives a reusable modal dialog. showPopup fills the title, word-wraps the body with parseString
 * and shows either Yes/No or a single OK button. showAnimTuto can then add a tutorial prefab and a
 * price, and hidePopup destroys that prefab and deactivates everything. Button presses and Escape
 * report true or false to MenuScript.sendResponsePopup, and noHide keeps the dialog open after Yes
 * or OK.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupScript : MonoBehaviour {
	public tk2dButton yesBtn;
	public tk2dButton noBtn;
	public tk2dButton okBtn;
	public GameObject yes;
	public GameObject no;
	public GameObject ok;
	public GameObject yesTxt;
	public GameObject noTxt;
	public GameObject okTxt;
	public tk2dTextMesh text;
	private tk2dTextMesh tk2dYesTxt;
	private tk2dTextMesh tk2dNoTxt;
	public MenuScript menu;
	private GameObject animTuto;
	public GameObject posAnimTuto;
	public tk2dTextMesh price;
	
	public tk2dTextMesh title;
	
	public bool noHide;
	
	public List<GameObject> listPfTuto;
	// Use this for initialization
	void Awake () {
		// The dialog starts inactive, so its Update and Escape handling only run while it is
		// shown.
		gameObject.SetActiveRecursively(false);
		tk2dYesTxt = yesTxt.GetComponent<tk2dTextMesh>();
		tk2dNoTxt = noTxt.GetComponent<tk2dTextMesh>();
	}
	void Start () {
		yesBtn.ButtonPressedEvent += onYes;
		noBtn.ButtonPressedEvent += onNo;
		okBtn.ButtonPressedEvent += onOk;
		noHide = false;
	}
	
	/// <summary>
	/// Greedy word wrap by estimated width: every character costs sizeChar and each separator costs
	/// another sizeChar, and a word that would bring the line to sizeMaxLine or more starts a new
	/// line. With sizeChar 15 and sizeMaxLine 200, a five-letter word (75) after a line already at
	/// 120 gives 120+75+15=210, so a newline is inserted before it.
	/// </summary>
	public string parseString(string txt, int sizeChar, int sizeMaxLine){
		
		
		int cChar = sizeChar;
		
		string finalText = System.String.Empty;
		char[] listChar = txt.ToCharArray();
		int cText = txt.Length;
		
		int cLine = 0;
		string word = System.String.Empty;
		int cWord = 0;
		
		for(int i=0;i<cText;i++){
			
			// Spaces and null characters both end a word. A following ? ! ; or : is attached to
			// that word together with the space, so the mark never lands alone at the start of a
			// line.
			if(listChar[i] == ' ' || listChar[i] == '\0'){
				if(i + 1 < cText){
					if(listChar[i+1] == '?' || listChar[i+1] == '!'|| listChar[i+1] == ';'|| listChar[i+1] == ':'){
						word += System.String.Empty + listChar[i] + listChar[i+1];
						
						cWord += cChar + sizeChar;
						i++;
					}
				}
				
				if(cLine + cWord + cChar >= sizeMaxLine){
					cLine = 0;
					cWord = 0;
					finalText += "\n" + word + " ";
					word = System.String.Empty;
				}
				else{
					cLine += cWord + cChar;
					finalText += word + " ";
					word = System.String.Empty;	
					cWord = 0;	
				}
			}
			else{
				word += System.String.Empty + listChar[i];
				cWord += sizeChar;
			}
		}
		
		// Flushes the last word, which has no trailing separator to trigger the check inside the
		// loop.
		if(cLine + cWord + cChar >= sizeMaxLine){
			cLine = 0;
			cWord = 0;
			finalText += "\n" + word;
			word = System.String.Empty;
		}
		else{
			cLine += cWord + cChar;
			finalText += word + " ";
			word = System.String.Empty;
			cWord = 0;
		}
		return finalText;
	}
	
	
	public void showPopup(string txtTitle, string txt, bool yesNo = false, string txtYes = "", string txtNo = "", bool noH = false){
		noHide = noH;
		gameObject.SetActiveRecursively(true);
		
		if(yesNo){
			yes.active = true;
			no.active = true;
			ok.active = false;
			yesTxt.active = true;
			noTxt.active = true;
			okTxt.active = false;
			tk2dYesTxt.text = txtYes;
			tk2dNoTxt.text = txtNo;
			tk2dYesTxt.Commit();
			tk2dNoTxt.Commit();
		}
		else{
			yes.active = false;
			no.active = false;
			ok.active = true;
			yesTxt.active = false;
			noTxt.active = false;
			okTxt.active = true;
		}
		
		// The price is always hidden here, so showAnimTuto must be called after showPopup to
		// display one.
		price.GetComponent<Renderer>().enabled = false;

		text.text = parseString(txt, 15, 200);
		text.Commit();
		title.text = txtTitle;
		title.Commit();
		gameObject.active = true;
		
	}
	/// <summary>
	/// Attack and Defense have no prefab; the other eight upgrade types map in order to
	/// listPfTuto[0] through [7], so the list needs at least eight entries. A negative id skips the
	/// prefab, and a priceItem of zero or less keeps the price hidden.
	/// </summary>
	public void showAnimTuto(int idAnimTuto = -1, int levelAnimTuto = -1, int priceItem = 0){
		if(idAnimTuto >= 0){
			switch((UpgradeType)idAnimTuto){
			case UpgradeType.Attack:
				break;
			case UpgradeType.Defense:
				break;
			case UpgradeType.Shield:
				animTuto = Instantiate(listPfTuto[0], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.Life:
				animTuto = Instantiate(listPfTuto[1], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.NbBomb:
				animTuto = Instantiate(listPfTuto[2], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.NbLife:
				animTuto = Instantiate(listPfTuto[3], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.Power_Arc:
				animTuto = Instantiate(listPfTuto[4], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.Power_BigLaser:
				animTuto = Instantiate(listPfTuto[5], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.Power_Fire:
				animTuto = Instantiate(listPfTuto[6], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			case UpgradeType.Power_Missile:
				animTuto = Instantiate(listPfTuto[7], posAnimTuto.transform.position, Quaternion.identity) as GameObject;
				break;
			}
			if(animTuto){
				// DontRequireReceiver lets prefabs without a setLevel method ignore the level.
				animTuto.SendMessage("setLevel", levelAnimTuto, SendMessageOptions.DontRequireReceiver);
			}
		}
		if(priceItem > 0){
			price.GetComponent<Renderer>().enabled = true;
			price.text = System.String.Empty + priceItem;
			price.Commit();
		}
		else{
			price.GetComponent<Renderer>().enabled = false;
		}
	}
	
	public void hidePopup(){
		if(animTuto != null){
			Destroy(animTuto);
			animTuto = null;
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	public bool isVisible(){
		return gameObject.active;
	}
	
	public void onYes(tk2dButton btn){
		SoundManager.Instance.playSound(SoundType.Btn);
		menu.sendResponsePopup(true);
		// noHide leaves the dialog up after a positive answer; No always closes it.
		if(!noHide){
			hidePopup();
		}
	}
	
	public void onNo(tk2dButton btn){
		SoundManager.Instance.playSound(SoundType.Btn);
		menu.sendResponsePopup(false);
		hidePopup();
	}
	
	public void onOk(tk2dButton btn){
		SoundManager.Instance.playSound(SoundType.Btn);
		menu.sendResponsePopup(true);
		if(!noHide){
			hidePopup();
		}
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Escape answers OK in single-button mode and No in Yes/No mode.
			if(ok.active){
				onOk(null);
			}
			else{
				onNo(null);
			}
		}
	}
}
