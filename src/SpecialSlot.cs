/*
 * Shows one special item as a slot, with a translated description from its first property. Its
 * label offers a purchase for slot 0, says not found for other locked slots, or says equipped.
 * Equip starts an in-app purchase only for a locked slot 0 with a product id.
 */
using TMPro;
using UnityEngine;

public class SpecialSlot : ItemSlot {

    [SerializeField]
    private TextMeshProUGUI textField;

    public override void Init(Item item, int id, bool locked)
    {
        this.id = id;
        image.sprite = item.sprite;
        // Reads only the first property, so the item must have at least one. Armor and damage show
        // int values and the two speed bonuses show floats. Other properties show their translated
        // name and float value, so a value of 1.5 ends in ": 1.5".
        switch (item.properties[0].property)
        {
            case ItemProperties.BONUSGHOST:
                textField.text = GameController.instance.lang.Translate("Reveal Ghosts without the need of fire!");
                break;
            case ItemProperties.BONUSGOLD:
                textField.text = GameController.instance.lang.Translate("Stinking Cheese of more gold drop!");
                break;
            case ItemProperties.BONUSHPREGEN:
                textField.text = GameController.instance.lang.Translate("HP will regen without campfire!");
                break;
            case ItemProperties.ARMOR:
                textField.text = GameController.instance.lang.Translate("Magic potion of defense") +" (+"+ item.GetValue<int>(ItemProperties.ARMOR)+" "+ GameController.instance.lang.Translate("Armor") +")";
                break;
            case ItemProperties.DAMAGE:
                textField.text = GameController.instance.lang.Translate("Magic Power Banana of strength") + " (+" + item.GetValue<int>(ItemProperties.DAMAGE) + " " + GameController.instance.lang.Translate("Damage") + ")"; ;
                break;
            case ItemProperties.WOODSPD:
                textField.text = GameController.instance.lang.Translate("Golden Axe - 2016 Model") + " (+" + item.GetValue<float>(ItemProperties.WOODSPD) + " " + GameController.instance.lang.Translate("wood speed") + ")";
                break;
            case ItemProperties.MINESPD:
                textField.text = GameController.instance.lang.Translate("Golden Pickaxe - 2016 Model") + " (+" + item.GetValue<float>(ItemProperties.MINESPD) + " " + GameController.instance.lang.Translate("mine speed") + ")";
                break;
            default:
                textField.text = GameController.instance.lang.Translate(item.properties[0].property.ToString()) + ": " + item.GetValue<float>(item.properties[0].property);
                    break;
        }

        Locked(locked);

        // Only id 0 shows a fixed price; other locked slots can't be bought here.
        if (locked)
        {
            if (id == 0)
            {
                clickText.text = "$3.98";
            }
            else
            {
                clickText.text = GameController.instance.lang.Translate("NOT FOUND IN CHEST");
            }
        }
        else
        {
            clickText.text = GameController.instance.lang.Translate("EQUIPPED");
        }
    }

    /// <summary>
    /// An unlocked special counts as equipped right away.
    /// </summary>
    public override void Unlock()
    {
        locked = false;
        clickText.text = GameController.instance.lang.Translate("EQUIPPED");
    }

    /// <summary>
    /// Replaces the label with the given price text.
    /// </summary>
    public override void SetLockAndPrice(string price)
    {
        locked = locked;
        clickText.text = price;
    }

    public override void Equip()
    {
        GameController.instance.sound.PlayClick();

        // A purchase needs a locked slot 0 and a non-empty productId; every other tap only plays
        // the click.
        if (locked && id == 0 && locked && productId.Length > 0)
        {
            GameController.instance.iap.BuyProductID(productId);
        }
    }
}
