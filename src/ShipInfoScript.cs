/*
 * Holds per-ship tuning read from a prefab by ShipScript and ShieldScript: life, speed, touch dead
 * zone, shield life and one list of shot levels per weapon. Each level lists the offset, angle and
 * scale of every bullet.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShootShip
{
	public Vector2 offset;
	public float angle;
	public float scale = 1.0f;
}

[System.Serializable]
public class TypeShootShip
{
	public float speed;
	public GameObject pfLaser;
	public string laser;
	public float damage;
	public float rate;
	public bool aoe;
	public float distMaxAoe;
	
	
	
	public List<ShootShip> listShoot;
}

public class ShipInfoScript : MonoBehaviour
{
	public float life;
	public float shootRate;
	public float speed;
	
	public Vector2 zoneTouchNeutral;
	public float offsetVertical;

	
	public List<TypeShootShip> listFireShoot;
	public List<TypeShootShip> listArcShoot;
	public List<TypeShootShip> listMissileShoot;
	public List<TypeShootShip> listBigLaserShoot;

	
	public List<TypeShootShip> listMiniShoot;

	public float lifeShield;
	
	public float lifeBonus;
}
