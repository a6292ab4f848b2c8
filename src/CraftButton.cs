/*
 * A button for one craftable item. Setup stores its icon and id, Craft asks the craft screen to
 * confirm that id, and SetLevelText shows the translated word "Level" followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftButton : MonoBehaviour 
{
	[SerializeField]
	private Image iconImage;

	[SerializeField]
	private TextMeshProUGUI levelText;
	private Sprite icon;

	private int id;

	public void SetLevelText(int level)
	{
		levelText.text = GameController.instance.lang.Translate("Level") + " " + level;
	}

	public void Setup(Sprite icon, int id)
	{
		iconImage.sprite = icon;
		this.id = id;
	}

	public void Craft()
	{
		GameController.instance.sound.PlayClick();
		GameController.instance.craft.ShowCraftConfirm(id);
	}

}
