/*
 * Controls the player ship: it rises in from below (Intro), is steered and fires in Game, then
 * slides to the screen's horizontal centre and leaves upward in Extro, which requests the end
 * score. FixedUpdate, skipped while paused, handles the red hit tint and the invincibility blink,
 * then dispatches on state. Firing reads the shared per-slot levels in
 * GameManagerScript.Instance.listLevelShoot: slots below 4 are chosen by BonusScript.BonusType
 * values and slots 4 and 5 belong to the two minis. OnTriggerEnter routes hits to damagePlayer or,
 * while shieldIsActive, to the shield's ShieldScript, and applies bonuses.
 */
using UnityEngine;
using System.Collections;

public class ShipScript : MonoBehaviour
{
	public enum ShipState {
		Game,
		Intro,
		Extro
	}
	
	/// <summary>
	/// Fire slots: four weapon slots plus up to two mini slots; this sizes nextShootTime.
	/// </summary>
	private const int NB_MAX_SHOOT = 6;
	/// <summary>
	/// Seconds the red hit tint stays before FixedUpdate restores white.
	/// </summary>
	private const float TIME_RED = 0.1f;
	
	public GameObject explosion;
	
	public GameObject prefabShipInfo;
	public GameObject shield;
	public GameObject trail;
	
	public GameObject[] mini = new GameObject[2];
	/// <summary>
	/// Active minis, 0 to 2; GameUpdate fires only slots below 4 + nbMini.
	/// </summary>
	private int nbMini;
	
	public AudioClip sndBonus;
	public AudioClip sndStar;
	
	public GameObject bigLaser;
	private ShipInfoScript shipInfo;
	private float life;
	private float lifeMax;
	private tk2dAnimatedSprite anim;
	private ShipState state;
	/// <summary>
	/// Counts down each step; while above 0, collisions deal no damage and the ship blinks.
	/// </summary>
	public float invincibleTime;
	public bool noShoot;
	
	/// <summary>
	/// Set by a BigLaser bonus so an already visible big laser takes the new level's damage and
	/// scale on its next shot.
	/// </summary>
	private bool changeBigLaser;
	
	/// <summary>
	/// (-1, -1) means no touch is held; otherwise it is the drag anchor for relative movement.
	/// </summary>
	private Vector2 lastTouch = new Vector2(-1, -1);
	/// <summary>
	/// Displacement still to apply; GameUpdate consumes at most one step of ship speed per fixed
	/// step.
	/// </summary>
	private Vector2 move = new Vector2();
	
	/// <summary>
	/// Remaining cooldown for each fire slot.
	/// </summary>
	private float[] nextShootTime = new float[NB_MAX_SHOOT];

	public bool shieldIsActive;
	
	public float speedTrail;
	
	private HudScript hs;
	
	private float timeRedCur;
	private bool isDead;



	private float dtTrail;

	private void Awake ()
	{
		ConfigManager.Instance.fixScale(transform);
		shield.SetActiveRecursively(false);
		bigLaser.SetActiveRecursively(false);
		
		mini[0].SetActiveRecursively(false);
		mini[1].SetActiveRecursively(false);
		nbMini = 0;
		
		state = ShipState.Intro;
		invincibleTime = 3.0f;
		timeRedCur = 0;
		
		changeBigLaser = false;
		
		((MeshCollider)GetComponent<Collider>()).convex = false;
		((MeshCollider)GetComponent<Collider>()).convex = true;
	}
	
