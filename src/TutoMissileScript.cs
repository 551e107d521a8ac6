/*
 * Shows a looping preview of one to three missiles. setLevel chooses which appear and turns each
 * to its heading, and Update flies the visible ones until all of them are above Screen.height,
 * then puts every missile back at this object's position.
 */
using UnityEngine;

public class TutoMissileScript : MonoBehaviour {

	public GameObject[] listMissile = new GameObject[3];

	private Vector2[] listDirMissile = new Vector2[3];

	private float speed = 200f;

	void Awake() {
		foreach(GameObject item in listMissile) {
			item.GetComponent<Renderer>().enabled = false;
		}
	}

	
	void Start () {
		ConfigManager.Instance.fixScale (transform);
	}
	
	/// <summary>
	/// Level 0 shows the straight missile, level 1 the two angled ones and level 2 all three;
	/// renderers are never turned off here.
	/// </summary>
	void setLevel(int level) {

		Quaternion dir;
		switch (level) {
		case 0:
			dir = Quaternion.AngleAxis (0, Vector3.forward);
			listMissile [0].transform.rotation = dir;
			// The heading is up rotated about the z axis; at speed 200, a 45 degree missile moves
			// about 141 units along each axis per second.
			listDirMissile[0] = dir*Vector3.up;
			listMissile [0].GetComponent<Renderer>().enabled = true;
			break;
		case 1:
			dir = Quaternion.AngleAxis (45, Vector3.forward);
			listMissile [1].transform.rotation = dir;
			listDirMissile[1] = dir*Vector3.up;
			dir = Quaternion.AngleAxis (-45, Vector3.forward);
			listMissile [2].transform.rotation = dir;
			listDirMissile[2] = dir*Vector3.up;
			
			listMissile [1].GetComponent<Renderer>().enabled = true;
			listMissile [2].GetComponent<Renderer>().enabled = true;
			break;
		case 2:
			dir = Quaternion.AngleAxis (0, Vector3.forward);
			listDirMissile[0] = dir*Vector3.up;
			listMissile [0].transform.rotation = dir;
			dir = Quaternion.AngleAxis (-45, Vector3.forward);
			listDirMissile[1] = dir*Vector3.up;
			listMissile [1].transform.rotation = dir;
			dir = Quaternion.AngleAxis (45, Vector3.forward);
			listDirMissile[2] = dir*Vector3.up;
			listMissile [2].transform.rotation = dir;
			
			listMissile [0].GetComponent<Renderer>().enabled = true;
			listMissile [1].GetComponent<Renderer>().enabled = true;
			listMissile [2].GetComponent<Renderer>().enabled = true;
			break;
		}
	}
	
	void Update() {
		
		bool all = true;
		
		
		for (int i = 0; i < 3; i++) {
			
			if (listMissile [i].GetComponent<Renderer>().enabled) {
				
				Vector3 pos = listMissile [i].transform.position;
				pos += new Vector3 (listDirMissile[i].x * speed * Time.deltaTime, listDirMissile[i].y * speed * Time.deltaTime, 0);
				listMissile [i].transform.position = pos;
				
				if (listMissile [i].transform.position.y <= Screen.height)
					all = false;
			}
		}
		
		// With no missile visible, all stays true, so the reset runs every frame.
		if (all) {
			
			foreach(GameObject item in listMissile) {
				item.transform.position = transform.position;
			}
			
		}
	}
}
