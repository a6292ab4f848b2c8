/// <summary>
/// Sound effects; each value indexes the sound node's children, so the order must match them.
/// </summary>
public enum SFX
{
	click,
	swing,
	magic,
	shoot,
	damage,
	explode,
	lightning,
	machineGun,
	pickup,
	coin,
	gem,
	goldreward,
	craft,
	upgrade,
	spawn,
	tick,
	midnight,
	camera,
	chestDrop,
	chestItems,
	openChest,
	shakeChest,
	shakeChestOnce,
	gambleLoot
}
