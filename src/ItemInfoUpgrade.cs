/*
 * Asset holding two upgrade tables, one for weapons and one for other items, each made of ratio
 * arrays and coin costs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DataItemUpgrade", menuName = "DataGame/Data Item upgrade", order = 1)]
public class ItemInfoUpgrade : ScriptableObject
{
	public ItemUpgrade weaponUpgrade;
	public ItemUpgrade otherUpgrade;
}

[System.Serializable]
public class ItemUpgrade
{
	public int[] ratioDamage;
	public int[] ratiohp;
	public int[] ratioHit;
	public int[] ratioRate;
	public long[] coin;
}
