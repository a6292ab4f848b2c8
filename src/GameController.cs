using UnityEngine;

/// <summary>
/// The scene's hub: holds the parts, starts, saves and ends a run, and handles the back key and
/// the quality setting.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;
	public static bool fingHacker;

	public SoundController sound;
	public ResourceManager resource;
	public LanguageController lang;
	public HudController hud;
	public ScoreManager score;
	public TimeController timeController;
	public GridController grid;
	public EnemyController enemyController;
	public CraftController craft;
	public CraftController furance;
	public UpgradeController upgrade;
	public PreviewController preview;
	public ItemManager armorManager;
	public ItemManager hatManager;
	public ItemManager weaponManager;
	public ItemManager specialManager;
	public Purchase iap;
	public AdManager ad;
	public ChatScript chat;
	public TakeScreenShot screenshot;
	public MyNetworkManager networkManager;
	public MonsterList monsterList;
	public SocialController social;

	public PlayerController player;
	public int armorId;
	public int hatId;
	public int weaponId;
	public bool multiplayer;

	[SerializeField]
	private PlayerController localPlayer;
	[SerializeField]
	private House house;

	bool paused;

	void Awake()
	{
		instance = this;
		// ResourceManager writes this flag once tampering is detected.
		fingHacker = ES2.Exists(Definitions.kPersistSavePath + "&tag=confirmhack2");
		armorId = PlayerPrefs.GetInt("armorId", 0);
		hatId = PlayerPrefs.GetInt("hatId", 0);
		weaponId = PlayerPrefs.GetInt("weaponId", 0);
		QualitySettings.SetQualityLevel(Quality ? 1 : 0);
	}

	void Start()
	{
		iap.StartIAPLoad();
		hud.ShowMenu(true);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (hud.HudDisplayed() != null)
			{
				hud.CloseOpenedWindow();
			}
			else
			{
				hud.ShowQuitPanel(true);
			}
		}
	}

	public void StartGame()
	{
		sound.PlayClick();
		player = localPlayer;
		if (HasSave())
		{
			score.Load();
			resource.Load();
			timeController.Load();
			upgrade.Load();
			player.Load();
			enemyController.Load();
			craft.Load();
		}
		else
		{
			player.NewGame();
		}
		hud.ShowMenu(false);
		hud.ShowMenuCoinStats(false);
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	public bool HasSave()
	{
		return ES2.Exists(Definitions.kSavePath);
	}

	public void Save()
	{
		score.Save();
		resource.Save();
		timeController.Save();
		upgrade.Save();
		player.Save();
		enemyController.Save();
		craft.Save();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			OnApplicationQuit();
		}
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("armorId", armorId);
		PlayerPrefs.SetInt("hatId", hatId);
		PlayerPrefs.SetInt("weaponId", weaponId);
		// A network game is not a single-player run, so it is never saved as one.
		if (!IsGameOver() && !multiplayer)
		{
			Save();
		}
	}

	public void Pause(bool pause)
	{
		paused = pause;
	}

	public bool IsPlaying()
	{
		return !IsGameOver() && !paused;
	}

	public bool IsPaused()
	{
		return paused;
	}

	/// <summary>
	/// A game runs while the current player is in the world: NewGame and Load put it there, Reset
	/// takes it out, and a network player is gone once its game ends.
	/// </summary>
	public bool IsGameOver()
	{
		return player == null || !player.gameObject.activeSelf;
	}

	public void Reset()
	{
		score.Reset();
		resource.Reset();
		timeController.Reset();
		hud.Reset();
		house.Reset();
		grid.Reset();
		enemyController.Reset();
		craft.Reset();
		upgrade.Reset();
		if (player != null)
			player.Reset();
	}

	/// <summary>
	/// Ends only a game in play; a network game's end resets its player out of the world just before.
	/// </summary>
	public void GameOver()
	{
		if (IsGameOver() && !multiplayer)
			return;
		hud.ShowGameover(true, score.Score);
		social.PostHighScore(score.Score);
		MyAnalytics.LogDead(timeController.Day.ToString(), string.Empty);
		// The run save goes before Reset, so the start button says NEW GAME again.
		if (!multiplayer)
		{
			ES2.Delete(Definitions.kSavePath);
		}
		Reset();
		hud.ShowMenu(true);
	}

	public bool Quality
	{
		get { return PlayerPrefs.GetInt("quality", 1) == 1; }
	}

	public void ToggleQuality()
	{
		PlayerPrefs.SetInt("quality", Quality ? 0 : 1);
		QualitySettings.SetQualityLevel(Quality ? 1 : 0);
	}
}
