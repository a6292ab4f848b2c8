/*
 * Fills a shop slot for one hat from its Item data and handles a tap on it. Init copies the id,
 * gem price and sprite, writes one text line per property, applies the lock state and marks the
 * slot equipped when it matches the stored hat id. Equip then either spends gems to unlock the hat
 * through the hat manager or, once the hat is unlocked, makes it the current hat.
 */
using UnityEngine;

public class HatSlot : ItemSlot
{

	[SerializeField]
	TMPro.TextMeshProUGUI[] textFields;
	
	public override void Init(Item item, int id, bool locked)
	{
		this.id = id;
		this.gemCost = item.gemValue;
		image.sprite = item.sprite;
		
		// Property i goes to textFields[i], and the break at the end stops after index 3, so at
		// most four lines are written; for example, five properties fill fields 0 to 3 only.
		for (int i = 0; i < item.properties.Length; i++)
		{
			
			switch(item.properties[i].property)
			{
				
				// These three show as whole numbers because Item.GetValue<int> rounds the stored
				// float, while the default case prints the float as it is.
				case ItemProperties.Healing:
				case ItemProperties.MaxHealth:
				case ItemProperties.Shield: textFields[i].text = GameController.instance.lang.Translate(item.properties[i].property.ToString()) + ": " + 	item.GetValue<int>(item.properties[i].property); break;
				case ItemProperties.DropGem: textFields[i].text = GameController.instance.lang.Translate("Ability: Enemies may drop gem"); break;
				case ItemProperties.ShowGhost: textFields[i].text = GameController.instance.lang.Translate("Ability: Can see ghost"); break;
				case ItemProperties.DropMoreGold: textFields[i].text = GameController.instance.lang.Translate("Ability: Enemy will drop more gold"); break;
				case ItemProperties.Regeneration: textFields[i].text = GameController.instance.lang.Translate("Ability: Will regenerate HP"); break;
				default: textFields[i].text = GameController.instance.lang.Translate(item.properties[i].property.ToString()) + ": " + 	item.GetValue<float>(item.properties[i].property); break;
			}
			
			if (i > 2)
				break;
		}

		Locked(locked);
	
		if (id == GameController.instance.hatId && !locked)
		{
			clickText.text = GameController.instance.lang.Translate("EQUIPPED");
		}
		
	}

	T GetValue<T>(Item item, ItemProperties property)
	{
		switch(property)
		{
			case ItemProperties.Healing:
			case ItemProperties.MaxHealth:
			case ItemProperties.Shield: 	return (T)System.Convert.ChangeType(item.GetValue<int> (property), typeof(int));
			default: 							return (T)System.Convert.ChangeType(item.GetValue<float> (property), typeof(float));
		}
		
	}


	public void Preview()
	{
		GameController.instance.preview.UpdateHat(id);
	}

	

	public override void Equip()
	{

		//If locked
		if (locked)
		{

			int gems = GameController.instance.resource.Gems;

			//If player can buy
			if (gems >= gemCost && NotHack())
			{
				GameController.instance.resource.AddGems(-gemCost);
				GameController.instance.hatManager.Unlock(id);
				GameController.instance.sound.PlaySfx(SFX.gem);
				MyAnalytics.LogCoinBuy("Hat_"+id, GameController.instance.resource.Gems);
			}
			//If player can't buy, shake chest
			else
			{
				GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
				GoGemScreen();
			}
			
		}
		//Else, if equipping
		else
		{
			GameController.instance.sound.PlayClick();
			MyAnalytics.LogEquip("Hat", id.ToString());
			GameController.instance.hatId = id;
			clickText.text = GameController.instance.lang.Translate("EQUIPPED");
			GameController.instance.hatManager.EquipSlot(id);
		}

	}

}
