using UnityEngine;

public class BonusScript : MonoBehaviour
{
	// The first four are the weapon slots of GameManagerScript.listLevelShoot
	public enum BonusType
	{
		Fire = 0,
		Arc,
		Missile,
		BigLaser,
		Shield,
		Star,
		Health,
		Mini
	}

	public BonusType type;
	public float speed;
	public Vector2 dir = new Vector2(0, -1);
	public bool inactive;

	void FixedUpdate()
	{
		if (GameManagerScript.Instance.pause)
			return;

		transform.position += new Vector3(dir.x, dir.y, 0) * speed * Time.fixedDeltaTime;

		// Destroyed once it has left the screen by the bottom or a side
		Bounds box = GetComponent<Collider>().bounds;
		if (box.max.y <= 0 || box.max.x <= 0 || box.min.x >= Screen.width)
			Destroy(gameObject);
	}
}
