/*
 * Sets the preview text to X 1, X 2 or X 3 for levels 0 to 2 and commits it.
 */
using UnityEngine;

public class TutoNbBombScript : MonoBehaviour {

	
	public tk2dTextMesh txt;
	
	// Use this for initialization
	void Start () {
		ConfigManager.Instance.fixScale (transform);
	}
	
	
	void setLevel(int level) {
		switch (level) {
		case 0:
			txt.text = "X 1";
			break;
		case 1:
			txt.text = "X 2";
			break;
		case 2:
			txt.text = "X 3";
			break;
		}
		txt.Commit ();
	}
}
