/*
 * Serializable data for enemies, edited on a prefab through EnemyInfoScript: stats, shooting
 * patterns and explosion effects. Each Shoot fires a TypeWaveShoot, and each wave spawns TypeShoot
 * bursts. EnemyScript fills the HideInInspector fields at runtime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TypeShoot {
	public int nbShoot;
	/// <summary>
	/// Moves on by the wave's angleInc after each shot, so a burst sweeps an arc.
	/// </summary>
	public float angleCur;
	[HideInInspector]
	public float nextShootTime;
}
[Serializable]
public class TypeWaveShoot {
	public int nbShoot;
	public int nbWave;
	public float angleBeg;
	public float angleInc;
	public float rateShoot;
	public float rateWave;
	public float time = 0f;				//> 0 Monster move with the laser
	public int idShoot;
	
	[HideInInspector]
	public float speedLaser = 0f;
	[HideInInspector]
	public float damageLaser = 0f;
	[HideInInspector]
	public List<TypeShoot> listShoot = new List<TypeShoot>();
	[HideInInspector]
	public string laser;
	[HideInInspector]
	public GameObject pfLaser;
	[HideInInspector]
	public Vector2 offset;
	[HideInInspector]
	public float nextWaveTime;
}
[Serializable]
public class Shoot {
	public GameObject pfLaser;
	public string laser;
	public float speedLaser = 0f;
	public float damageLaser = 0f;
	public float shootRate;
	public float firstTimeShoot;
	public Vector2 offset;
	public TypeWaveShoot waveShoot;
	[HideInInspector]
	public float nextShootTime;
}

[Serializable]
public class Boom {
	public Vector2 offset;
	public float scale = 1f;
	public float time;
	[HideInInspector]
	public bool finish = false;

	/// <summary>
	/// Copies only offset, scale and time, so each copy starts with finish false.
	/// </summary>
	public Boom clone(){
		return new Boom {scale = scale, offset = offset, time = time};
	}
}
public class EnemyInfoScript : MonoBehaviour {
	public List<Shoot> listShoot;
	public int life;
	public float speed;
	/// <summary>
	/// 0 marks a normal enemy. Above 0, EnemyScript plays clips named "Boss"+(boss-1)+state.
	/// </summary>
	public int boss;
	public List<Boom> listBoom;
	public int score;
	public int damageCollision;
}
