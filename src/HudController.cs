/*
 * Drives the menus, panels and messages of the heads-up display. Awake slides the popup panels out
 * of view. Each Show method either activates a panel and slides it in, or slides it out, often
 * with a click sound. Some calls also change game state: a message box pauses the game until it is
 * hidden, the game-over panel saves coins, and closing the furnace panel closes the furnace.
 * Monster spawn names are shown one at a time, for two seconds each, through a queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

public class HudController : MonoBehaviour {

	[SerializeField]
	GameObject resourcePanel;
	[SerializeField]
	TextMeshProUGUI gameoverScore;
	[SerializeField]
	GameObject menu;
	[SerializeField]
	GameObject gameover;
	[SerializeField]
	GameObject itemsPanel;
	[SerializeField]
	GameObject confirmQuit;
	[SerializeField]
	GameObject options;
	[SerializeField]
	GameObject messageBox;
	[SerializeField]
	TextMeshProUGUI messageText;
	[SerializeField]
	TextMeshProUGUI startButtonText;
	[SerializeField]
	GameObject equipmentButton;
	[SerializeField]
	GameObject noEquipmentChangeText;
	[SerializeField]
	GameObject fullHPPromo;
	[SerializeField]
	GameObject furanceCraft;
	[SerializeField]
	GameObject multiplayerMenu;
	[SerializeField]
	GameObject disconnectButton;
	[SerializeField]
	GameObject menuCoinStats;
	[SerializeField]
	GameObject emoticons;
	[SerializeField]
	GameObject emoticonsButton;
	[SerializeField]
	UnityEngine.UI.Button gemsContainerButton;
	[SerializeField]
	GameObject monsterList;
	[SerializeField]
	GameObject mySplash;

	[SerializeField]
	TextMeshProUGUI spawnText;
	Transform spawnTextTrans;

	/// <summary>
	/// True while a spawn name is on screen; new names are queued instead of shown.
	/// </summary>
	bool spawnTextShown;

	/// <summary>
	/// Names waiting to be shown, kept in arrival order.
	/// </summary>
	List<string> spawnNames = new List<string>();

	/// <summary>
	/// Every name announced or queued since the last Reset, so each name appears once per game.
	/// </summary>
	List<string> spawned = new List<string>();

	WaitForSeconds twoSeconds = new WaitForSeconds(2);

	void Awake()
	{
		
		GUIAnimSystem.Instance.MoveOut(gameover.transform, true);
		GUIAnimSystem.Instance.MoveOut(itemsPanel.transform, true);
		GUIAnimSystem.Instance.MoveOut(confirmQuit.transform, true);
		GUIAnimSystem.Instance.MoveOut(options.transform, true);
		GUIAnimSystem.Instance.MoveOut(messageBox.transform, true);
		GUIAnimSystem.Instance.MoveOut(emoticons.transform, true);
		GUIAnimSystem.Instance.MoveOut(monsterList.transform, true);

		spawnTextTrans = spawnText.transform;
		GUIAnimSystem.Instance.MoveOut(spawnTextTrans, true);

		multiplayerMenu.SetActive(false);
			

	}
	
	// Use this for initialization
	void Start () {
	
		if (GameController.instance.HasSave())
		{
			startButtonText.text = GameController.instance.lang.Translate("CONTINUE");
		}

		// The splash image is hidden half a second after start.
		Invoke("GO", 0.5f);
	}

	void GO()
	{
		mySplash.SetActive(false);
	}
	
	public void Reset()
	{
		if (!GameController.instance.HasSave())
		{
			startButtonText.text = GameController.instance.lang.Translate("NEW GAME");
		}

		ShowFullHPPromo(false);

		// Clearing the spawn lists lets every monster name be announced again in the next game.
		ResetSpawned();

		ShowFuranceCraft(false);
	}
	
	public GameObject ResourcePanel
	{
		get {return resourcePanel;}
	}

	/// <summary>
	/// Returns the open quit dialog first, then the options panel, or null when neither is active.
	/// </summary>
	public GameObject HudDisplayed()
	{
		if (confirmQuit.activeInHierarchy)
		{
			return confirmQuit;
		}
		else
			if (options.activeInHierarchy)
			{
				return options;
			}
			else
		return null;
	}

	public void GoGemsPanel()
	{
		gemsContainerButton.onClick.Invoke();
	}
	
	public void HideMessageBox()
	{
		GUIAnimSystem.Instance.MoveOut(messageBox.transform, true);
		GameController.instance.Pause(false);
	}
	
	public void ShowMenuCoinStats(bool show)
	{
		menuCoinStats.SetActive(show);
	}
	
	/// <summary>
	/// The chat is enabled or disabled together with the emoticons button.
	/// </summary>
	public void ShowEmoticonsButton(bool show)
	{
		emoticonsButton.SetActive(show);
		GameController.instance.chat.EnableChat(show);

	}
	
	public void ShowMonsterList(bool show)
	{
		GameController.instance.sound.PlayClick();
		// Any other call, including a show request while the list is already active, slides the
		// list out, so a second show closes it.
		if (show && !monsterList.activeInHierarchy)
		{
			MyAnalytics.LogClick("ShowMonsterList","Click");
			
			monsterList.SetActive(true);
			GUIAnimSystem.Instance.MoveIn(monsterList.transform, true);
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(monsterList.transform, true);
		}
	}
	
	public void ShowEmoticons(bool show)
	{
		// As with the monster list, asking to show an already active panel hides it.
		if (show && !emoticons.activeInHierarchy)
		{
			emoticons.SetActive(true);
			GUIAnimSystem.Instance.MoveIn(emoticons.transform, true);
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(emoticons.transform, true);
		}
	}
	
	public void ShowMessageBox(string message)
	{
		messageBox.SetActive(true);
		messageText.text = message;

		GUIAnimSystem.Instance.MoveIn(messageBox.transform, true);
		// The pause lasts until HideMessageBox is called.
		GameController.instance.Pause(true);
	}


	/// <summary>
	/// Closes only one window per call, and the quit dialog takes priority over options.
	/// </summary>
	public void CloseOpenedWindow()
	{
		if (confirmQuit.activeInHierarchy)
		{
			ShowQuitPanel(false);
		}
		else
			if (options.activeInHierarchy)
			{
				ShowOptionsPanel(false);
			}
	}

	public void ShowFullHPPromo(bool show)
	{
		fullHPPromo.SetActive(show);
	}

	public void ShowFuranceCraft(bool show)
	{
		furanceCraft.SetActive(show);
		if (!show)
		{
			// Hiding the craft panel also closes the furnace itself.
			GameController.instance.furance.Close();
		}
	}


	public void SwitchToMultiplayer(bool yes)
	{
		if (yes)
		{
			menu.SetActive(false);
			multiplayerMenu.SetActive(true);
		}
		else
		{
			menu.SetActive(true);
			multiplayerMenu.SetActive(false);
		}
	}

	public void ShowMultiplayerMenu(bool show)
	{
		if (show)
		{
			multiplayerMenu.SetActive(true);
			ShowMenuCoinStats(true);
		}
		else
		{
			multiplayerMenu.SetActive(false);
		}
	}

	public void ShowDisconnectButton(bool show)
	{
		disconnectButton.SetActive(show);
	}

	public void ShowMenu(bool show)
	{

		// In multiplayer, the multiplayer menu takes the place of the main menu.
		if (GameController.instance.multiplayer)
		{
			ShowMultiplayerMenu(show);
			return;
		}

		if (show)
		{
			
			ShowMenuCoinStats(true);
			
			menu.SetActive(true);
			GUIAnimSystem.Instance.MoveIn(menu.transform, true);
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(menu.transform, true);
		}

	}

	public void ShowOptionsPanel(bool show)
	{
		GameController.instance.sound.PlayClick();
		
		if (show)
		{
			
			options.SetActive(true);
			GUIAnimSystem.Instance.MoveIn(options.transform, true);
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(options.transform, true);
		}
		
	}

	public void ShowItemPanel(bool show)
	{
		GameController.instance.sound.PlayClick();
		
		if (show)
		{
			// The note is shown only when a saved single-player game exists.
			noEquipmentChangeText.SetActive(GameController.instance.HasSave() && !GameController.instance.multiplayer);

			itemsPanel.SetActive(true);
			GUIAnimSystem.Instance.MoveIn(itemsPanel.transform, true);
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(itemsPanel.transform, true);
		}

	}

	public void ShowQuitPanel(bool show)
	{
		GameController.instance.sound.PlayClick();
		
		if (show)
		{
			confirmQuit.SetActive(true);
			
			GUIAnimSystem.Instance.MoveIn(confirmQuit.transform, true);
			
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(confirmQuit.transform, true);
		}
		
	}

	public void HideGameOver()
	{
		GameController.instance.sound.PlayClick();
		ShowGameover(false);
	}
	
	public void ShowGameover(bool show, int score = 0)
	{

		if (show)
		{

			// Coins are saved before the score counts up over 2.5 seconds with scrambled digits.
			GameController.instance.resource.SaveCoins();
			gameoverScore.DOText(score.ToString(), 2.5f, true, ScrambleMode.Numerals);
			gameover.SetActive(true);
			GUIAnimSystem.Instance.MoveIn(gameover.transform, true);
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(gameover.transform, true);
		}

	}

	void ResetSpawned()
	{
		spawned.Clear();
		spawnNames.Clear();
	}

	public void SpawnText(string name)
	{
		// A name that was already announced or queued this game is ignored.
		if (!spawned.Contains(name))
		{
			spawned.Add(name);
			if (!spawnTextShown)
			{
				spawnText.text = name;
				GUIAnimSystem.Instance.MoveIn(spawnTextTrans, true);
				StartCoroutine(HideSpawnText());
			}
			else
			{
				spawnNames.Add(name);
			}
		}
	}

	/// <summary>
	/// Each run shows one name for two seconds, then starts itself again for the next queued name;
	/// the panel slides out only when the queue is empty. For example, if names A, B and C arrive
	/// together, they show as A, then B, then C, over six seconds in all.
	/// </summary>
	IEnumerator HideSpawnText()
	{
		spawnTextShown = true;
		yield return twoSeconds;
		spawnTextShown = false;
		if (spawnNames.Count > 0)
		{
			spawnText.text = spawnNames[0];
			spawnNames.RemoveAt(0);
			StartCoroutine(HideSpawnText());
		}
		else
		{
			GUIAnimSystem.Instance.MoveOut(spawnTextTrans, true);

		}
	}
}
