/*
 * A shop slot for one armor item. Init shows the icon, the gem cost and up to four property lines
 * as translated text, sets the locked state and marks the equipped armor. Equip buys locked armor
 * with gems when the player has enough and NotHack passes; otherwise it plays a shake sound and
 * opens the gem screen. For unlocked armor, Equip sets it as the current armor through the armor
 * manager. Preview shows the armor's body in the preview.
 */
using UnityEngine;
using TMPro;

public class ArmorSlot : ItemSlot
{
	[SerializeField]
	private TextMeshProUGUI[] textFields;

    public override void Init(Item item, int id, bool locked)
    {
        this.id = id;
        this.gemCost = item.gemValue;
        this.image.sprite = item.sprite;
	
        // The i > 2 check breaks after i = 3, so at most four lines are written. With six
        // properties, indices 0 to 3 are filled and the loop stops. textFields needs at least that
        // many entries.
        for (int i = 0; i < item.properties.Length; i++) {
			switch (item.properties[i].property) {
			case ItemProperties.Attack:
			case ItemProperties.MagicAttack:
			case ItemProperties.Defense:
				// Attack, magic attack and defense are shown as integers; the default branch shows
				// other values as floats.
				textFields[i].text = GameController.instance.lang.Translate(item.properties[i].property.ToString()) + ": " + item.GetValue<int>(item.properties[i].property);
				break;
			case ItemProperties.DropGemEnemy:
				textFields[i].text = GameController.instance.lang.Translate("Ability: Enemies may drop gem");
				break;
			case ItemProperties.GhostSight:
				textFields[i].text = GameController.instance.lang.Translate("Ability: Can see ghost");
				break;
			case ItemProperties.Luck:
				textFields[i].text = GameController.instance.lang.Translate("Ability: Enemy will drop more gold");
				break;
			case ItemProperties.Regen:
				textFields[i].text = GameController.instance.lang.Translate("Ability: Will regenerate HP");
				break;
            case ItemProperties.Move_Speed_Percent:
                // The move-speed line is fixed text; it is not translated and not read from the
                // item.
                textFields[i].text = "+10% Move Speed";
                break;
			default:
				textFields[i].text = GameController.instance.lang.Translate(item.properties[i].property.ToString()) + ": " + item.GetValue<float>(item.properties[i].property);
				break;
			}

			if (i > 2) {
				break;
			}
		}

        Locked(locked);

		// "EQUIPPED" is shown only when this id is the current armor and the slot is unlocked.
		if (id == GameController.instance.armorId && !locked) {
			clickText.text = GameController.instance.lang.Translate("EQUIPPED");
		}

    }

	/// <summary>
	/// Reads the property as an int for attack, magic attack and defense and as a float otherwise,
	/// then casts it to T, so T must match that type.
	/// </summary>
	T GetValue<T>(Item item, ItemProperties property) 
	{
		switch(property) {
		case ItemProperties.Attack:
		case ItemProperties.MagicAttack:
		case ItemProperties.Defense:
			return (T)System.Convert.ChangeType(item.GetValue<int>(property), typeof(int));
			
		default:
			return (T)System.Convert.ChangeType(item.GetValue<float>(property), typeof(float));
		}
		
	}

	public void Preview()
	{
		GameController.instance.preview.UpdateBody(id);
	}

    public override void Equip()
	{
		if (locked) {
			if (GameController.instance.resource.Gems >= gemCost && NotHack()) {
				// Gems are deducted before the armor manager unlocks the item.
				GameController.instance.resource.AddGems(-gemCost);
				GameController.instance.armorManager.Unlock(id);
				GameController.instance.sound.PlaySfx(SFX.gem);
				MyAnalytics.LogCoinBuy("Armor" + this.id,  GameController.instance.resource.Gems);
			}
			else {
				GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
				GoGemScreen();
			}
		} 
		else {
			GameController.instance.sound.PlayClick();
			MyAnalytics.LogEquip("Armor", id.ToString());
			GameController.instance.armorId = id;
			clickText.text = GameController.instance.lang.Translate("EQUIPPED");
			GameController.instance.armorManager.EquipSlot(id);
		}

    }

}
