/*
 * A shop entry for currency. The ids gemsToCoin and coinToGem are handled locally as exchanges: 1
 * gem buys 150 coins, and 500 coins buy 1 gem. Any other id is an in-app product: Init fills its
 * text and icon, and Buy passes the id to the purchase handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CoinSlot : MonoBehaviour 
{
    public Sprite[] iconImages;
    public Image icon;
	public TextMeshProUGUI coinsText;
	public TextMeshProUGUI priceText;
    public Button button;
	public string iapID;


	void Start()
	{
		if (iapID == "gemsToCoin") {
			coinsText.text = "150 <sprite=4>";
			priceText.text = "1 <sprite=5>";
		} else if (iapID == "coinToGem") {
			coinsText.text = "1 <sprite=5>";
			priceText.text = "500 <sprite=4>";
		}

	}
	
    public void Init(string desc, string price, string id)
	{
		coinsText.text = desc + " <sprite=5>";
		
		priceText.text = price;
		iapID = id;

        // The three coin packs use icons 0 to 2 and any other id uses index 3, so iconImages needs
        // four entries.
        if (id == "coins_2000")
        {
            icon.sprite = iconImages[0];
        }
        else if (id == "coins_10000")
        {
            icon.sprite = iconImages[1];
        }else if (id == "coins_50000")
        {
            icon.sprite = iconImages[2];
			coinsText.text += " <color=orange>BEST DEAL!</color>";
        }
        else
        {
            icon.sprite = iconImages[3];
        }
    }

	public void Buy()
	{
		if (iapID == "gemsToCoin") {
			// The exchange needs at least one gem. The new coin total is saved at once, and a
			// failed exchange only plays the shake sound.
			if (GameController.instance.resource.Gems > 0) {
				GameController.instance.sound.PlaySfx(SFX.gem);
				GameController.instance.resource.AddGems(-1);
				GameController.instance.resource.AddCoin(150, reward:false);
				GameController.instance.resource.SaveCoins();
				MyAnalytics.LogGemExchange(GameController.instance.resource.Coins, GameController.instance.resource.Gems);
			} else {
				GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
			}
		} else if (iapID == "coinToGem") {
			// Needs at least 500 coins; the check is >=, so exactly 500 coins is enough to buy one
			// gem.
			if (GameController.instance.resource.Coins >= 500) {
				GameController.instance.sound.PlaySfx(SFX.gem);
				GameController.instance.resource.AddGems(1);
				GameController.instance.resource.AddCoin(-500, reward:false);
				GameController.instance.resource.SaveCoins();
			
				MyAnalytics.LogGemExchange(GameController.instance.resource.Coins, GameController.instance.resource.Gems);
			} else {
				GameController.instance.sound.PlaySfx(SFX.shakeChestOnce);
			}
		} else {
        	GameController.instance.iap.BuyProductID(iapID);     
		}


	}
}
