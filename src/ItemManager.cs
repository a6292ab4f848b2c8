/*
 * Tracks which items of one loot category are locked, saves those flags under a tag built from the
 * category's integer value, and builds one UI slot per item. Awake loads the flags before creating
 * slots because each slot's Init reads locked[i]. The items, locked and itemSlots arrays all share
 * one index. Purchases, loot drops and special unlocks go through SetPrice, Unlock and
 * UnlockSpecial, which update both the flag and the slot.
 */
using System.Linq;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	public Item[] items;
    [SerializeField]
    private GameObject itemsPanel;
	[SerializeField]
	private GameObject itemSlotPrefab;
	[SerializeField]
	private LootBox.Drop type;

    private ItemSlot[] itemSlots;

	/// <summary>
	/// True means locked, and Save writes this same array, so the stored values are lock flags
	/// rather than unlock flags.
	/// </summary>
	private bool[] locked;

    public bool useOrderId;

    protected void Awake()
    {
		Load();
        itemSlots = new ItemSlot[items.Length];
        GameObject itemSlotGo;
        for (int i = 0; i < items.Length; i++)
        {
            itemSlotGo = Instantiate(itemSlotPrefab);
            itemSlotGo.transform.SetParent(itemsPanel.transform, false);
            if (useOrderId)
            {
                // Display order follows orderId rather than the array index: each slot goes before
                // the slots already built with a higher orderId.
                itemSlotGo.transform.SetSiblingIndex(items.Take(i).Count(built => built.orderId < items[i].orderId));
            }
			var itemSlot = itemSlotGo.GetComponent<ItemSlot>();
			itemSlot.Init(items[i], i, locked[i]);
			itemSlots[i] = itemSlot;
        }
    }

	public void EquipSlot(int slot)
    {
        for (int i = 0; i < itemSlots.Length; i++)
        {
            // Locked slots are skipped so they keep their price text, and the chosen slot itself
            // is left unchanged.
            if (i != slot && !locked[i])
            {
                itemSlots[i].SetText(GameController.instance.lang.Translate("EQUIP"));
            }
        }
    }

	public bool IsUnlocked(int id)
	{
		return !locked[id];
	}

	public void SetPrice(int id, string price, bool canPurchase, bool hasPurchased, string productId)
	{
		// Purchasable and bought unlocks; purchasable, unbought and still locked shows the price;
		// not purchasable but bought unlocks; anything else changes nothing.
		if (canPurchase)
		{
			itemSlots[id].productId = productId;
			if (hasPurchased)
			{
				Unlock(id);
            }
			else
			{
				if (locked[id])
				{
					Lock(id, true, price);
				}
			}
		}
		else
		{
			if (hasPurchased)
			{
				Unlock(id);
			}
		}
	}

	void Load()
	{
		locked = new bool[items.Length];

		// For non-special categories index 0 is never set, so it keeps the default false and
		// starts unlocked; special items all start locked.
		int start = type == LootBox.Drop.special ? 0 : 1;
		if (ES2.Exists(Definitions.kPersistSavePath + "&tag=unlocks_" + (int)type))
		{
			var unlocks = ES2.LoadArray<bool>(Definitions.kPersistSavePath + "&tag=unlocks_" + (int)type);
			for (int i = start; i < items.Length; i++)
			{
				// A saved array shorter than items treats the newer items as locked. For example,
				// 5 items with 3 saved flags locks indices 3 and 4.
				if (i >= unlocks.Length)
				{
					locked[i] = true;
				}
				else
				{
					locked[i] = unlocks[i];
				}
			}
		}
		else
		{
			for (int i = start; i < items.Length; i++)
			{
				locked[i] = true;
			}
			// The defaults are written at once, so later loads take the saved branch.
			Save();
		}
	}

	void Save()
	{
		ES2.Save(locked, Definitions.kPersistSavePath + "&tag=unlocks_" + (int)type);
	}

	void Lock(int id, bool canPurchase, string price = null)
	{
		locked[id] = true;
		if (canPurchase)
		{
			itemSlots[id].SetLockAndPrice(price);
		}
		else
		{
			itemSlots[id].Locked(true);
		}
	}

	public void Unlock(int id)
	{
		locked[id] = false;
		itemSlots[id].Unlock();
		Save();
	}

	public void UnlockSpecial(int id) {
		if (!IsUnlocked(id)) {
			string description = string.Empty;
			// Ids outside 1 to 6 still unlock, but with an empty description in the message.
			switch (id) {
				case 1:
					description = GameController.instance.lang.Translate("Reveal Ghosts without the need of fire!");
					break;
				case 2:
					description = GameController.instance.lang.Translate("HP will regen without campfire!");
					break;
				case 3:
					description = GameController.instance.lang.Translate("Magic potion of defense");
					break;
				case 4:
					description = GameController.instance.lang.Translate("Magic Power Banana of strength");
					break;
				case 5:
					description = GameController.instance.lang.Translate("Golden Axe - 2016 Model");
					break;
				case 6:
					description = GameController.instance.lang.Translate("Golden Pickaxe - 2016 Model");
					break;
			}
			GameController.instance.hud.ShowMessageBox("Special item has just unlocked!" + "\n" + description);
			Unlock(id);
			MyAnalytics.LogSuccess("SpecialUnlock_" + id);
			GameController.instance.sound.PlaySfx(SFX.gambleLoot);
		}
	}
}
