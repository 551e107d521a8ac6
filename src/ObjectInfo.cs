/*
 * One timeline entry parsed from the level JSON, with its movement templates.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectInfo
{
	public string type;
	public string id;
	public float time;
	public Vector3 pos;
	public float rate;
	public int nb;
	public List<IAction> listMvt = new List<IAction>();
}
