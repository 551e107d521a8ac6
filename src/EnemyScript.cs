/*
 * Each fixed step that is not paused does several things. It counts down shoot timers and turns
 * each due Shoot into a fresh copy of its wave. It fires shots from the active waves and ends the
 * red hit flash. It advances the enemy through listMvt and drags its big lasers along. damageEnemy
 * applies damage scaled by the attack upgrade, switches boss sprite states and, on death, spawns
 * booms, awards score and destroys the enemy with its lasers. OnTriggerEnter turns laser hits into
 * damage, including area damage to nearby enemies.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Enemy's life is decreased by the damage taken. For a boss, the sprite shows the different states
 * of the enemy.
 * 
 * Each enemy could have a list of different movement. And when the first movment is finish, it moves to the
 * secund movment and so on.
 * 
 */
public class EnemyScript : MonoBehaviour {
	/// <summary>
	/// Seconds the red hit flash lasts.
	/// </summary>
	private const float TIME_RED = 0.1f;
	public GameObject prefabEnemyInfo;
	public GameObject generatorBoom;
	public GameObject explosion;
	
	public EnemyInfoScript enemyInfo;
	public GameObject atlas;	//To destroy in the expose action
	/// <summary>
	/// Actions run in order. The enemy is destroyed when the last one finishes, or at once if the
	/// list is empty.
	/// </summary>
	public List<IAction> listMvt = new List<IAction>();
	private List<Shoot> listShoot = new List<Shoot>();
	private List<TypeWaveShoot> listTypeWaveShoot = new List<TypeWaveShoot>();
	private List<GameObject> listBigLaser = new List<GameObject>();
	
	private tk2dSprite sprite;
	private int idMvt;
	private float life;
	private int stateLife;
	private float nbLifeState;	//For a boss (Boss has 3 famely sprite) => Life / 3
	private tk2dAnimatedSprite anim;
	
	private float timeRedCur;
	public bool isInactive = false;

	public GameObject pfExplosion;
	public GameObject pfLaser;

	void Awake(){
		anim = GetComponent<tk2dAnimatedSprite>();
		sprite = GetComponent<tk2dSprite>();
		enemyInfo = prefabEnemyInfo.GetComponent<EnemyInfoScript>();
		// The thirds in nbLifeState are taken of the scaled life and decide the boss sprite state.
		life = enemyInfo.life * GameManagerScript.Instance.getRatio().ratioLifeEnemy;
		nbLifeState = life/3;
		stateLife = 0;
		// -1 means no movement has started yet, so FixedUpdate inits the first one at the current
		// position.
		idMvt = -1;
		timeRedCur = 0;
		ConfigManager.Instance.fixScale(transform);

		foreach(Shoot s in enemyInfo.listShoot)
		{
			Shoot shoot = new Shoot();
			shoot.damageLaser = s.damageLaser;
			shoot.laser = s.laser;
			shoot.pfLaser = s.pfLaser;
			shoot.offset = s.offset;
			shoot.shootRate = s.shootRate;
			shoot.speedLaser = s.speedLaser;
			shoot.waveShoot = s.waveShoot;
			shoot.firstTimeShoot = s.firstTimeShoot;
			// nextShootTime counts up toward shootRate from a negative start, so the first volley
			// comes after firstTimeShoot+shootRate seconds. For example, 1 and 2 give 3 seconds.
			// waveShoot is shared, but it is copied into a new wave when fired.
			shoot.nextShootTime = - s.firstTimeShoot;
			listShoot.Add(shoot);
		}
	}
	
