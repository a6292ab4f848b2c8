/*
 * Lists one button for each craftable in the main controller's array whose furnace flag matches
 * this controller's. It shows a cost confirm for the chosen one. Craft then pays the cost, takes a
 * trap from that kind's pool and starts it at the player, facing the player's way. Placed traps
 * stay in one list, which drives the reload prompts, upgrades, the run save and the reset.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Crafts traps beside the player and tracks the placed ones. GameController.craft holds the
/// craftables; the furnace's controller (furnace set) only lists the furnace ones from it.
/// </summary>
public class CraftController : MonoBehaviour
{
	[SerializeField]
	private Craftable[] craftables;
	[SerializeField]
	private bool furnace;
	[SerializeField]
	private GameObject craftButtonPrefab;
	[SerializeField]
	private Transform craftPanel;
	[SerializeField]
	private GameObject confirm;
	[SerializeField]
	private TextMeshProUGUI confirmName;
	[SerializeField]
	private TextMeshProUGUI confirmCost;

	/// <summary>
	/// buttons and listed run in step, so the button at index i shows the level of listed[i].
	/// </summary>
	List<CraftButton> buttons = new List<CraftButton>();
	List<Craftable> listed = new List<Craftable>();
	List<TrapItem> crafted = new List<TrapItem>();
	/// <summary>
	/// Set by ShowCraftConfirm and read by Craft, so a confirm must be shown before Craft runs.
	/// </summary>
	int selected;

	void Start()
	{
		Craftable[] all = GameController.instance.craft.craftables;
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].furnace == furnace)
			{
				GameObject go = Instantiate(craftButtonPrefab);
				go.transform.SetParent(craftPanel, false);
				CraftButton button = go.GetComponent<CraftButton>();
				// The button carries i, the index in the main controller's array rather than its
				// position in listed, so a kind keeps the same id in both panels.
				button.Setup(all[i].icon, i);
				buttons.Add(button);
				listed.Add(all[i]);
			}
		}
		ShowLevels();
	}

	void Update()
	{
		// A gun out of ammo shows its reload button while the player stands at it.
		for (int i = 0; i < crafted.Count; i++)
		{
			// Only the x distance counts: a trap at x 10 with the player at 11.2 gives 1.2, under
			// 1.5, so its reload button shows.
			crafted[i].ShowReload(Mathf.Abs(crafted[i].transform.position.x - GameController.instance.player.PlayerPos.x) < 1.5f);
		}
	}

	public Craftable Trap(int id)
	{
		return craftables[id];
	}

	public int Count
	{
		get { return craftables.Length; }
	}

	public void ShowLevels()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			// Levels are zero-based, so level 0 shows as 1.
			buttons[i].SetLevelText(listed[i].level + 1);
		}
	}

	public void ShowCraftConfirm(int id)
	{
		selected = id;
		confirmName.text = GameController.instance.lang.Translate(craftables[id].name);
		string cost = string.Empty;
		for (int i = 0; i < craftables[id].cost.Length; i++)
		{
			// Only resources with a nonzero cost are listed, one per line as the translated name
			// and the amount. The cost array index is cast to Resource.
			if (craftables[id].cost[i] > 0)
			{
				cost += GameController.instance.lang.Translate(((Resource)i).ToString()) + " " + craftables[id].cost[i] + "\n";
			}
		}
		confirmCost.text = cost;
		confirm.SetActive(true);
	}

	public void Craft()
	{
		int[] cost = craftables[selected].cost;
		ResourceManager resource = GameController.instance.resource;
		// All costs are checked before any are taken, so a missing resource leaves the stock
		// untouched and only plays the failure sound.
		for (int i = 0; i < cost.Length; i++)
		{
			if (resource.GetResource((Resource)i) < cost[i])
			{
				GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
				return;
			}
		}
		for (int i = 0; i < cost.Length; i++)
		{
			if (cost[i] > 0)
			{
				resource.ConsumeResource((Resource)i, cost[i]);
			}
		}
		GameController.instance.sound.PlaySfx(SFX.craft);
		MyAnalytics.LogCraft(selected.ToString());
		PlayerController player = GameController.instance.player;
		// The trap starts at the player's position, aimed right or left by Facing.
		Place(selected).InitTrap(selected, player.PlayerPos, Vector3.right * player.GetComponent<Player>().Facing);
		Close();
	}

	public void Close()
	{
		// Every CraftButton, the furnace's too, opens the main controller's confirm.
		GameController.instance.craft.confirm.SetActive(false);
	}

	TrapItem Place(int id)
	{
		// Each trap kind has its own pool at kTrapItemPoolId plus its id, so id 3 uses pool 63.
		TrapItem trap = FastPoolManager.GetPool(Definitions.kTrapItemPoolId + id).FastInstantiate<TrapItem>();
		crafted.Add(trap);
		return trap;
	}

	public void RemoveCraftedItem(GameObject go)
	{
		crafted.Remove(go.GetComponent<TrapItem>());
	}

	public void Upgraded(int id)
	{
		for (int i = 0; i < crafted.Count; i++)
		{
			// Every placed trap of the upgraded kind gets the call, not just the newest one.
			if (crafted[i].Id == id)
			{
				crafted[i].Upgraded();
			}
		}
	}

	public void Save()
	{
		SaveCraftedItems[] items = new SaveCraftedItems[crafted.Count];
		for (int i = 0; i < crafted.Count; i++)
		{
			TrapItem trap = crafted[i];
			items[i] = new SaveCraftedItems();
			items[i].position = trap.transform.position;
			items[i].id = trap.Id;
			items[i].interval = trap.Interval;
			items[i].currentHp = trap.CurrentHP;
			items[i].maxhp = trap.MaxHP;
			items[i].damage = trap.Damage;
			items[i].direction = trap.Direction;
		}
		ES2.Save<SaveCraftedItems>(items, Definitions.kSavePath + "&tag=crafted");
	}

	public void Load()
	{
		if (ES2.Exists(Definitions.kSavePath + "&tag=crafted"))
		{
			foreach (SaveCraftedItems item in ES2.LoadArray<SaveCraftedItems>(Definitions.kSavePath + "&tag=crafted"))
			{
				// Restored traps go through Place, so they join the list just like crafted ones.
				Place(item.id).LoadTrap(item.id, item.position, item.direction, item.maxhp, item.currentHp, item.interval, item.damage);
			}
		}
	}

	public void Reset()
	{
		// TrapItem.Remove takes each trap off the list through RemoveCraftedItem.
		while (crafted.Count > 0)
		{
			crafted[0].Remove();
		}
		Close();
	}
}
