/*
 * Serializable tables of three float values each for life, shield, defense and attack.
 */
using UnityEngine;

[System.Serializable]
public class RatioUp
{
	public float[] life = new float[3];
	public float[] shield = new float[3];
	public float[] defense = new float[3];
	public float[] attack = new float[3];
}
