using UnityEngine;

/*
 * A continuous beam: while it overlaps, the player's beam damages the enemies and an enemy's
 * beam (layer LaserEnemy) damages the ship, or wears its shield while it is up, damage per
 * second of contact.
 */
public class BigLaserScript : MonoBehaviour
{
	public int idShoot;
	public float time;
	public float damage;

	void OnTriggerStay(Collider other)
	{
		if (GameManagerScript.Instance.pause)
			return;

		if (gameObject.layer == LayerMask.NameToLayer("LaserEnemy"))
		{
			ShipScript ship = other.gameObject.GetComponent<ShipScript>();
			float hit = damage * GameManagerScript.Instance.getRatio().ratioDamageEnemy * Time.fixedDeltaTime;
			if (ship != null && ship.shieldIsActive)
			{
				Vector3 dir = transform.rotation * -Vector3.up;
				ship.shield.GetComponent<ShieldScript>().damage(hit, transform.position, new Vector2(dir.x, dir.y));
			}
			else if (ship != null && ship.invincibleTime <= 0)
				ship.damagePlayer(hit);
		}
		else
		{
			EnemyScript enemy = other.gameObject.GetComponent<EnemyScript>();
			if (enemy != null)
				enemy.damageEnemy(damage * Time.fixedDeltaTime);
		}
	}
}
