/*
 * Chains LinearAction segments, carrying a finished segment's overshoot into the next one so a
 * single move can cross several segments. listMvt is protected and filled by subclasses, and init
 * needs at least one segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class MulLinearAction : IAction {
	private int idMvt;
	protected Vector2 pos;
	protected List<LinearAction> listMvt = new List<LinearAction>();
	
	public virtual void init(Vector2 p){
		idMvt = 0;
		pos = p;
		listMvt[idMvt].init(p);
	}
	
	public virtual IAction clone()
	{
		MulLinearAction newMul = new MulLinearAction();
		return newMul;
	}
	
	public Vector2 move(float speed){
		float distance = 0.0f;

		// A finished segment hands its speedDepass to the next, while a segment still under way
		// sets speed to 0 and ends the loop.
		while(speed > Mathf.Epsilon && idMvt < listMvt.Count)
		{
			Vector2 lastPos = pos;
			pos = listMvt[idMvt].move(speed);
			distance += (pos - lastPos).magnitude;
			if(listMvt[idMvt].isFinished())
			{
				speed = listMvt[idMvt].speedDepass ;
				idMvt++;
				if(idMvt < listMvt.Count)
				{
					listMvt[idMvt].init(pos);
				}
			}
			else
			{
				speed = 0.0f ;
			}
		}
		return pos;
	}
	
	public bool isFinished()
	{
		return idMvt == listMvt.Count;
	}
}
