/*
 * Shows X 1, X 2 or X 3 for life levels 0 to 2; other levels keep the text but still commit it.
 */
using UnityEngine;

public class TutoNbLifeScript : MonoBehaviour {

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
