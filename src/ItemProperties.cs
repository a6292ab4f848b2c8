/// <summary>
/// Stats an Item can carry: weapons and armor, hats, then specials.
/// </summary>
public enum ItemProperties
{
	Attack,
	MagicAttack,
	Defense,
	DropGemEnemy,
	GhostSight,
	Luck,
	Regen,
	Move_Speed_Percent,
	Healing,
	MaxHealth,
	Shield,
	DropGem,
	ShowGhost,
	DropMoreGold,
	Regeneration,
	ARMOR,
	DAMAGE,
	WOODSPD,
	MINESPD,
	BONUSGHOST,
	BONUSGOLD,
	BONUSHPREGEN
}
