/*
 * A pooled pickup that unlocks its special item at most once, then returns itself to the pool
 * whose id is the base id plus specialId.
 */
using UnityEngine;

public class Loot : MonoBehaviour
{
	public int specialId;

	bool looted;

	public void Init(int id, Vector3 pos)
	{
		transform.position = pos;
        specialId = id;
		looted = false;
	}

	public void LootIt()
	{
		if (!looted)
		{
			looted = true;
			GameController.instance.sound.PlaySfx(SFX.gambleLoot);
			GameController.instance.specialManager.Unlock(specialId);
			FastPoolManager.GetPool(Definitions.kSpecialLootPoolId + specialId).FastDestroy(this.gameObject);
		}
	}
}