	/// <summary>
	/// Shooting is blocked in Intro and Extro and allowed in Game.
	/// </summary>
	public void setState (ShipState s)
	{
		state = s;
		if (state == ShipState.Intro || state == ShipState.Extro) {
			noShoot = true;
		} else {
			noShoot = false;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<tk2dAnimatedSprite>();
		shipInfo = prefabShipInfo.GetComponent<ShipInfoScript>();
		
		// Base ship life times the life upgrade ratio at the current Life upgrade level.
		lifeMax = shipInfo.life * GameManagerScript.Instance.listRatioUp.life[GameManagerScript.Instance.levelUp[(int)UpgradeType.Life]];
		life = lifeMax;
		
		GameObject hud = GameObject.FindGameObjectWithTag("HUD");
		hs = hud.GetComponent<HudScript>();
	}
	
	void FixedUpdate ()
	{
		if (GameManagerScript.Instance.pause) {
			return;
		}
		
		if (anim.color == Color.red) {
			timeRedCur += Time.fixedDeltaTime;
			if (timeRedCur > TIME_RED) {
				anim.color = Color.white;
				timeRedCur = 0;
			}
		}
		
		//INVINCIBLE
		if (invincibleTime > 0) {
			invincibleTime -= Time.fixedDeltaTime;
			// d = floor(t*10) % 4 hides the ship for 0.2 s, then shows it for 0.2 s; t = 2.75
			// gives 27 % 4 = 3 (hidden), t = 2.55 gives 1 (shown). Renderers are switched only
			// when their state differs.
			int d = Mathf.FloorToInt(invincibleTime * 10) % 4;
			
			if (d >= 2 && GetComponent<Renderer>().enabled) {
				GetComponent<Renderer>().enabled = false;
				trail.GetComponent<Renderer>().enabled = false;
			} else if (d < 2 && !GetComponent<Renderer>().enabled) {
				GetComponent<Renderer>().enabled = true;
				trail.GetComponent<Renderer>().enabled = true;
			}
		}
		
		trail.GetComponent<Renderer>().material.SetFloat("_dt", Time.fixedTime * speedTrail);
			
		
		
		switch (state) {
		case ShipState.Game :
			GameUpdate();
			break;
		case ShipState.Intro :
			IntroUpdate();
			break;
		case ShipState.Extro :
			ExtroUpdate();
			break;
		default:
			break;
		}
	}
	
	private void ExtroUpdate ()
	{
		// The exact-centre test relies on the clamps below, which snap x to the centre instead of
		// overshooting.
		if (transform.position.x == Screen.width / 2) {
			transform.Translate(new Vector3(0, shipInfo.speed * Time.fixedDeltaTime * ConfigManager.Instance.MulScale.y));
			
			// The end score is requested once the ship is 50 scaled units above the top of the
			// screen.
			if (transform.position.y > Screen.height + (50 * ConfigManager.Instance.Mul)) {
				GameManagerScript.Instance.showEndScore(true);
			}
		} else {
			Vector3 dir = new Vector3(Screen.width / 2 - transform.position.x, 0);
			dir.Normalize();
			
			transform.Translate(shipInfo.speed * Time.fixedDeltaTime * ConfigManager.Instance.MulScale.x * dir);
			
			if (dir.x > 0) {
				if (transform.position.x > Screen.width / 2) {
					transform.position = new Vector3(Screen.width / 2, transform.position.y, transform.position.z);
				}
			} else if (dir.x < 0) {
				if (transform.position.x < Screen.width / 2) {
					transform.position = new Vector3(Screen.width / 2, transform.position.y, transform.position.z);
				}
			}
		}
		

	}
	
	private void IntroUpdate ()
	{
		transform.Translate(new Vector3(0, shipInfo.speed * Time.fixedDeltaTime * ConfigManager.Instance.MulScale.y));
		
		// Once above the threshold the ship snaps back to it and play begins.
		if (transform.position.y > 50 * ConfigManager.Instance.MulScale.y) {
			transform.position = new Vector3(transform.position.x, 50 * ConfigManager.Instance.Mul, transform.position.z);
			state = ShipState.Game;
		}
	}
	
	private void GameUpdate ()
	{
		// Without a touch the target stays at the ship's own position.
		Vector3 targetPos = transform.position;
		
		bool touch = false;
		if (Input.GetMouseButton(0)) {
			targetPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			touch = true;
		}
		
		Vector3 posS = transform.position;
		
		//test déplacement
		if (move.x != 0 || move.y != 0) {
			// The step covers speed*dt, scaled per axis. If it is longer than the remaining move,
			// only the remainder is applied and move is cleared: move (0,3) with a step of 5 moves
			// 3 and stops.
			Vector2 m = new Vector2(move.normalized.x * ConfigManager.Instance.MulScale.x, move.normalized.y * ConfigManager.Instance.MulScale.y) * shipInfo.speed * Time.fixedDeltaTime;
			if (m.sqrMagnitude > move.sqrMagnitude) {
				m = move;
				move = Vector2.zero;
			} else {
				move = move - m;
			}
			posS += new Vector3(m.x, m.y, 0);	
			// Keep the ship on screen with a half-collider margin; the top limit is 90% of the
			// screen height.
			if (posS.x - GetComponent<Collider>().bounds.size.x / 2 < 0) {
				posS.x = GetComponent<Collider>().bounds.size.x / 2;
			}
			if (posS.x + GetComponent<Collider>().bounds.size.x / 2 > Screen.width) {
				posS.x = Screen.width - GetComponent<Collider>().bounds.size.x / 2;
			}
			if (posS.y - GetComponent<Collider>().bounds.size.y / 2 < 0) {
				posS.y = GetComponent<Collider>().bounds.size.y / 2;
			}
				
			if (posS.y + GetComponent<Collider>().bounds.size.y / 2 > Screen.height - (Screen.height * 10 / 100)) {
				posS.y = (Screen.height - (Screen.height * 10 / 100)) - GetComponent<Collider>().bounds.size.y / 2;
			}
			
			transform.position = posS;
		}
		
		if (touch) {
			// Relative mode: a drag beyond the neutral zone adds the finger's travel to move and
			// re-anchors, so small jitter is ignored.
			if (!GameManagerScript.Instance.moveType) {
				if (lastTouch.x == -1 && lastTouch.y == -1) {
					lastTouch = targetPos;	
				} else if (Mathf.Abs(targetPos.x - lastTouch.x) > shipInfo.zoneTouchNeutral.x * ConfigManager.Instance.MulScale.x || Mathf.Abs(targetPos.y - lastTouch.y) > shipInfo.zoneTouchNeutral.y * ConfigManager.Instance.MulScale.y) {
					move += new Vector2(targetPos.x, targetPos.y) - lastTouch;
					lastTouch = targetPos;
				}
				
				// A finger resting on the ship adds one unscaled step of upward movement each
				// step.
				if (Mathf.Abs(targetPos.x - transform.position.x) < GetComponent<Collider>().bounds.size.x / 2) {
					if (Mathf.Abs(targetPos.y - transform.position.y) < GetComponent<Collider>().bounds.size.y / 2) {
						move.y += shipInfo.speed * Time.fixedDeltaTime;
					}	
				}
			} else {
				
				// Absolute mode: touches on the pause button or the bomb are ignored so pressing
				// them never moves the ship.
				if (targetPos.x >= hs.btnPause.gameObject.transform.position.x - hs.btnPause.gameObject.GetComponent<Collider>().bounds.size.x / 2 && targetPos.y >= hs.btnPause.gameObject.transform.position.y - hs.btnPause.gameObject.GetComponent<Collider>().bounds.size.y / 2 && targetPos.x <= hs.btnPause.gameObject.transform.position.x + hs.btnPause.gameObject.GetComponent<Collider>().bounds.size.x / 2 && targetPos.y <= hs.btnPause.gameObject.transform.position.y + hs.btnPause.gameObject.GetComponent<Collider>().bounds.size.y / 2) {
					
				} else if (targetPos.x >= hs.bomb.gameObject.transform.position.x - hs.bomb.gameObject.GetComponent<Collider>().bounds.size.x / 2 && targetPos.y >= hs.bomb.gameObject.transform.position.y - hs.bomb.gameObject.GetComponent<Collider>().bounds.size.y / 2 && targetPos.x <= hs.bomb.gameObject.transform.position.x + hs.bomb.gameObject.GetComponent<Collider>().bounds.size.x / 2 && targetPos.y <= hs.bomb.gameObject.transform.position.y + hs.bomb.gameObject.GetComponent<Collider>().bounds.size.y / 2) {
					
				} else {
					// Otherwise each axis heads toward the finger, shifted by offsetVertical so
					// the ship sits away from the finger, but only outside the neutral zone; move
					// is replaced, not added to.
					if (Mathf.Abs(targetPos.x - transform.position.x) > shipInfo.zoneTouchNeutral.x * ConfigManager.Instance.MulScale.x) {
						move.x = targetPos.x - transform.position.x;
					}
					targetPos.y += -shipInfo.offsetVertical * ConfigManager.Instance.MulScale.y;
					if (Mathf.Abs(targetPos.y - transform.position.y) > shipInfo.zoneTouchNeutral.y * ConfigManager.Instance.MulScale.y) {
						move.y = targetPos.y - transform.position.y;
					}
				}
			}
		} else {
			// Releasing clears the anchor so the next touch starts a fresh drag without a jump.
			lastTouch = new Vector2(-1, -1);	
		}
		
		
		//try to shoot
		for (int i = 0; i < NB_MAX_SHOOT && !noShoot; i ++) {
			if (i >= 4 + nbMini) {
				break;
			}
			
			// A negative level means the slot's weapon is switched off.
			if (GameManagerScript.Instance.listLevelShoot[i] < 0) {
				continue;
			}
			
			// Firing adds rate rather than setting it, so overshoot carries over: rate 0.2 fired
			// at -0.01 leaves 0.19.
			if (nextShootTime[i] <= 0) {
				
				bool isBigLaser = false;
				TypeShootShip tss = null;
				if (i < 4) {
					switch (i) {
					case (int)BonusScript.BonusType.Arc:
						tss = shipInfo.listArcShoot[GameManagerScript.Instance.listLevelShoot[i]];
						break;
					case (int)BonusScript.BonusType.Fire:
						tss = shipInfo.listFireShoot[GameManagerScript.Instance.listLevelShoot[i]];
						break;
					case (int)BonusScript.BonusType.Missile:
						tss = shipInfo.listMissileShoot[GameManagerScript.Instance.listLevelShoot[i]];
						break;
					case (int)BonusScript.BonusType.BigLaser:
						tss = shipInfo.listBigLaserShoot[GameManagerScript.Instance.listLevelShoot[i]];
						isBigLaser = true;
						break;
					}
					
				} else {
					// Mini slots take listMiniShoot by slot (i - 4), not by level.
					tss = shipInfo.listMiniShoot[i - 4];
				}
				
				foreach (ShootShip ss in tss.listShoot) {
					// The big laser is not spawned: the persistent bigLaser object is switched on
					// once, then updated only when changeBigLaser is set. Each list entry repeats
					// this, so the last entry's scale wins.
					if (isBigLaser) {
						if (!bigLaser.active) {
							bigLaser.SetActiveRecursively(true);
							
							BigLaserScript bls = bigLaser.GetComponentInChildren<BigLaserScript>();
							bls.damage = tss.damage;
							
							bigLaser.transform.localScale = new Vector3(ss.scale, ss.scale, 1.0f);
						} else {
							if (changeBigLaser) {
								BigLaserScript bls = bigLaser.GetComponentInChildren<BigLaserScript>();
								bls.damage = tss.damage;
								
								bigLaser.transform.localScale = new Vector3(ss.scale, ss.scale, 1.0f);
							}
						}
					} else {
						// dir = r * up, so angle 0 fires straight up and 90 points left.
						Quaternion r = Quaternion.AngleAxis(ss.angle, Vector3.forward);
						
						GameObject go;
						if (i < 4) {
							// Offsets scale per axis; mini shots start from their own drone.
							go = Instantiate(tss.pfLaser, transform.position + new Vector3(ss.offset.x * ConfigManager.Instance.MulScale.x, ss.offset.y * ConfigManager.Instance.MulScale.y, 0), r) as GameObject;
						} else {
							go = Instantiate(tss.pfLaser, mini[i - 4].transform.position + new Vector3(ss.offset.x * ConfigManager.Instance.MulScale.x, ss.offset.y * ConfigManager.Instance.MulScale.y, 0), r) as GameObject;
						}
						
						LaserScript ls = go.GetComponent<LaserScript>();
						ls.damage = tss.damage;
						ls.speed = tss.speed * ConfigManager.Instance.MulScale.y;
						
						ls.dir = r * Vector3.up;
						ls.aoe = tss.aoe;
						ls.distMaxAoe = tss.distMaxAoe;
						go.transform.localScale *= ss.scale;
					}
				}
				
				nextShootTime[i] += tss.rate;
			} else {
				nextShootTime[i] -= Time.fixedDeltaTime;	
			}
		}
	}
	
	public void damagePlayer (float damage)
	{
	    SoundManager.Instance.vibrate();
		// Incoming damage is scaled by the defense upgrade ratio, and life is clamped at 0.
		life -= damage * GameManagerScript.Instance.listRatioUp.defense[GameManagerScript.Instance.levelUp[(int)UpgradeType.Defense]];
		if (life < 0) {
			life = 0;
		}
		
		hs.setEnergy(life / lifeMax);
		
		anim.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		
		// Destroy takes effect at the end of the frame, so isDead keeps a second hit in the same
		// frame from calling loseLife again.
		if (life <= 0.0f && !isDead) {
			GameObject.Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
			
			GameManagerScript.Instance.loseLife();
			
			isDead = true;
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
        Debug.Log("Ship TriggerEnter :"+other.name+" | tag : "+other.gameObject.tag);
		// While the shield is on, everything except Bonus-tagged objects goes to the shield
		// instead.
		if (shieldIsActive && other.gameObject.tag != "Bonus") {
			ShieldScript ss = shield.GetComponent<ShieldScript>();
			ss.OnTriggerEnter(other);
			return;
		}
		
		if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "ColliderBoss") {
			EnemyScript es = other.gameObject.GetComponent<EnemyScript>();
			if (es != null) {	
				// isInactive marks an enemy already handled, so a repeated contact neither damages
				// again nor kills it twice.
				if (es.isInactive) {
					return;
				}
				es.isInactive = true;
				es.damageEnemy(10000);
				
				
				if (invincibleTime <= 0) {
					damagePlayer(es.enemyInfo.damageCollision * GameManagerScript.Instance.getRatio().ratioDamageEnemy);
				}		
			} else {
				// An Enemy-tagged object without EnemyScript deals 10000, and this path is not
				// gated by invincibility.
				damagePlayer(10000);
			}
			

		} else if (other.gameObject.layer == LayerMask.NameToLayer("LaserEnemy")) {
			LaserScript ls = other.gameObject.GetComponent<LaserScript>();
			
			if (!ls) {
				return;
			}
			
			if (ls.isInactive) {
				return;
			}
			// Same guard as for enemies, so one laser cannot hit twice before it is destroyed.
			ls.isInactive = true;
			
			if (invincibleTime <= 0) {
				damagePlayer(ls.damage * GameManagerScript.Instance.getRatio().ratioDamageEnemy);
			}
			

			Destroy(other.gameObject);
		} else if (other.gameObject.layer == LayerMask.NameToLayer("Bonus")) {
			BonusScript bs = other.gameObject.GetComponent<BonusScript>();
			if (bs.inactive) {
				return;
			}
			bs.inactive = true;
			
			// The bonus type cast to int is the same slot index GameUpdate fires from.
			int slot = (int)bs.type;
			
			switch (bs.type) {
			case BonusScript.BonusType.Missile :
				resetCollider();
				// The level rises only while the next level is below the bought upgrade level,
				// then it is capped to the list's last entry. Missile leaves other weapons on;
				// Arc, Fire and BigLaser each set the other two to -1.
				if (GameManagerScript.Instance.listLevelShoot[slot] + 1 < GameManagerScript.Instance.GetLevelUp(UpgradeType.Power_Missile)) {
					GameManagerScript.Instance.listLevelShoot[slot]++;
					if (GameManagerScript.Instance.listLevelShoot[slot] >= shipInfo.listMissileShoot.Count) {
						GameManagerScript.Instance.listLevelShoot[slot] = shipInfo.listMissileShoot.Count - 1;
					}
					bigLaser.SetActiveRecursively(false);
					
					hs.setHudShoot(bs.type, GameManagerScript.Instance.listLevelShoot[slot]);
				}
				
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			case BonusScript.BonusType.Arc:
				resetCollider();
				if (GameManagerScript.Instance.listLevelShoot[slot] + 1 < GameManagerScript.Instance.GetLevelUp(UpgradeType.Power_Arc)) {
					GameManagerScript.Instance.listLevelShoot[slot]++;
					if (GameManagerScript.Instance.listLevelShoot[slot] >= shipInfo.listArcShoot.Count) {
						GameManagerScript.Instance.listLevelShoot[slot] = shipInfo.listArcShoot.Count - 1;
					}
					
					GameManagerScript.Instance.listLevelShoot[(int)BonusScript.BonusType.Fire] = -1;
					GameManagerScript.Instance.listLevelShoot[(int)BonusScript.BonusType.BigLaser] = -1;
					bigLaser.SetActiveRecursively(false);
					
					hs.setHudShoot(bs.type, GameManagerScript.Instance.listLevelShoot[slot]);
				}
				
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			case BonusScript.BonusType.Fire:
				resetCollider();
				// Fire's bound adds 1, so with GetLevelUp 2 its level can reach 2.
				if (GameManagerScript.Instance.listLevelShoot[slot] + 1 < GameManagerScript.Instance.GetLevelUp(UpgradeType.Power_Fire) + 1) {
					GameManagerScript.Instance.listLevelShoot[slot]++;
					if (GameManagerScript.Instance.listLevelShoot[slot] >= shipInfo.listFireShoot.Count) {
						GameManagerScript.Instance.listLevelShoot[slot] = shipInfo.listFireShoot.Count - 1;
					}
					
					GameManagerScript.Instance.listLevelShoot[(int)BonusScript.BonusType.Arc] = -1;
					GameManagerScript.Instance.listLevelShoot[(int)BonusScript.BonusType.BigLaser] = -1;
					bigLaser.SetActiveRecursively(false);
					
					hs.setHudShoot(bs.type, GameManagerScript.Instance.listLevelShoot[slot]);
				}
				
				
				
				
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			case BonusScript.BonusType.BigLaser:
				resetCollider();
				if (GameManagerScript.Instance.listLevelShoot[slot] + 1 < GameManagerScript.Instance.GetLevelUp(UpgradeType.Power_BigLaser)) {
					GameManagerScript.Instance.listLevelShoot[slot]++;
					if (GameManagerScript.Instance.listLevelShoot[slot] >= shipInfo.listBigLaserShoot.Count) {
						GameManagerScript.Instance.listLevelShoot[slot] = shipInfo.listBigLaserShoot.Count - 1;
					}
					
					
					GameManagerScript.Instance.listLevelShoot[(int)BonusScript.BonusType.Arc] = -1;
					GameManagerScript.Instance.listLevelShoot[(int)BonusScript.BonusType.Fire] = -1;
					changeBigLaser = true;
					
					hs.setHudShoot(bs.type, GameManagerScript.Instance.listLevelShoot[slot]);
				}
				
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			case BonusScript.BonusType.Shield:
				// A second shield bonus only refills the shield; the first enables, links and
				// activates it.
				if (shieldIsActive) {
					ShieldScript ss = shield.GetComponent<ShieldScript>();
					ss.reset();
				} else {
					shield.SetActiveRecursively(true);
					ShieldScript ss = shield.GetComponent<ShieldScript>();
					ss.shipScript = this;
					ss.activeShield();
					hs.setEnergyShield(1.0f);
					shieldIsActive = true;
				}
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			case BonusScript.BonusType.Star :
				GameManagerScript.Instance.nbStar += GameManagerScript.Instance.getRatio().ratioStar;
				
				SoundManager.Instance.playSound(SoundType.Star);
				
				ManagerScript.Instance.increaseTotalStars(GameManagerScript.Instance.getRatio().ratioStar);
				break;
			case BonusScript.BonusType.Health :
				// Health restores a fraction of lifeMax, capped at lifeMax.
				life += lifeMax * GameManagerScript.Instance.getRatio().ratioLifeBonus;
				if (life > lifeMax) {
					life = lifeMax;
				}
				
				hs.setEnergy(life / lifeMax);
				
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			case BonusScript.BonusType.Mini :
				// Each new mini (slot 4, then 5) starts at level 0; after two, the bonus only
				// plays its sound.
				nbMini ++;
				if (nbMini > 2) {
					nbMini = 2;
				} else {
					GameManagerScript.Instance.listLevelShoot[4 + nbMini - 1] = 0;
					mini[nbMini-1].SetActiveRecursively(true);
				}
				
				SoundManager.Instance.playSound(SoundType.Bonus);
				break;
			}
			
			Destroy(other.gameObject);
		}
	}
	
	
	
	/// <summary>
	/// The convex flag is turned off now and back on after 0.01 s; the coroutine is started by
	/// name, so that string must match convexMe.
	/// </summary>
	private void resetCollider()
	{
		((MeshCollider)GetComponent<Collider>()).convex = false;
		StartCoroutine("convexMe");
	}
	
	private IEnumerator convexMe()
	{
		yield return new WaitForSeconds(0.01f);
		((MeshCollider)GetComponent<Collider>()).convex = true;
	}
}
