/*
 * While the mouse button is held over this object's collider, sends the hit texture coordinate to
 * its material and restarts a timer that ramps the collision alpha from 0 to 1 over maxTime.
 */
using UnityEngine;

public class TestScript : MonoBehaviour {
	
	private float time = 0;
	public float maxTime = 0.5f;

	// Use this for initialization
	void Start () {
		time = maxTime;
	}

	void FixedUpdate() {
		if (time < maxTime) {

		time += Time.fixedDeltaTime;
		GetComponent<Renderer>().material.SetFloat("m_CollisionAlpha", time/maxTime);
		}

		if (Input.GetMouseButton (0)) {
						Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
						RaycastHit hit;
						if (GetComponent<Collider>().Raycast (ray, out hit, 100f)) {
								GetComponent<Renderer>().material.SetVector ("_Collision", new Vector4 (hit.textureCoord.x, hit.textureCoord.y));
				time = 0;
						}
				}
	}
}
