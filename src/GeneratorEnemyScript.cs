/*
 * Spawns info.nb enemies of prefab info.id (1-based into listEnemy) at info.pos, the first one on
 * the first unpaused step. Each enemy gets its own clone of info.listMvt, and the generator
 * destroys itself after the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneratorEnemyScript : MonoBehaviour
{
	public ObjectInfo info;
	public List<GameObject> listEnemy;
	private float time;
	private int nbGen;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		time = 0;
		nbGen = 0;
	}
	
	void FixedUpdate ()
	{
		if (GameManagerScript.Instance.pause)
			return;
		
		time -= Time.fixedDeltaTime;
		
		if (time <= 0.0f)
		{
			GameObject obj = Instantiate(listEnemy[int.Parse(info.id) - 1], info.pos, Quaternion.identity) as GameObject;
			EnemyScript enemy = obj.GetComponent<EnemyScript>();
			
			foreach (IAction act in info.listMvt)
			{
				enemy.listMvt.Add(act.clone());
			}
			
			// Adding the rate keeps the leftover time, so the spacing is not stretched by the step
			// length.
			time += info.rate;
			++nbGen;
			
			if (nbGen >= info.nb)
			{
				Destroy(gameObject);
			}
		}
	}
}
