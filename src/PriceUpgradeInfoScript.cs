/*
 * Holds inspector-edited price lists for each UpgradeType, a second array named for Android, and a
 * five-slot starByPack table.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class PriceUpgrade{
	public UpgradeType type;
	public List<int> price = new List<int>();
}

public class PriceUpgradeInfoScript : MonoBehaviour {
	
	public PriceUpgrade[] listPriceValue = new PriceUpgrade[10];
	
	public PriceUpgrade[] listPriceValueAndroid = new PriceUpgrade[10];
	
	public int[] starByPack = new int[5];
}
