using UnityEngine;

public class MissileScript : MonoBehaviour
{
	public float speedTrail;

	// Called each frame
	void Update()
	{
		// Change the offset of the texture
		GetComponent<Renderer>().material.SetFloat("_dt", Time.fixedTime*speedTrail);
	}
}
