/// <summary>
/// Resource kinds; upgrades are paid in GOLD.
/// </summary>
public enum Resource
{
	WOOD,
	STONE,
	BARK,
	GOLD,
	SPECIAL
}
