/*
 * Moves a point in a straight line from the position given to init toward endPos, advancing by the
 * distance passed to each move. A step past endPos snaps to it, and speedDepass records the
 * overshoot so a chained caller can spend the rest on the next segment. moveMenu differs only in
 * its y check.
 */
using UnityEngine;

public class LinearAction : IAction {
	public Vector2 endPos;
	public float speedDepass;

	private Vector2 dir;
	private Vector2 pos;
	private Vector2 begPos;
	
	/// <summary>
	/// If the start equals endPos, dir is zero and the point never moves.
	/// </summary>
	public void init(Vector2 p){
		speedDepass = 0;
		begPos = p;
		dir = endPos - begPos;
		dir.Normalize();
		pos = begPos;
	}
	
	/// <summary>
	/// Only endPos is copied; init sets the rest.
	/// </summary>
	public IAction clone()
	{
		LinearAction newL = new LinearAction();
		newL.endPos = endPos;
		return newL;
	}
	
	public Vector2 moveMenu(float speed){
		pos = pos + dir * speed ;
		Vector2 newPos = pos;
		bool isFinish = false;
		if(dir.x > 0 && pos.x > endPos.x)
		{
			pos.x = endPos.x;
			isFinish = true;
		}
		else if(dir.x < 0 && pos.x < endPos.x)
		{
			pos.x = endPos.x;
			isFinish = true;
		}
		else if(pos.x == endPos.x)
		{
			isFinish = true;
		}

		if(dir.y > 0 && pos.y > endPos.y)
		{
			pos.y = endPos.y;
			isFinish = true;
		}
		else if(dir.y < 0 && pos.y < endPos.y)
		{
			pos.y = endPos.y;
			isFinish = true;
		}
		else if(pos.y == endPos.y)
		{
			isFinish = pos.x == endPos.x;
		}
		else
		{
			isFinish = false;
		}
		if(isFinish)
		{
			pos = endPos;
			Vector2 diff = newPos - endPos;
			speedDepass = diff.magnitude;
		}
		return pos;
	}
	
	/// <summary>
	/// Each axis that passes endPos is clamped. Reaching or passing x marks the step as finished
	/// unless y is still short. From (0,0) toward (3,4) with speed 10, newPos is (6,8) and both
	/// axes clamp, so it finishes with speedDepass 5.
	/// </summary>
	public Vector2 move(float speed){
		pos = pos + dir * speed ;
		Vector2 newPos = pos;
		bool isFinish = false;
		if(dir.x > 0 && pos.x > endPos.x)
		{
			pos.x = endPos.x;
			isFinish = true;
		}
		else if(dir.x < 0 && pos.x < endPos.x)
		{
			pos.x = endPos.x;
			isFinish = true;
		}
		else if(pos.x == endPos.x)
		{
			isFinish = true;
		}
		
		if(dir.y > 0 && pos.y > endPos.y)
		{
			pos.y = endPos.y;
		}
		else if(dir.y < 0 && pos.y < endPos.y)
		{
			pos.y = endPos.y;
		}
		else if(pos.y != endPos.y)
		{
			isFinish = false;
		}
		if(isFinish)
		{
			pos = endPos;
			Vector2 diff = newPos - endPos;
			speedDepass = diff.magnitude;
		}
		return pos;
	}
	
	public bool isFinished()
	{
		return pos == endPos;
	}
}
