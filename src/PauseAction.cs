/*
 * Holds the position given to init for timePause seconds. Each move adds one fixed step and
 * ignores speed.
 */
using UnityEngine;

public class PauseAction : IAction {
	public float timePause;
	private Vector2 begPos;
	private float time;

	public void init(Vector2 p){
		begPos = p;
		time = 0;
	}
	
	public IAction clone()
	{
		PauseAction newPa = new PauseAction();
		newPa.timePause = timePause;
		return newPa;
	}
	
	public Vector2 move(float speed){
		time += Time.fixedDeltaTime;
		return begPos;
	}
	
	public bool isFinished()
	{
		return time >= timePause;
	}
}
