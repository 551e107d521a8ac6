/*
 * Plays a timed series of explosions at scaled offsets from this object's position. Each Boom
 * fires once, when elapsed time passes its time: it plays a sound, spawns a star bonus at the
 * global bonus speed and an explosion effect, and is then flagged finish. The timer stops while
 * the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneratorBoomScript : MonoBehaviour
{
	public GameObject explosion;
	
	//le temps depuis le début;
	private float time;
	
	//bonus à spawner
	public GameObject pfBonusStar;
	
	//informations sur les boom à spawner
	public List<Boom> listBoom = new List<Boom>();
	
	// Use this for initialization
	void Start ()
	{
		time = 0;
	}
	
	void FixedUpdate ()
	{
		if (GameManagerScript.Instance.pause)
			return;
		
		time += Time.fixedDeltaTime;
		
		int nbFinished = 0;
		foreach (Boom boom in listBoom)
		{
			if (!boom.finish)
			{
				if (time > boom.time)
				{
					SoundManager.Instance.playSound(SoundType.Explosion);
					GameObject bonusGo = Instantiate(pfBonusStar, transform.position + new Vector3(boom.offset.x * ConfigManager.Instance.MulScale.x,
							boom.offset.y * ConfigManager.Instance.MulScale.y), Quaternion.identity) as GameObject;
					
					BonusScript bon = bonusGo.GetComponent<BonusScript>();
					bon.speed = GameManagerScript.Instance.speedBonus * ConfigManager.Instance.MulScale.y;
					
					Instantiate(explosion, transform.position + new Vector3(boom.offset.x * ConfigManager.Instance.MulScale.x,
							boom.offset.y * ConfigManager.Instance.MulScale.y), Quaternion.identity);
					
					boom.finish = true;
				}
			}
			else
			{
				++nbFinished;
			}
		}
		
		// nbFinished counts only booms finished before this step, so the object is destroyed on
		// the step after the last one fires; an empty list is destroyed on the first step.
		if (nbFinished >= listBoom.Count)
		{
			Destroy(gameObject);
		}    
	}
}
