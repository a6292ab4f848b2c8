/*
 * Init copies the item's gem cost, sprite and first stats into the slot and marks the slot if it
 * holds the equipped weapon. Equip then checks the locked flag to choose between a gem purchase
 * and equipping.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Slot in the weapon shop: shows up to four stat lines, then either buys the weapon with gems or
/// equips it.
/// </summary>
public class WeaponSlot : ItemSlot
{
	[SerializeField]
	private TextMeshProUGUI[] textFields;

	public override void Init(Item item, int id, bool locked)
	{
		this.id = id;
		this.gemCost = item.gemValue;
		image.sprite = item.sprite;

		// Stops at four or at the item's property count, whichever is lower; fields past that
		// count keep their previous text.
		for (int i = 0; i < item.properties.Length && i < 4; i++)
		{
			ItemProperties property = item.properties[i].property;
			// Attack and MagicAttack are read as int, every other property as float.
			if (property == ItemProperties.Attack || property == ItemProperties.MagicAttack)
			{
				textFields[i].text = GameController.instance.lang.Translate(property.ToString()) + ": " + item.GetValue<int>(property);
			}
			else
			{
				textFields[i].text = GameController.instance.lang.Translate(property.ToString()) + ": " + item.GetValue<float>(property);
			}
		}

		Locked(locked);

		// An equipped weapon that is still locked keeps its locked label.
		if (id == GameController.instance.weaponId && !locked)
		{
			clickText.text = GameController.instance.lang.Translate("EQUIPPED");
		}
	}

	public override void Equip()
	{
		if (locked)
		{
			// Too few gems or a failed NotHack check plays the shake sound and opens the gem
			// screen instead.
			if (GameController.instance.resource.Gems >= gemCost && NotHack())
			{
				GameController.instance.resource.AddGems(-gemCost);
				GameController.instance.weaponManager.Unlock(id);
				GameController.instance.sound.PlaySfx(SFX.gem);
				MyAnalytics.LogCoinBuy("Weapon_" + id, GameController.instance.resource.Gems);
			}
			else
			{
				GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
				GoGemScreen();
			}
		}
		else
		{
			GameController.instance.sound.PlayClick();
			MyAnalytics.LogEquip("Weapon", id.ToString());
			GameController.instance.weaponId = id;
			clickText.text = GameController.instance.lang.Translate("EQUIPPED");
			GameController.instance.weaponManager.EquipSlot(id);
		}
	}
}