	void FixedUpdate(){
		if(GameManagerScript.Instance.pause)
		{
			return;
		}
		
		//List Wave shoot
		List<TypeWaveShoot> listWaveToRemove = new List<TypeWaveShoot>();
		foreach(TypeWaveShoot wave in listTypeWaveShoot)
		{
			//New wave
			if(wave.nbWave > 0 && wave.nextWaveTime <= 0)
			{
				TypeShoot shoot = new TypeShoot();
				shoot.nbShoot = wave.nbShoot;
				shoot.angleCur = wave.angleBeg;
				wave.listShoot.Add(shoot);
				wave.nbWave--;
				wave.nextWaveTime = wave.rateWave;
			}
			else
			{
				wave.nextWaveTime -= Time.fixedDeltaTime;
			}
			
			//List Shoot
			List<TypeShoot> listShootToRemove = new List<TypeShoot>();
			foreach(TypeShoot shoot in wave.listShoot)
			{
				shoot.nextShootTime -= Time.fixedDeltaTime;
				// The while loop can fire several shots in one step when rateShoot is shorter than
				// the step. Adding rateShoot keeps the leftover time: with rateShoot 0.01 and a
				// 0.02 step, two shots fire per step.
				while(shoot.nbShoot > 0 && shoot.nextShootTime <= 0)
				{
					Vector3 pos;
					pos.x = transform.position.x + ConfigManager.Instance.MulScale.x * wave.offset.x;
					pos.y = transform.position.y + ConfigManager.Instance.MulScale.y * wave.offset.y;
					pos.z = transform.position.z - 0.01f;
					GameObject lzr = null;
					// When time is above 0, one lasting big laser exists per idShoot. A later shot
					// with that id reuses it and refreshes its time and damage instead of spawning
					// another.
					if(wave.time > 0)
					{
						BigLaserScript bigLaser = null;
						foreach(GameObject obj in listBigLaser)
						{
							bigLaser = obj.GetComponentInChildren<BigLaserScript>();
							if(bigLaser.idShoot == wave.idShoot)
							{
								lzr = obj;
								break;
							}
						}
						if(!lzr)
						{
							lzr = Instantiate(wave.pfLaser, pos, Quaternion.AngleAxis(shoot.angleCur, Vector3.forward)) as GameObject;
							bigLaser = lzr.GetComponentInChildren<BigLaserScript>();
							bigLaser.idShoot = wave.idShoot;
							listBigLaser.Add(lzr);
						}
						bigLaser = lzr.GetComponentInChildren<BigLaserScript>();
						bigLaser.time = wave.time;
						bigLaser.damage = wave.damageLaser;
					}
					else
					{
						if(wave == null || shoot == null || wave.pfLaser == null)
						{
							Debug.Log("wave="+wave+" shoot="+shoot+" wave.pfLaser="+wave.pfLaser);
						}
						// The laser's direction is rotated by angleCur. Speed and damage replace
						// the prefab's values only when non-zero, and speed is scaled by the
						// vertical MulScale.
						lzr = GameObject.Instantiate(wave.pfLaser) as GameObject;
						lzr.transform.position = pos;
						lzr.transform.rotation = Quaternion.AngleAxis(shoot.angleCur, Vector3.forward);
						LaserScript script = lzr.GetComponent<LaserScript>();
						Quaternion q = Quaternion.AngleAxis (shoot.angleCur, Vector3.forward);
						script.dir = q * new Vector3(script.dir.x, script.dir.y, 0);
						if(wave.speedLaser != 0)
						{
							script.speed = wave.speedLaser * ConfigManager.Instance.MulScale.y;
						}
						if(wave.damageLaser != 0)
						{
							script.damage = wave.damageLaser;
						}
					}
					shoot.angleCur += wave.angleInc;
					shoot.nbShoot--;
					shoot.nextShootTime += wave.rateShoot;
					
					if(shoot.nbShoot <= 0)
					{
						listShootToRemove.Add(shoot);
					}
				}
			}
			//Remove the list of shoot finish
			foreach(TypeShoot shoot in listShootToRemove)
			{
				wave.listShoot.Remove(shoot);
			}
			listShootToRemove.Clear();
			
			//Remove the wave finish
			if(wave.nbWave == 0 && wave.listShoot.Count == 0)
			{
				listWaveToRemove.Add(wave);
			}
		}
		foreach(TypeWaveShoot waveShoot in listWaveToRemove)
		{
			listTypeWaveShoot.Remove(waveShoot);
		}
		listWaveToRemove.Clear();
		
		//Shoot
		foreach(Shoot s in listShoot)
		{
			// When the counter reaches shootRate, the pattern is copied into a new wave and the
			// counter resets to 0. The copy keeps the spawned wave's countdowns off the shared
			// data.
			if(s.nextShootTime >= s.shootRate)
			{
				TypeWaveShoot ws = new TypeWaveShoot();
				ws.angleBeg = s.waveShoot.angleBeg;
				ws.angleInc = s.waveShoot.angleInc;
				ws.nbShoot = s.waveShoot.nbShoot;
				ws.nbWave = s.waveShoot.nbWave;
				ws.rateShoot = s.waveShoot.rateShoot;
				ws.rateWave = s.waveShoot.rateWave;
				ws.time = s.waveShoot.time;
				ws.idShoot = s.waveShoot.idShoot;
				ws.laser = s.laser;
				ws.pfLaser = s.pfLaser;
				ws.offset = s.offset;
				ws.speedLaser = s.speedLaser;
				ws.damageLaser = s.damageLaser;
				this.listTypeWaveShoot.Add(ws);
				s.nextShootTime = 0;
			}
			else
			{
				s.nextShootTime += Time.fixedDeltaTime;
			}
		}
		
		//Get the color
		if(sprite.color == Color.red)
		{
			timeRedCur += Time.fixedDeltaTime;
			if(timeRedCur > TIME_RED)
			{
				sprite.color = Color.white;
				timeRedCur = 0;
			}
		}
		
		//Movment
		if(listMvt.Count != 0 && idMvt < listMvt.Count)
		{
			if(idMvt == -1)
			{
				idMvt = 0;
				listMvt[idMvt].init(transform.position);
			}
			Vector3 lastPos = transform.position;
			Vector3 pos = listMvt[idMvt].move(ConfigManager.Instance.MulScale.y * enemyInfo.speed * Time.fixedDeltaTime);
			pos.z = -2.0f;
			transform.position = pos;
			//MOVE the laser with the Monster
			List<GameObject> listObjToRemove = new List<GameObject>();
			// Big lasers follow the enemy's displacement. Their time only counts down here, so
			// they expire only while movement runs.
			foreach(GameObject bigLaser in listBigLaser)
			{
				bigLaser.transform.position += transform.position - lastPos;
				BigLaserScript script = bigLaser.GetComponentInChildren<BigLaserScript>();
				script.time -= Time.fixedDeltaTime;
				if(script.time <= 0)
				{
					listObjToRemove.Add(bigLaser);
				}
			}
			foreach(GameObject obj in listObjToRemove)
			{
				listBigLaser.Remove(obj);
				Destroy(obj);
			}

			// When the last movement finishes, the enemy, its big lasers and its atlas are
			// destroyed.
			if(listMvt[idMvt].isFinished())
			{
				idMvt++;
				if(idMvt == listMvt.Count)
				{
					foreach(GameObject obj in listBigLaser)
					{
						Destroy(obj);
					}
					Destroy(this.gameObject);
					if(atlas)
					{
						Destroy(atlas);
					}
				}
				else
				{
					listMvt[idMvt].init(transform.position);
				}
			}
		}
		else if(listMvt.Count == 0)		//No movement => destroy
		{
			Destroy(this.gameObject);
		}
	}
	
