/*
 * Shows a blinking warning for about five seconds, then destroys its own object. Each time the
 * blink timer passes one second, the sprite and the warning text toggle together. A warning sound
 * plays at start and on each visible blink, but only while the player has lives. While the game is
 * paused, both timers stop.
 */
using UnityEngine;

public class WarningScript : MonoBehaviour
{
	public tk2dTextMesh warning;
	
	float timeCur = 0;
	float timeCurBlink = 0;
	float timeMax = 5;
	float timeBlinkMax = 1;
	
	// Use this for initialization
	void Start () 
	{
		timeCur = 0;
		timeCurBlink = 0;

		ConfigManager.Instance.fixScale(transform);

		if(GameManagerScript.Instance.nbLife > 0)
		{
			SoundManager.Instance.stopMusic(2f);
			SoundManager.Instance.playSound(SoundType.Warning);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GameManagerScript.Instance.pause)
			return ;
		timeCur += Time.deltaTime;
		timeCurBlink += Time.deltaTime;
		if(timeCurBlink > timeBlinkMax)
		{
			// Both renderers flip together, so the sprite and the text stay in step.
			GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
			warning.GetComponent<Renderer>().enabled = !warning.GetComponent<Renderer>().enabled;
			if(GameManagerScript.Instance.nbLife > 0 &&  GetComponent<Renderer>().enabled)
			{
				SoundManager.Instance.playSound(SoundType.Warning);
			}
			// The blink timer restarts at 0, so any time past one second is dropped.
			timeCurBlink = 0;
		}
		if(timeCur > timeMax)
		{
			Destroy (gameObject);
		}
	}
}
