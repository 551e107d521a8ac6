/*
 * Connects the pause overlay's three tk2dButton presses to handlers. Resume restarts the music and
 * the game. Exit returns to the menu scene with the main menu selected. More-games opens the
 * PluginScript view. Escape acts as resume unless GameManagerScript.mmusiaIsOpen is true.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour {
	
	public GameObject btnResume;
	public GameObject btnExit;
	public GameObject btnMoreGames;
	public AudioClip sndBtn;
	
	void Start () {
	
		// Each button object must carry a tk2dButton component; otherwise GetComponent returns
		// null and the subscription throws.
		tk2dButton resumeButton = btnResume.GetComponent<tk2dButton>();
		resumeButton.ButtonPressedEvent += onResume;
		tk2dButton exitButton = btnExit.GetComponent<tk2dButton>();
		exitButton.ButtonPressedEvent += onExit;
		tk2dButton moreGamesButton = btnMoreGames.GetComponent<tk2dButton>();
		moreGamesButton.ButtonPressedEvent += onMoreGames;
		ConfigManager.Instance.fixScale(transform);
	}
	
	void onResume(tk2dButton btn){
		SoundManager.Instance.resumeMusic();
		SoundManager.Instance.playSound(SoundType.Btn);
		GameManagerScript.Instance.resumeGame();
	}
	void onExit(tk2dButton btn){
		PluginScript.Instance.track("/game/exit");
		PluginScript.Instance.hidePub();
		PluginScript.Instance.changeDefaultPub (1);
		SoundManager.Instance.playSound(SoundType.Btn);
		ManagerScript.Instance.menu = MenuType.MainMenu;
		TransManager.Instance.LoadScene("MenuScene", true);
	}
	void onMoreGames(tk2dButton btn){
		PluginScript.Instance.track("/game/moregames");
		SoundManager.Instance.playSound(SoundType.Btn);
		PluginScript.Instance.showMoreGames();
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(GameManagerScript.Instance.mmusiaIsOpen){
				return;
			}
			// onResume never reads its argument, so passing null works here.
			onResume(null);
		}
	}
}
