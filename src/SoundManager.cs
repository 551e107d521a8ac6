/*
 * Plays one-shot effects through one source and looping music through a pair, skipping the work
 * when the config's sound setting is off or noSound is set. Music always plays on listAudio[0]; a
 * crossfade raises the next clip on listAudio[1] and then swaps the two entries. The public
 * methods start fades and FixedUpdate advances them on one shared clock, so starting a fade
 * restarts the timing of any fade still running.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
		
	private static SoundManager instance = null;
	public static SoundManager Instance {
		get { return instance; }
	}
	
	private SoundManager() {
	}
	
	public List<AudioClip> listSound;
	public bool noSound = false;
	public AudioSource[] listAudio = new AudioSource[2];
	public AudioSource effect;
	
	private bool fade2Music = false;
	private bool fadeStop = false;
	private bool fadePlay = false;
	private float timeCur;
	private float timeFade;
	
	/// <summary>
	/// A second copy destroys itself, so the first instance survives scene loads and remains the
	/// one Instance returns.
	/// </summary>
	void Awake() {
		if (instance != null && instance != this) {
            		 Destroy(this);
					 Destroy(gameObject);
            		 return;
        	}

        	instance = this;
		DontDestroyOnLoad(instance);
	}
	
	public void playSound(SoundType clip) {

		if (!ConfigManager.Instance.Sound || noSound) {
			return;
		}
		// The SoundType value is the list index, so listSound must follow the enum's order.
		effect.PlayOneShot(listSound[(int)clip]);
	}
	
	public void playMusic(SoundType clip, float fade = 0) {

		if (!ConfigManager.Instance.Sound || noSound) {
			return;
		}

		if (fade == 0) {
			listAudio[0].volume = 1.0f;
			listAudio[0].clip = listSound[(int)clip];
			listAudio[0].loop = true;
			listAudio[0].Play();
		}
		else {
			timeCur = 0;
			timeFade = fade;
			fadePlay = true;
			// Starts silent; FixedUpdate then raises the volume linearly to 1 over fade seconds.
			listAudio[0].volume = 0;
			listAudio[0].clip = listSound[(int)clip];
			listAudio[0].loop = true;
			listAudio[0].Play();
		}
	}
	
	public void playFade2Music(SoundType clip, float fade = 0) {
		
		if (!ConfigManager.Instance.Sound || noSound) {
			return;
		}
		
		timeCur = 0;
		timeFade = fade;
		fade2Music = true;
		listAudio[1].volume = 0;
		listAudio[1].clip = listSound[(int)clip];
		listAudio[1].Play();
	}
	
	public void stopMusic(float fade = 0) {
		if (!ConfigManager.Instance.Sound || noSound) {
			return;
		}
		
		if (fade > 0) {
			timeCur = 0;
			fadeStop = true;
			timeFade = fade;
		}
		else {
			if (listAudio[0].clip != null) {
				listAudio[0].Stop();
			}
		}
	}
	
	public void pauseMusic() {
		
		if (!ConfigManager.Instance.Sound || noSound) {
			return;
		}
		
		if (listAudio[0].clip != null) {
			listAudio[0].Pause();
		}
	}
	
	public void resumeMusic() {
		if (!ConfigManager.Instance.Sound || noSound) {
			return;
		}
		
		if (listAudio[0].clip != null) {
			listAudio[0].Play();
		}
	}
	
	public void vibrate() {
		if (ConfigManager.Instance.Vibration) {
			Handheld.Vibrate();
		}
	}

	public void FixedUpdate() {

		if (fade2Music) {
			timeCur += Time.fixedDeltaTime;
			float newVol;
			if (timeCur > timeFade) {
				newVol = 1;
			}
			else {
				newVol = timeCur / timeFade;
			}
			// Example: with a 2 second fade, 0.5 seconds in, the old track is at 0.75 and the new
			// one at 0.25.
			listAudio[0].volume = 1 - newVol;
			listAudio[1].volume = newVol;
			if (newVol == 1) {
				listAudio[0].Stop();
				// The swap keeps listAudio[0] the current music, so stop, pause and resume reach
				// the track just faded in.
				AudioSource oldMusic = listAudio[0];
				listAudio[0] = listAudio[1];
				listAudio[1] = oldMusic;
				fade2Music = false;
			}
		}
		
		if (fadeStop) {
			timeCur += Time.fixedDeltaTime;
			float newVol;
			if (timeCur > timeFade) {
				newVol = 0;
			}
			else {
				newVol = 1-timeCur / timeFade;
			}
			listAudio[0].volume = newVol;
			if (newVol == 0) {
				listAudio[0].Stop();
				fadeStop = false;				
			}
		}
		
		if (fadePlay) {
			timeCur += Time.fixedDeltaTime;
			float newVol;
			if (timeCur > timeFade) {
				newVol = 1;
			}
			else {
				newVol = timeCur / timeFade;
			}
			listAudio[0].volume = newVol;
			if (newVol == 1) {
				fadePlay = false;				
			}
		}	
	}
}
