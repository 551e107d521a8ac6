/*
 * Inspector-set tuning values for one difficulty, chosen through GameManagerScript.getRatio.
 */
using UnityEngine;

[System.Serializable]
public class RatioDiff
{
	public int ratioStar;
	public float ratioDamageEnemy;
	public float ratioLifeEnemy;
	public float ratioLifeBonus;
}