	public void damageEnemy(float damage)
	{
		// Stops a second death in the same frame, since Destroy only takes effect later and
		// another hit can still arrive.
		if(life <= 0)
		{
			return;
		}
		// Damage is multiplied by the attack ratio picked by the current attack upgrade level.
		life -= damage * GameManagerScript.Instance.listRatioUp.attack[GameManagerScript.Instance.levelUp[(int)UpgradeType.Attack]];
		sprite.color = Color.red;

		if(enemyInfo.boss > 0 && life > 0)
		{
			// The state is the number of lost thirds. With life 300 and nbLifeState 100, life 150
			// gives 2-1=1. Full life would give -1, hence the clamp to 0.
			int newState = 2 - Mathf.FloorToInt(life / nbLifeState);
			if(newState < 0)
			{
				newState = 0;
			}
			// Each state change spawns a boom generator with cloned booms and plays the clip for
			// the new state.
			if(newState != stateLife)
			{
				Vector3 pos = transform.position;
				pos.z -= 0.01f;
				GameObject gen = Instantiate(generatorBoom, pos, Quaternion.identity) as GameObject;
				GeneratorBoomScript script = gen.GetComponent<GeneratorBoomScript>();
				foreach(Boom boom in enemyInfo.listBoom)
				{
					script.listBoom.Add(boom.clone());
				}
				stateLife = newState;
				anim.Play("Boss"+(enemyInfo.boss - 1)+stateLife);
			}
		}

		if(life <= 0)
		{
			GameObject gen = Instantiate(generatorBoom, transform.position, Quaternion.identity) as GameObject;
			GeneratorBoomScript script = gen.GetComponent<GeneratorBoomScript>();
			foreach(Boom boom in enemyInfo.listBoom)
			{
				script.listBoom.Add(boom.clone());
			}
			foreach(GameObject obj in listBigLaser)
			{
				Destroy(obj);
			}
			Destroy(this.gameObject);
			if(atlas)
			{
				Destroy(atlas);
				Resources.UnloadUnusedAssets();
			}
			// Score goes to the stage and the total. Killing a boss clears bossIsActive.
			GameManagerScript.Instance.Score += enemyInfo.score;
			ManagerScript.Instance.killEnemy();
			ManagerScript.Instance.increaseTotalScore(enemyInfo.score);
			if(enemyInfo.boss > 0)
			{
				GameManagerScript.Instance.bossIsActive = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		LaserScript script = other.gameObject.GetComponent<LaserScript>();
		if(!script)
		{
			return;
		}
		
		// Both branches apply the direct damage. An aoe laser also spawns an explosion and damages
		// other enemies in range.
		if(!script.aoe)
		{
			damageEnemy(script.damage);
		}
		else
		{
			damageEnemy(script.damage);
			//Aoe => damage other enemy
			if(pfExplosion == null)
			{
				return;
			}
			GameObject obj = Instantiate(pfExplosion, script.transform.position, Quaternion.identity) as GameObject;
			// The explosion's scale grows in proportion to distMaxAoe, adjusted by Mul and
			// MulScale.
			obj.transform.localScale = new Vector3(script.distMaxAoe /(ConfigManager.Instance.Mul * 48) * ConfigManager.Instance.MulScale.x, script.distMaxAoe /(ConfigManager.Instance.Mul * 48) * ConfigManager.Instance.MulScale.y, 1);
			GameObject[] listEnemy = GameObject.FindGameObjectsWithTag("Enemy");
			foreach(GameObject e in listEnemy)
			{
				if(e != this.gameObject)
				{
					EnemyScript enemy = e.GetComponent<EnemyScript>();
					if(enemy)
					{
						float distance = Vector3.Distance(script.transform.position, e.transform.position);
						
						if(distance < script.distMaxAoe * ConfigManager.Instance.MulScale.x)
						{
							// Splash damage falls off linearly to zero at the edge. With radius
							// 100 and distance 25, a target takes 75% of the damage.
							enemy.damageEnemy(script.damage * ((script.distMaxAoe * ConfigManager.Instance.MulScale.x - distance) / (script.distMaxAoe * ConfigManager.Instance.MulScale.x)));
						}
					}
				}
			}
		}
		Destroy(other.gameObject);
	}
}
