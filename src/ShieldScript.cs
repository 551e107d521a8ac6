/*
 * Runs a shield around the player ship: it holds a health pool, absorbs hits and drives shader
 * parameters on the Shield renderer. activeShield must run first, after ShipScript sets
 * shipScript, because it reads ShipInfoScript, fills life and turns the component on. While the
 * ship's shieldIsActive is set, ShipScript forwards its non-bonus triggers here. damage lowers
 * life, reports the ratio to the HUD and marks the hit point for the shader. FixedUpdate fades the
 * hit flash over maxTime and fades the base alpha in to 0.5; once the HUD shows zero shield it
 * fades out, then disables itself and clears shieldIsActive.
 */
using UnityEngine;

public class ShieldScript : MonoBehaviour
{
	public GameObject Shield;
	public float life;
	public GameObject prefabShipInfo;
	
	[HideInInspector]
	public ShipScript shipScript;
	
	private ShipInfoScript shipInfo;
	/// <summary>
	/// Shield base life times the shield upgrade ratio at the current Shield upgrade level; damage
	/// divides by it for the HUD ratio.
	/// </summary>
	private float lifeMax;
	
	private HudScript hs;
	
	/// <summary>
	/// After a hit, time runs from 0 to maxTime and time/maxTime sets m_CollisionAlpha, so a hit
	/// sets time to 0 and FixedUpdate ramps the flash back up.
	/// </summary>
	public float maxTime = 0.5f;
	private float time;
	
	private float alpha;
	private float newAlpha;
	
	private void Awake ()
	{
		GameObject hud = GameObject.FindGameObjectWithTag("HUD");
		if (hud) {
			hs = hud.GetComponent<HudScript>();
		}
	}
	
	public void activeShield ()
	{
		shipInfo = prefabShipInfo.GetComponent<ShipInfoScript>();
		lifeMax = shipInfo.lifeShield * GameManagerScript.Instance.listRatioUp.shield[GameManagerScript.Instance.levelUp[(int)UpgradeType.Shield]];
		life = lifeMax;
		
		alpha = 0.0f;
		newAlpha = 0.5f;
		
		
		if (hs == null) {
			GameObject hud = GameObject.FindGameObjectWithTag("HUD");
			if (hud) {
				hs = hud.GetComponent<HudScript>();
			}
			if (hs != null) {
				hs.setEnergyShield(1.0f);
			}
		}
		
		enabled = true;
		time = maxTime;
		
		Shield.GetComponent<Renderer>().material.SetFloat("_MinAlpha", 0);	
		Shield.GetComponent<Renderer>().material.SetFloat("m_CollisionAlpha", 0);	
	}
	
	public void reset ()
	{
		lifeMax = shipInfo.lifeShield * GameManagerScript.Instance.listRatioUp.shield[GameManagerScript.Instance.levelUp[(int)UpgradeType.Shield]];
		life = lifeMax;
		hs.setEnergyShield(1.0f);
	}
	
	public void damage (float damage, Vector3 pos, Vector2 dir)
	{
	    SoundManager.Instance.vibrate();
		life -= damage;
		if (life < 0) {
			life = 0;
		}
		
		hs.setEnergyShield(life / lifeMax);
        Vector3 ori = pos;
		// Start the ray 0.1 units behind the hit point, against dir, so it begins outside the
		// collider and can strike its surface.
		ori.x += -dir.x * 0.1f;
		ori.y += -dir.y * 0.1f;
		Ray ray = new Ray(ori, dir);
		RaycastHit hit = new RaycastHit();
		if (GetComponent<Collider>().Raycast(ray, out hit, 20 * ConfigManager.Instance.Mul)) {
			// Map the hit point to 0..1 across the collider bounds (offset from centre plus half
			// size, over size), then flip it; a hit on the left edge gives 0, then 1.
			Vector2 vect = new Vector2(hit.point.x - transform.position.x, hit.point.y - transform.position.y);
			vect.x += GetComponent<Collider>().bounds.size.x / 2.0f;
			vect.y += GetComponent<Collider>().bounds.size.y / 2.0f;
			vect.x /= GetComponent<Collider>().bounds.size.x;
			vect.y /= GetComponent<Collider>().bounds.size.y;
			
			vect.x = 1 - vect.x;
			vect.y = 1 - vect.y;
			
			Shield.GetComponent<Renderer>().material.SetVector("_Collision", new Vector4(vect.x, vect.y));
			time = 0;
		}
	}
	
	public void OnTriggerEnter (Collider other)
	{
		if (!enabled) {
			return;
		}
		
		if (other.gameObject.tag == "Enemy") {
			EnemyScript es = other.gameObject.GetComponent<EnemyScript>();
			if (es != null) {
				es.damageEnemy(10000);
				
			
				Shield.GetComponent<Renderer>().material.SetFloat("m_CollisionAlpha", time/maxTime);
				
				
				damage(es.enemyInfo.damageCollision * GameManagerScript.Instance.getRatio().ratioDamageEnemy, other.transform.position, new Vector2(1.0f,0.0f));
			} else {
				shipScript.damagePlayer(10000);
			}
		} else if (other.gameObject.layer == LayerMask.NameToLayer("LaserEnemy")) {
			Shield.GetComponent<Renderer>().material.SetFloat("m_CollisionAlpha", time/maxTime);
			LaserScript ls = other.gameObject.GetComponent<LaserScript>();
			
			if (!ls) {
				return;
			}
			
			damage(ls.damage * GameManagerScript.Instance.getRatio().ratioDamageEnemy, other.transform.position, ls.dir);
			
			Destroy(other.gameObject);
		}
	}
	
	public void FixedUpdate ()
	{
		if (time < maxTime) {
			time += Time.fixedDeltaTime;	
			Shield.GetComponent<Renderer>().material.SetFloat("m_CollisionAlpha", time/maxTime);
		}
		Shield.GetComponent<Renderer>().material.SetFloat("_Gradient", 1 - hs.percentLifeShield);	
		
		
		if (hs.percentLifeShield == 0) {
			newAlpha = 0;
		}
		
		
		if (alpha != newAlpha) {
			if (alpha < newAlpha) {
				// 50 per second: with a 0.02 s fixed step that is 1.0 per step, so alpha reaches
				// its target in one step.
				alpha += Time.fixedDeltaTime * 50.0f;
				if (alpha > newAlpha) {
					alpha = newAlpha;
				}
				Shield.GetComponent<Renderer>().material.SetFloat("_MinAlpha", alpha);	
			} else {
				alpha -= Time.fixedDeltaTime * 50.0f;
				// Passing below the target only happens on the fade-out to 0, so this is where the
				// shield shuts down.
				if (alpha < newAlpha) {
					shipScript.shieldIsActive = false;
					transform.GetChild(0).gameObject.SetActiveRecursively(false);
					enabled = false;
					alpha = newAlpha;
				}
				Shield.GetComponent<Renderer>().material.SetFloat("_MinAlpha", alpha);	
			}
		}
	}
}
