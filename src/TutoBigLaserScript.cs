/*
 * Animates the big laser and storm shaders by feeding each a looping phase, and scales the
 * container to 1, 1.25 or 1.5 for levels 0 to 2.
 */
using UnityEngine;

public class TutoBigLaserScript : MonoBehaviour {

	private float dtEffect = 0;
	private float dtEffectStorm = 0;

	public GameObject storm;
	public GameObject bigLaser;
	public GameObject container;
	public float speedEffect = 3;
	public float timeEffectStorm = 5;

	
	void Start () {
		dtEffect = 0;
		ConfigManager.Instance.fixScale (transform);
	}

	void setLevel(int level) {
		float scale = 1;
		switch (level) {
		case 0:
			scale = 1;
			break;
		case 1:
			scale = 1.25f;
			break;
		case 2:
			scale = 1.5f;
			break;
		}
		container.transform.localScale = new Vector3(scale, scale, 1);
	}


	void Update () {
		// The phase wraps into 0 to 1; with speedEffect 3, it advances 3 per second of frame time.
		dtEffect += speedEffect * Time.deltaTime;

		if (dtEffect >= 1) {
			dtEffect -= 1;
		}

		bigLaser.GetComponent<Renderer>().material.SetFloat ("_dt", dtEffect);

		dtEffectStorm += Time.deltaTime;
		if (dtEffectStorm > timeEffectStorm) {
			dtEffectStorm -= timeEffectStorm;
		}
		storm.GetComponent<Renderer>().material.SetFloat ("_dt", dtEffectStorm/timeEffectStorm);
	}
	
}
