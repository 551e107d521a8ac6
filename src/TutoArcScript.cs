/*
 * Animates a preview of one to three arcs flying out from this object. setLevel picks which arcs
 * show and their headings, and Update moves the shown ones and sends all of them back to the start
 * once every shown arc has passed Screen.height.
 */
using UnityEngine;

public class TutoArcScript : MonoBehaviour {


	public GameObject[] listArc = new GameObject[3];

	private Vector2[] listDirArc = new Vector2[3];

	private float speed = 200f;
	
	void Awake() {
		foreach(GameObject item in listArc) {
			item.GetComponent<Renderer>().enabled = false;
		}
	}

	// Use this for initialization
	void Start () {
		ConfigManager.Instance.fixScale (transform);
	}
	
	/// <summary>
	/// Only turns renderers on, and values other than 0 to 2 change nothing.
	/// </summary>
	void setLevel(int level) {
		Quaternion dir;
		switch (level) {
				case 0:
					dir = Quaternion.AngleAxis (0, Vector3.forward);
					listArc [0].transform.rotation = dir;
					// Rotating up by the angle gives the heading; for 45 degrees it is about
					// (-0.71, 0.71), up and to the left.
					listDirArc[0] = dir*Vector3.up;
					listArc [0].GetComponent<Renderer>().enabled = true;
					break;
				case 1:
					dir = Quaternion.AngleAxis (45, Vector3.forward);
					listArc [1].transform.rotation = dir;
					listDirArc[1] = dir*Vector3.up;
					dir = Quaternion.AngleAxis (-45, Vector3.forward);
					listArc [2].transform.rotation = dir;
					listDirArc[2] = dir*Vector3.up;
					
					listArc [1].GetComponent<Renderer>().enabled = true;
					listArc [2].GetComponent<Renderer>().enabled = true;
					break;
				case 2:

				dir = Quaternion.AngleAxis (0, Vector3.forward);
				listDirArc[0] = dir*Vector3.up;
				listArc [0].transform.rotation = dir;
				dir = Quaternion.AngleAxis (-45, Vector3.forward);
				listDirArc[1] = dir*Vector3.up;
				listArc [1].transform.rotation = dir;
				dir = Quaternion.AngleAxis (45, Vector3.forward);
					listDirArc[2] = dir*Vector3.up;
					listArc [2].transform.rotation = dir;
					
					listArc [0].GetComponent<Renderer>().enabled = true;
					listArc [1].GetComponent<Renderer>().enabled = true;
					listArc [2].GetComponent<Renderer>().enabled = true;
					break;
		}
	}

	void Update() {

		bool all = true;


		for (int i = 0; i < 3; i++) {

						if (listArc [i].GetComponent<Renderer>().enabled) {

								Vector3 pos = listArc [i].transform.position;
								pos += new Vector3 (listDirArc[i].x * speed * Time.deltaTime, listDirArc[i].y * speed * Time.deltaTime, 0);
								listArc [i].transform.position = pos;
		
								// Any shown arc still at or below Screen.height keeps the loop
								// running; if none are shown, all stays true and the arcs are
								// reset every frame.
								if (listArc [i].transform.position.y <= Screen.height)
										all = false;
						}
				}

				if (all) {

						foreach(GameObject item in listArc) {
								item.transform.position = transform.position;
						}

				}
		}
}
