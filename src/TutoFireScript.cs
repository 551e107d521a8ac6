/*
 * Previews six shots flying up from fixed spots around this object. Awake places and hides them
 * and sets their headings, setLevel reveals two, four or six, and Update moves the shown ones and
 * returns all of them to their start spots once every shown one has passed Screen.height.
 */
using UnityEngine;

public class TutoFireScript : MonoBehaviour {

	public GameObject[] listFire = new GameObject[6];

	private Vector2[] listDirFire = new Vector2[6];

	private Vector3[] listPosFire = new Vector3[6];

	private float speed = 400f;
	
	void Awake() {

		// The start offsets mirror in pairs across x: 0 and 5, 1 and 4, 2 and 3, which is the
		// order in which setLevel reveals them.
		listPosFire [0] = new Vector3(4f,24,0);
		listPosFire [1] = new Vector3(14,0,0);
		listPosFire [2] = new Vector3(11,6,0);
		listPosFire [3] = new Vector3(-11,6,0);
		listPosFire [4] = new Vector3(-14,0,0);
		listPosFire [5] = new Vector3(-4,24,0);


		for (int i=0; i<6; i++) {
						listFire [i].GetComponent<Renderer> ().enabled = false;
			listFire[i].transform.localPosition = listPosFire[i];
			}

		listDirFire [0] = Vector3.up;


		Quaternion dir;

		// A -20 degree turn gives a heading of about (0.34, 0.94), leaning toward positive x like
		// this shot's offset; the +20 turns below mirror it.
		dir = Quaternion.AngleAxis (-20, Vector3.forward);
		listFire [1].transform.rotation = dir;
		listDirFire[1] = dir*Vector3.up;


		dir = Quaternion.AngleAxis (-20, Vector3.forward);
		listFire [2].transform.rotation = dir;
		listDirFire[2] = dir*Vector3.up;

		dir = Quaternion.AngleAxis (20, Vector3.forward);
		listFire [3].transform.rotation = dir;
		listDirFire[3] = dir*Vector3.up;

		dir = Quaternion.AngleAxis (20, Vector3.forward);
		listFire [4].transform.rotation = dir;
		listDirFire[4] = dir*Vector3.up;

		listDirFire [5] = Vector3.up;
	}

	// Use this for initialization
	void Start () {
		ConfigManager.Instance.fixScale (transform);
	}
	
	/// <summary>
	/// Only enables renderers; any level outside 0 to 2 leaves the shots as they are.
	/// </summary>
	void setLevel(int level) {
		switch (level) {
				case 0:
						listFire [0].GetComponent<Renderer> ().enabled = true;
						listFire [5].GetComponent<Renderer> ().enabled = true;
						break;
				case 1:
						listFire [0].GetComponent<Renderer> ().enabled = true;
						listFire [1].GetComponent<Renderer> ().enabled = true;
						listFire [4].GetComponent<Renderer> ().enabled = true;
						listFire [5].GetComponent<Renderer> ().enabled = true;

						break;
				case 2:
						listFire [0].GetComponent<Renderer> ().enabled = true;
						listFire [1].GetComponent<Renderer> ().enabled = true;
						listFire [2].GetComponent<Renderer> ().enabled = true;
						listFire [3].GetComponent<Renderer> ().enabled = true;
						listFire [4].GetComponent<Renderer> ().enabled = true;
						listFire [5].GetComponent<Renderer> ().enabled = true;
						break;
		}
	}

	void Update() {
		
		bool all = true;
		
		
		for (int i = 0; i < 6; i++) {
			
			if (listFire [i].GetComponent<Renderer>().enabled) {
					
					Vector3 pos = listFire [i].transform.position;
					pos += new Vector3 (listDirFire[i].x * speed * Time.deltaTime, listDirFire[i].y * speed * Time.deltaTime, 0);
					listFire [i].transform.position = pos;
					
					if (listFire [i].transform.position.y <= Screen.height)
							all = false;
					}
			}
		
		if (all) {
			
			for( int i = 0; i < 6; i++) {
			
			    // Resetting local positions returns the shots to their offsets relative to this
			    // object.
			    listFire[i].transform.localPosition = listPosFire[i];
			}
			
			}
		}
}
