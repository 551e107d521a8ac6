/*
 * Plays an explosion animation that pauses and resumes with the game's pause flag each fixed step,
 * and destroys the object when the clip completes.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour {
	private tk2dAnimatedSprite anim;
	
	void Awake(){
		ConfigManager.Instance.fixScale(transform);
	}

	// Use this for initialization
	void Start () {
		anim = GetComponent<tk2dAnimatedSprite>();
		anim.animationCompleteDelegate = completeAnim;
	}
	
	void FixedUpdate(){
		if(GameManagerScript.Instance.pause && !anim.Paused)
		{
			anim.Pause();
		}
		else if(!GameManagerScript.Instance.pause && anim.Paused)
		{
			anim.Resume();
		}
	}
	
	void completeAnim(tk2dAnimatedSprite sprite, int clipId)
	{
		Destroy(this.gameObject);
	}
}
