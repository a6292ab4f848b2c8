/*
 * Base UI slot for one item: subclasses supply Init and Equip, while this class holds the lock
 * flag and switches the click label between a translated EQUIP and a gem-cost price.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour
{
	[SerializeField]
    protected Image image;
    [SerializeField]
    protected TextMeshProUGUI clickText;

    protected int id;
	protected bool locked;
    protected int gemCost;
    public string productId = string.Empty;
    public bool coinMode = true;

    public virtual void Init (Item item, int id, bool locked)
    {
        
    }

	public virtual void Equip()
    {
        
    }

    public virtual void Unlock()
    {
        locked = false;
        clickText.text = GameController.instance.lang.Translate("EQUIP");
    }

	public void Locked(bool locked)
    {
		this.locked = locked;
		if (locked)
        {
            // The label is gemCost followed by a TextMeshPro sprite tag for sprite index 5.
            clickText.text = gemCost + " <sprite=5>";
        }
    }

	public virtual void SetLockAndPrice(string price)
	{
		locked = locked;
        clickText.text = gemCost + " <sprite=5>";
	}

    public void SetText(string text)
    {
        clickText.text = text;
    }

    public void GoGemScreen()
    {
        GameController.instance.hud.GoGemsPanel();
    }

    public bool NotHack()
    {
        // Returns false once gems exceed 600 or coins exceed 50000. For example, 601 gems gives
        // false.
        if (GameController.instance.resource.Gems > 600 || GameController.instance.resource.Coins > 50000)
        {
            return false;
        }
        return true;
    }
}
