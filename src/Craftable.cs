using UnityEngine;

/// <summary>
/// One craftable trap: its cost (indexed by Resource) and its stats at the current upgrade level.
/// lifeHour is in game hours; LifeHour is the life in seconds that TrapItem counts down.
/// </summary>
[System.Serializable]
public class Craftable
{
	public Sprite icon;
	public string name;
	public int[] cost;
	public int lifeHour;
	public int ammo;
	public int ammoPoolId;
	public int damage;
	public int hp;
	public int interval;
	public int damagePerLevel;
	public int hpPerLevel;
	public int lifeHourPerLevel;
	public int ammoPerLevel;
	// Listed in the furnace's craft panel instead of the main one.
	public bool furnace;
	public int level;

	public int Damage
	{
		get { return damage + level * damagePerLevel; }
	}

	public int LifeHour
	{
		get { return (lifeHour + level * lifeHourPerLevel) * Definitions.kOneHourInSecs; }
	}

	public int Interval
	{
		get { return interval; }
	}

	public int Ammo
	{
		get { return ammo + level * ammoPerLevel; }
	}

	public int Hp
	{
		get { return hp + level * hpPerLevel; }
	}
}
