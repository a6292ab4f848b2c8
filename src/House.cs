/*
 * Keeps a persistent upgrade level for the house and shows it in the scene. The level is loaded in
 * Awake. UpdateHouse uses it to set the house position, the active upgrade objects, the price
 * label and the healing amount. The level is saved after each paid upgrade. When the player walks
 * into the trigger with enough coins, the upgrade button appears, and that button calls
 * UpgradeHouse.
 */
using UnityEngine;
using TMPro;

public class House : MonoBehaviour {

	public Vector3[] stages;
	public GameObject[] upgrades;
	public TextMeshPro upgradeText;
	public int[] coinsReq;
	
	/// <summary>
	/// Index into stages, upgrades and coinsReq; CanUpgrade stops it from growing past
	/// stages.Length - 1.
	/// </summary>
	int currentStage;
	
	Transform mytransform;
	Level1Healing healing;

	GameObject upgradeButton;

	void Awake()
	{
		mytransform = transform;
		healing = mytransform.GetChild(0).GetComponent<Level1Healing>();
		upgradeButton = mytransform.GetChild(1).GetComponent<HouseUpgrade>().gameObject;

		if (ES2.Exists(Definitions.kPersistSavePath + "&tag=housing"))
		{
			currentStage = ES2.Load<int>(Definitions.kPersistSavePath + "&tag=housing");
		}
	}

		// Use this for initialization
	void Start () {
	
		UpdateHouse();
	}
	
	public void Reset()
	{
		upgradeButton.SetActive(false);
	}
	
	public void Save()
	{
		ES2.Save<int>(currentStage, Definitions.kPersistSavePath + "&tag=housing");
	}

	void UpdateHouse()
	{
	
		mytransform.position = stages[currentStage];
		
		// Stage n turns on upgrades 0 to n-1, so stage 2 shows the first two; null entries are
		// skipped.
		for (int i = 0; i < currentStage; i++)
		{
			
			if (upgrades[i] != null)
			{
				upgrades[i].SetActive(true);
			}
			
		}

		switch(currentStage)
		{
				case 0: upgradeText.text = GameController.instance.lang.Translate("UPGRADE") + "\n 100<sprite=4>"; break;
				case 1: upgradeText.text = GameController.instance.lang.Translate("UPGRADE") + "\n 500<sprite=4>"; break;
				case 2: upgradeText.text = GameController.instance.lang.Translate("UPGRADE") + "\n 2500<sprite=4>"; break;
				default: break;
		}
		
		healing.healing = currentStage;

		// Hides the button once the top stage is reached; with four stages, that is stage 3.
		if (!CanUpgrade)
		{
			upgradeButton.SetActive(false);
		}
	}

	public int Level
	{
		get{
			return currentStage;
		}
	}

	public void SyncHouse(int lvl)
	{
		// Only raises the level, so a lower synced value leaves the current stage unchanged but
		// still refreshes the house.
		if (lvl > currentStage)
		{
			currentStage = lvl;
		}

		UpdateHouse();
	}
	
	public void UpgradeHouse()
	{
		if (CanUpgrade)
		{
			// Stage k charges coinsReq[k] and saves the coins; with too few coins it returns
			// before the stage changes.
			switch(currentStage)
			{
				case 0: if (GameController.instance.resource.Coins >= coinsReq[0])
						{
							GameController.instance.resource.AddCoin(-coinsReq[0],false);
							GameController.instance.resource.SaveCoins();
							GameController.instance.sound.PlaySfx(SFX.upgrade);
						}
						else{
							return;
						}; break;
				case 1: if (GameController.instance.resource.Coins >= coinsReq[1])
						{
							GameController.instance.resource.AddCoin(-coinsReq[1],false);
							GameController.instance.resource.SaveCoins();
							GameController.instance.sound.PlaySfx(SFX.upgrade);
						}
						else{
							return;
						}; break;
				case 2: if (GameController.instance.resource.Coins >= coinsReq[2])
						{
							GameController.instance.resource.AddCoin(-coinsReq[2],false);
							GameController.instance.resource.SaveCoins();
							GameController.instance.sound.PlaySfx(SFX.upgrade);
						}
						else{
							return;
						}; break;
				default: break;
			}
			
			// The new stage is saved before UpdateHouse moves the house and refreshes the label.
			currentStage++;
			Save();
			UpdateHouse();

			MyAnalytics.LogUpgrade("House", "L_"+currentStage);
		}

	}

	public bool CanUpgrade
	{
		get{
			return (currentStage < stages.Length-1);
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!GameController.instance.multiplayer)
		{
			if (CanUpgrade && other.gameObject.layer == Definitions.kPlayerLayer)
			
			{

				// CanUpgrade is checked first, which keeps currentStage a valid price index here.
				if (GameController.instance.resource.Coins >= coinsReq[currentStage])
				{
					UpdateHouse();
					upgradeButton.SetActive(true);
				}
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
		if (!GameController.instance.multiplayer)
		{
			if (other.gameObject.layer == Definitions.kPlayerLayer)
			{
				upgradeButton.SetActive(false);
			}
		}
	}

}
