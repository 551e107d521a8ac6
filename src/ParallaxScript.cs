using UnityEngine;

public class ParallaxScript : MonoBehaviour
{
	public GameObject bg; // Background node
	public GameObject elem01; // Element float node
	public GameObject elem02; // Element float node
	public GameObject elem03; // Element float node
	public GameObject elem04; // Element float node
	
	public float time; // Time of the current level
	private float scrollSpeedBG = -0.2f; // Speed Background
	private float scrollSpeedElements = 40; // Speed Elements

	// Called after Awake
	void Start()
	{
		scrollSpeedElements *= ConfigManager.Instance.MulScale.y;

		time = 0; // Set the time to zero
		ConfigManager.Instance.fixScale(transform);
		elem01.SetActive(false);
		elem02.SetActive(false);
		elem03.SetActive(false);
		elem04.SetActive(false);
	}

	// Randomize the transform
	// t > transform you want to randomize
	// yMin > yMin position
	void Randomize(Transform t, float yMin)
	{
		int x = Mathf.FloorToInt(Random.Range(0, Screen.width));
		int y = Mathf.FloorToInt(yMin + Random.Range(0, t.localScale.y));
		t.position = new Vector3( x, y, t.position.z);
		int type = Mathf.FloorToInt(Random.Range(0, 3));
		t.Rotate(Vector3.forward*type*90);
	}

	// Scroll the background each fixed step
	void FixedUpdate()
	{
		if(GameManagerScript.Instance.pause) return;

		time += Time.fixedDeltaTime; // Increase the time
		
		// Update the speed texture of the background
		float speedBG = time * scrollSpeedBG;
		bg.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, speedBG));
	}
}
