/*
 * Runs listMvt in order and starts over, with nb counting the rounds left. -1 repeats forever
 * because it is never decremented, and 0 means finished, so move does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepeaterAction : IAction {
	public int nb = 0;							
	public List<IAction> listMvt = new List<IAction>();
	
	private int idMvt = 0;
	private Vector2 pos;
	
	public void init(Vector2 p){
		pos = p;
		idMvt = 0;
		listMvt[idMvt].init(pos);
	}
	
	/// <summary>
	/// Children are cloned so each copy keeps its own progress.
	/// </summary>
	public IAction clone()
	{
		RepeaterAction newRep = new RepeaterAction();
		newRep.nb = nb;
		foreach(IAction mvt in listMvt)
		{
			newRep.listMvt.Add(mvt.clone());
		}
		return newRep;
	}
	
	public Vector2 move(float speed){
		if(nb != 0)
		{
			pos = listMvt[idMvt].move(speed);
			if(listMvt[idMvt].isFinished())
			{
				idMvt++;
				if(idMvt >= listMvt.Count)
				{
					if(nb != -1)
					{
						nb--;
					}
					idMvt = 0;
				}
				// The next action starts where the previous one ended, so every round continues
				// from the current position.
				listMvt[idMvt].init(pos);
			}
		}
		return pos;
	}
	
	public bool isFinished()
	{
		return nb == 0;
	}
}
