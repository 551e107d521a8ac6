/*
 * Replaces this object's text with its translation when the scene starts.
 */
using UnityEngine;

public class TranslationText : MonoBehaviour {

	// Use this for initialization
	void Start () {

		tk2dTextMesh txt = GetComponent<tk2dTextMesh>();
		txt.text = TextManager.GetText(txt.text);
		txt.Commit ();



	}

}
