/*
 * A button that holds an upgrade id and category and, on click, plays a sound and opens the
 * matching confirm dialog on GameController's upgrade manager. InitTrap makes it a trap button at
 * runtime; other categories come from inspector flags.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeButton : MonoBehaviour
{
	[SerializeField]
	private Image iconImage;

	[SerializeField]
	private TextMeshProUGUI levelText;

	[SerializeField]
	private Sprite icon;

	[SerializeField]
	private int id;

	[SerializeField]
	private bool tools;

	[SerializeField]
	private bool hp;

	[SerializeField]
	private bool weapon;

	[SerializeField]
	private bool traps;

	public void InitTrap (int id, Sprite icon, int level = 0)
	{
		this.id = id;
		iconImage.sprite = icon;

		traps = true;
		tools = false;
		hp = false;
		weapon = false;
	}

	public void SetLevelText (int level)
	{
		// Shows the translated word followed by the number, e.g. "Level 3".
		levelText.text = GameController.instance.lang.Translate ("Level") + " " + level;
	}

	public void Upgrade ()
	{
		GameController.instance.sound.PlayClick ();

		// Player upgrades cover both hp and weapon; a button with no flag set opens the trap
		// dialog.
		if (hp || weapon)
			GameController.instance.upgrade.ShowUpgradePlayerConfirm (id);
		else if (tools)
			GameController.instance.upgrade.ShowUpgradeToolConfirm (id);
		else
			GameController.instance.upgrade.ShowUpgradeTrapConfirm (id);
	}
}
