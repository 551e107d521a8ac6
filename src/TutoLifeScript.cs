/*
 * Previews a life bar whose x scale grows linearly over two seconds within a band chosen by level,
 * then snaps back to the band's minimum.
 */
using UnityEngine;

public class TutoLifeScript : MonoBehaviour {

	private float scaleMin;
	private float scaleMax;

	public GameObject container;

	private float time = 0;
	private float timeAnim = 2;
	
	// Use this for initialization
	void Start () {
		ConfigManager.Instance.fixScale (transform);
	}
	
	void setLevel(int level) {
		switch (level) {
		case 0:
			scaleMin = 0.5f;
			scaleMax = 0.66f;
			break;
		case 1:
			scaleMin = 0.66f;
			scaleMax = 0.82f;
			break;
		case 2:
			scaleMin = 0.82f;
			scaleMax = 1f;
			break;
		}
		container.transform.localScale = new Vector3(scaleMin, 1, 1);
		time = 0;
	}

	void Update() {

		time += Time.deltaTime;
		if (time > timeAnim) {
			time -= timeAnim;
		}

		// Example: at level 1 after one second, 0.66 + 0.16 * 0.5 gives 0.74.
		float scale = scaleMin + (scaleMax - scaleMin) * time / timeAnim;

		container.transform.localScale = new Vector3(scale, 1, 1);

	}
}
