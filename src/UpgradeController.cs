/*
 * Keeps one upgrade level per index and sells the next level for gold. The first four levels are
 * held in the levels array, and the rest are the craft controller's trap levels, read and written
 * through Level and SetLevel. Start appends one button per trap after the four scene buttons, so a
 * button's position is its upgrade index. Save, Load and Reset walk that list and use craft, so
 * they need Start to have run. A Show...Confirm call stores the index in selected and opens the
 * dialog, and Upgrade then charges for that index and applies it.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Upgrade levels of the run, paid in gold per level from prices. Index 0 HP, 1 weapon, 2 axe,
/// 3 pickaxe, then one per trap (its Craftable level).
/// </summary>
public class UpgradeController : MonoBehaviour
{
	const int kTrap = 4;
	static readonly string[] names = { "HP", "Weapon", "Axe", "Pickaxe" };

	[SerializeField]
	private GameObject confirm;
	[SerializeField]
	private TextMeshProUGUI levelText;
	[SerializeField]
	private TextMeshProUGUI priceText;
	[SerializeField]
	private int[] prices;
	// The scene's HP, weapon, axe and pickaxe buttons, in that order; trap buttons are added.
	[SerializeField]
	private List<UpgradeButton> buttons;
	[SerializeField]
	private GameObject trapButtonPrefab;
	[SerializeField]
	private Transform trapPanel;

	/// <summary>
	/// Stored levels start at 0, and the buttons show each level one higher, so 0 is shown as level
	/// 1.
	/// </summary>
	int[] levels = new int[kTrap];
	int selected;
	CraftController craft;

	void Start()
	{
		craft = GameController.instance.craft;
		for (int i = 0; i < craft.Count; i++)
		{
			GameObject go = Instantiate(trapButtonPrefab);
			go.transform.SetParent(trapPanel, false);
			UpgradeButton button = go.GetComponent<UpgradeButton>();
			button.InitTrap(i, craft.Trap(i).icon);
			buttons.Add(button);
		}
		ShowLevels();
	}

	int Level(int i)
	{
		return i < kTrap ? levels[i] : craft.Trap(i - kTrap).level;
	}

	void SetLevel(int i, int level)
	{
		if (i < kTrap)
			levels[i] = level;
		else
			craft.Trap(i - kTrap).level = level;
	}

	public int PlayerLevel(int id)
	{
		return levels[id];
	}

	public int ToolLevel(int id)
	{
		// Tool ids start after the two player entries: id 0 reads index 2 (axe) and id 1 reads
		// index 3.
		return levels[2 + id];
	}

	public void ShowUpgradePlayerConfirm(int id)
	{
		ShowConfirm(id);
	}

	public void ShowUpgradeToolConfirm(int id)
	{
		ShowConfirm(2 + id);
	}

	public void ShowUpgradeTrapConfirm(int id)
	{
		ShowConfirm(kTrap + id);
	}

	void ShowConfirm(int id)
	{
		// No price past the last level: at the top it goes no further.
		if (Level(id) >= prices.Length)
		{
			GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
			return;
		}
		selected = id;
		// Shows the level being bought, two above the stored one: at stored level 0, shown as
		// level 1, the dialog reads Level 2 and takes its price from prices[0].
		levelText.text = GameController.instance.lang.Translate("Level") + " " + (Level(id) + 2);
		priceText.text = GameController.instance.lang.Translate("GOLD") + " " + prices[Level(id)];
		confirm.SetActive(true);
	}

	public void Upgrade()
	{
		int price = prices[Level(selected)];
		if (GameController.instance.resource.GetResource(Resource.GOLD) < price)
		{
			GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
			return;
		}
		GameController.instance.resource.ConsumeResource(Resource.GOLD, price);
		GameController.instance.sound.PlaySfx(SFX.upgrade);
		// The level is raised before logging, so the first purchase logs L_1.
		SetLevel(selected, Level(selected) + 1);
		if (selected < kTrap)
		{
			GameController.instance.player.RefreshStats();
			MyAnalytics.LogUpgrade(names[selected], "L_" + Level(selected));
		}
		else
		{
			craft.Upgraded(selected - kTrap);
			MyAnalytics.LogUpgrade("Trap" + (selected - kTrap), "L_" + Level(selected));
		}
		ShowLevels();
		Close();
	}

	public void Close()
	{
		confirm.SetActive(false);
	}

	void ShowLevels()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].SetLevelText(Level(i) + 1);
		}
		craft.ShowLevels();
		GameController.instance.furance.ShowLevels();
	}

	public void Save()
	{
		// The array is as long as the button list, traps included. Load puts values back by
		// position, so a changed trap count or order moves saved levels onto other traps.
		int[] all = new int[buttons.Count];
		for (int i = 0; i < all.Length; i++)
		{
			all[i] = Level(i);
		}
		ES2.Save(all, Definitions.kSavePath + "&tag=upgrades");
	}

	public void Load()
	{
		if (ES2.Exists(Definitions.kSavePath + "&tag=upgrades"))
		{
			int[] all = ES2.LoadArray<int>(Definitions.kSavePath + "&tag=upgrades");
			for (int i = 0; i < all.Length; i++)
			{
				SetLevel(i, all[i]);
			}
		}
		ShowLevels();
	}

	public void Reset()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			SetLevel(i, 0);
		}
		ShowLevels();
		Close();
	}
}
