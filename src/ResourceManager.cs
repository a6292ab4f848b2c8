/*
 * Keeps the per-type resource counts for the run and the persistent coin and gem balances, shows
 * them in HUD and menu text, and stores them with ES2. Awake sizes the arrays from the Resource
 * enum and finds the text objects by tag. Start then builds one HUD slot per type, loads coins and
 * gems, and starts cheat detection, so Load and AddResource rely on Start having run. Resources go
 * under the regular save path, while coins and gems go under the persistent path. Each add or
 * consume of a resource also adds score weighted by ResourceValue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class ResourceManager : MonoBehaviour 
{
	[SerializeField] private Sprite[] resourceItemIcon;
	[SerializeField] private GameObject resourceElement;

	[SerializeField] private TextMeshProUGUI coinText;
	[SerializeField] private TextMeshProUGUI menuCoinText;
	[SerializeField] private TextMeshProUGUI menuGemText;
	[SerializeField] private TextMeshProUGUI gemText;

	private HudController hud;
	private ScoreManager score;

	/// <summary>
	/// Indexed by the integer value of each Resource.
	/// </summary>
	private int[] resources;
	private TextMeshProUGUI[] resourceCountText;
	private int resourceCount;

	/// <summary>
	/// Anti-cheat obscured integers, which the detector started in Start watches for tampering.
	/// </summary>
	private ObscuredInt coins = 0;
	private ObscuredInt gems = 0;

    public void Save()
	{
		// Each value is stored under its own tag in the save file.
		ES2.Save(resources, Definitions.kSavePath + "&tag=resources");
		SaveCoins();
		SaveGems();
	}

	public void SaveCoins()
	{
		ES2.Save((int)coins, Definitions.kPersistSavePath + "&tag=resources_coins");
	}

	void SaveGems()
	{
		ES2.Save((int)gems, Definitions.kPersistSavePath + "&tag=resources_gems");
	}

	public void LoadPersist()
	{
		// A missing key leaves the current balance as it is.
		if (ES2.Exists(Definitions.kPersistSavePath + "&tag=resources_coins"))
        {
            coins = ES2.Load<int>(Definitions.kPersistSavePath + "&tag=resources_coins");
		}
		if ( ES2.Exists(Definitions.kPersistSavePath + "&tag=resources_gems"))
		{
            gems = ES2.Load<int>(Definitions.kPersistSavePath + "&tag=resources_gems");
		}

        // A stored balance above 3000 gems is reported through OnFingHackerDetected.
        if (gems > 3000)
        {
            OnFingHackerDetected();
        }

		coinText.text = "" + coins;
		menuCoinText.text = "" + coins;
		menuGemText.text = "" + gems;
		gemText.text = "" + gems;
	}
	public void Load()
	{
		if ( ES2.Exists(Definitions.kSavePath + "&tag=resources") )
		{
			// The loaded array replaces the current one and needs at least resourceCount entries,
			// or the label loop indexes past its end.
			resources = ES2.LoadArray<int>(Definitions.kSavePath + "&tag=resources");
			for ( int i = 0; i < resourceCount; i++ )
			{
				resourceCountText[i].text = "" + resources[i];
			}
		}
    }

    void Awake()
    {
        // Both arrays are sized from the enum, so a new Resource value gets a slot automatically.
        resourceCount = System.Enum.GetValues(typeof(Resource)).Length;
        resources = new int[resourceCount];
        resourceCountText = new TextMeshProUGUI[resourceCount];
        // Each tag must be present in the scene, or the null result makes GetComponent throw.
        coinText = GameObject.FindGameObjectWithTag("CoinText").GetComponent<TextMeshProUGUI>();
        menuCoinText = GameObject.FindGameObjectWithTag("MenuCoinText").GetComponent<TextMeshProUGUI>();
        menuGemText = GameObject.FindGameObjectWithTag("ItemGemText").GetComponent<TextMeshProUGUI>();
        gemText = GameObject.FindGameObjectWithTag("GemText").GetComponent<TextMeshProUGUI>();
    }

    public void Reset()
	{
		// Clears only the run resources. Coins and gems stay as they are.
		resources = new int[resourceCount];
		for ( int i = 0; i < resourceCount; i++ )
		{
			resourceCountText[i].text = "0";
		}
	}

	void Start()
	{
		hud = GameController.instance.hud;
		score = GameController.instance.score;

		for ( int i = 0; i < resources.Length; i++ )
		{
			GameObject go = Instantiate(resourceElement);
			// Passing false keeps the prefab's local layout inside the panel.
			go.transform.SetParent(hud.ResourcePanel.transform, false);
			resourceCountText[i] = go.GetComponentInChildren<TextMeshProUGUI>();
			// Slot i gets icon i, so resourceItemIcon must follow the enum order.
			go.GetComponent<ResourceElementUI>().SetupResourceElementUI((Resource)i, resourceItemIcon[i], 0);
		}

		LoadPersist();
		ObscuredCheatingDetector.StartDetection(OnFingHackerDetected);
	}

	public void OnFingHackerDetected()
	{
		// Stores a flag under the persistent path, sets the static flag and logs the event.
		ES2.Save("true", Definitions.kPersistSavePath + "&tag=confirmhack2");
		GameController.fingHacker = true;
		MyAnalytics.LogClick("HACK", "ConfirmedHack");
	}

	public Sprite ResourceIcon( Resource type )
	{
		return resourceItemIcon[(int)type];
	}

    public void AddResource(Resource re, int value)
    {
        // Score is the weight times the amount. For example, 10 BARK adds 150.
        score.AddScore(ResourceValue(re) * value);
        resources[(int)re] += value;
        resourceCountText[(int)re].text = "" + resources[(int)re];
        // The first time wood reaches 1000, special item 5 is unlocked, and IsUnlocked keeps this
        // from repeating.
        if (re == Resource.WOOD && resources[(int)re] >= 1000 && !GameController.instance.specialManager.IsUnlocked(5))
        {
            GameController.instance.hud.ShowMessageBox("You just unlocked an item!");
            GameController.instance.specialManager.Unlock(5);
            GameController.instance.sound.PlaySfx(SFX.gambleLoot);
        }
    }

	public void ConsumeResource( Resource re, int value )
	{
		// A count above 4000 is logged and the call returns with nothing changed.
		if (resources[(int)re] > 4000)
		{
			MyAnalytics.LogFail("4K_RES_HACK");
			return;
		}
		// Spending also adds score. For example, consuming 20 STONE adds 100.
		score.AddScore(ResourceValue(re) * value);
		resources[(int)re] -= value;
		resourceCountText[(int)re].text = "" + resources[(int)re];
    }

	public int GetResource( Resource re )
	{
		return resources[(int)re];
	}

	public int Coins
	{
		get
		{
			return coins;
		}
	}

	public bool AddCoin( int val, bool reward = false )
	{
		// A withdrawal that would go below zero is refused. With 40 coins, val -50 returns false
		// and nothing changes.
		if ( val < 0 && coins + val < 0 )
		{
			return false;
		}
		// Coins are written to disk only through SaveCoins or Save.
		coins += val;
		coinText.text = "" + coins;
		if (reward)
		{
			// The shake plays only for reward payouts.
			menuCoinText.transform.parent.DOShakePosition(2, 15, 10, 90);
		}
		menuCoinText.text = "" + coins;
		return true;
	}

	public void ShakeMenuCoins()
	{
		menuCoinText.transform.parent.DOShakePosition(2, 15, 10, 90);
	}

	public int Gems
	{
		get
		{
			return gems;
		}
	}

	public bool AddGems( int val )
	{
		if ( val < 0 && gems + val < 0 )
		{
			return false;
		}
		gems += val;
		menuGemText.text = "" + gems;
		gemText.text = "" + gems;
		// Unlike coins, gems are saved right away.
		SaveGems();
		return true;
	}

	public void ResourcePack()
	{
		// Adds 1250 score in total: 250 each for wood and stone, 375 each for bark and gold.
		AddResource(Resource.WOOD, 50);
		AddResource(Resource.STONE, 50);
		AddResource(Resource.BARK, 25);
		AddResource(Resource.GOLD, 25);
	}

	public void ADDTEST()
	{
		// Adds a fixed batch of every resource, plus coins and gems.
		AddResource(Resource.WOOD, 200);
		AddResource(Resource.STONE, 200);
		AddResource(Resource.BARK, 200);
		AddResource(Resource.GOLD, 200);
		AddResource(Resource.SPECIAL, 200);
        AddCoin(300);
        AddGems(10);
	}

    public int ResourceValue( Resource res )
	{
		switch (res)
		{
		case Resource.WOOD:
		case Resource.STONE:
			return 5;
		case Resource.BARK:
		case Resource.GOLD:
			return 15;
		case Resource.SPECIAL:
			return 25;
		// Any other enum value counts as 1.
		default:
			return 1;
		}
	}
}
