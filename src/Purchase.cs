using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Listens to Unity IAP events: registers special and coin products, fills shop prices once the
/// store is ready, and turns validated receipts into unlocks or gems.
/// </summary>
public class Purchase:MonoBehaviour, IStoreListener
{

	[SerializeField]
	private TMPro.TextMeshProUGUI cheesePromoIapText;
	[SerializeField]
	private GameObject restoreButton;

	[SerializeField]
	private GameObject coinsPurchasePrefab;
	[SerializeField]
	private Transform coinsPurchaseList;

	[SerializeField]
	private TMPro.TextMeshProUGUI gemsPromoText;

	public static string kSword2 = "sword_2";
	public static string kSword3 = "sword_3";
	public static string kSword4 = "sword_4";
	public static string kSword5 = "sword_5";
	public static string kSword6 = "sword_6";
	public static string kSword7 = "sword_7";
	public static string kSword8 = "sword_8";
	public static string kSword9 = "sword_9";
	public static string kSword10 = "sword_10";
	public static string kSword11 = "sword_11";

	public static string kStaff1 = "staff_1";
	public static string kStaff2 = "staff_2";
	public static string kStaff3 = "staff_3";
	public static string kStaff4 = "staff_4";
	public static string kStaff5 = "staff_5";
	public static string kStaff6 = "staff_6";

	public static string kGun1 = "gun_1";
	public static string kGun2 = "gun_2";
	public static string kGun3 = "gun_3";

	public static string kSpecial1 = "special_1";

	public static string kHat2 = "hat_2";
	public static string kHat3 = "hat_3";
	public static string kHat4 = "hat_4";
	public static string kHat5 = "hat_5";
	public static string kHat6 = "hat_6";
	public static string kHat7 = "hat_7";
	public static string kHat8 = "hat_8";
	public static string kHat9 = "hat_9";
	public static string kHat10 = "hat_10";
	public static string kHat11 = "hat_11";
	public static string kHat12 = "hat_12";
	public static string kHat13 = "hat_13";
	public static string kHat14 = "hat_14";

	public static string kArmor2 = "armor_2";
	public static string kArmor3 = "armor_3";
	public static string kArmor4 = "armor_4";
	public static string kArmor5 = "armor_5";
	public static string kArmor6 = "armor_6";
	public static string kArmor7 = "armor_7";
	public static string kArmor8 = "armor_8";
	public static string kArmor9 = "armor_9";
	public static string kArmor10 = "armor_10";
	public static string kArmor11 = "armor_11";
	public static string kArmor12 = "armor_12";
	public static string kArmor13 = "armor_13";

	public static string kCoins2000 = "coins_2000";
	public static string kCoins10000 = "coins_10000";
	public static string kCoins50000 = "coins_50000";
	public static string kCoins100000 = "coins_100000";

	/// <summary>
	/// Gem amounts granted per coin product, indexed in the same order as the coins array, so
	/// coins_2000 gives 10 and coins_100000 gives 500.
	/// </summary>
	public static int[] coinsValue = { 10, 50, 250, 500 };

	/// <summary>
	/// Array order matters: the matching index plus one becomes the item id handed to the weapon
	/// manager, so sword_2 maps to id 1.
	/// </summary>
	private string[] weapons = new string[] { kSword2, kSword3, kSword4, kSword5, kSword6, kSword7, kSword8, kSword9, kSword10, kSword11, kStaff1, kStaff2, kStaff3, kStaff4, kStaff5, kStaff6, kGun1, kGun2, kGun3 };
	private string[] hats = new string[] { kHat2, kHat3, kHat4, kHat5, kHat6, kHat7, kHat8, kHat9, kHat10, kHat11, kHat12, kHat13, kHat14 };
	private string[] specials = new string[] { kSpecial1 };
	private string[] armors = new string[] { kArmor2, kArmor3, kArmor4, kArmor5, kArmor6, kArmor7, kArmor8, kArmor9, kArmor10, kArmor11, kArmor12, kArmor13 };
	private string[] coins = new string[] { kCoins2000, kCoins10000, kCoins50000, kCoins100000 };

	private string platform;

	/// <summary>
	/// Static so a second Purchase instance sees an already initialized store and skips registering
	/// products again.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	private ConfigurationBuilder builder;

	public void StartIAPLoad()
	{
		// The builder is created once and kept, because InitializePurchasing adds products to it
		// and must not run before it exists.
		if (builder == null)
		{
			builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		}

		if (m_StoreController == null)
		{
			InitializePurchasing();
		}

		// Platform label is only used when logging transactions; anything other than Android or
		// iPhone is logged as Windows.
		if (Application.platform == RuntimePlatform.Android)
		{
			platform = "Android";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platform = "Apple";
		}
		else
		{
			platform = "Windows";
		}
	}
	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Only specials and coins are registered with the store; weapons, hats and armors are
		// never added here, so the store will not return them as products.
		for (int i = 0; i < specials.Length; i++)
		{
			builder.AddProduct(specials[i], ProductType.NonConsumable);
		}

		for (int i = 0; i < coins.Length; i++)
		{
			builder.AddProduct(coins[i], ProductType.Consumable);
		}

		// Kick off the remainder of the set-up with an asynchrounous call
		UnityPurchasing.Initialize(this, builder);
	}
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	public void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		try
		{
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					// Logged as a click before the purchase starts; the result arrives later in
					// ProcessPurchase or OnPurchaseFailed.
					var itemName = String.Format("Purchasing product asychronously: '{0}'", product.definition.id);
					MyAnalytics.LogClick(itemName, "Purchase");
					m_StoreController.InitiatePurchase(product);
				} else {
					MyAnalytics.LogFail("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				MyAnalytics.LogFail("BuyProductID FAIL. Not initialized.");
			}
		}
		catch (Exception e) {
			MyAnalytics.LogFail("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}

	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			MyAnalytics.LogFail("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			MyAnalytics.LogFail("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// Runs only after initialization; product lookups assume every registered id exists in the
	/// store catalog.
	/// </summary>
	private void SetupPackages() {
		for (int i = 0; i < specials.Length; i++)
		{
			Product product = m_StoreController.products.WithID(specials[i]);
			if (i == 0) {
				// The first special also drives the promo price label.
				cheesePromoIapText.text = product.metadata.localizedPriceString;
			}
			GameController.instance.specialManager.SetPrice(i, product.metadata.localizedPriceString, product.availableToPurchase, product.hasReceipt, specials[i]);
		}
		for (int i = 0; i < coins.Length; i++)
		{
			Product product = m_StoreController.products.WithID(coins[i]);
			// Each call adds new slots, so running this again would list every coin pack twice.
			GameObject go = Instantiate(coinsPurchasePrefab);
			go.transform.SetParent(coinsPurchaseList, false);
			go.GetComponent<CoinSlot>().Init(coinsValue[i].ToString(), product.metadata.localizedPriceString, coins[i]);
			// The 10000 pack's price is shown on the gems promo label.
			if (coins[i] == kCoins10000) {
				gemsPromoText.text = product.metadata.localizedPriceString;
			}
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
		SetupPackages();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		MyAnalytics.LogFail("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Receipts are checked locally against the tangled store keys and the app bundle id before
		// anything is granted.
		CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		string transId = String.Empty;
		string productIdFromValidator = String.Empty;
		try
		{
			IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
			int[] hankoneteCategories;
			foreach (IPurchaseReceipt productReceipt in result)
			{
				productIdFromValidator = productReceipt.productID;
				var purchaseDate = productReceipt.purchaseDate;
				transId = productReceipt.transactionID;
				// Category -1 means the receipt names a product this class does not know, which is
				// handled as a forged purchase.
				hankoneteCategories = CheckIfProductIdIsGood(productIdFromValidator);
				if (hankoneteCategories[0] > -1)
				{
					GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
					if (null != google)
					{
						// For Google receipts the id is checked again from the Google-specific
						// receipt before unlocking.
						int[] hankoneteCategoriesGoogle = CheckIfProductIdIsGood(google.productID);
						if (hankoneteCategoriesGoogle[0] > -1)
						{
							UnlockItem(hankoneteCategoriesGoogle[0], hankoneteCategoriesGoogle[1]);
						}
						else
						{
							MyAnalytics.LogFail("Invalid Receipt:" + google.productID);
						}
					}
					else
					{
						UnlockItem(hankoneteCategories[0], hankoneteCategories[1]);
					}
				}
				else
				{
					MyAnalytics.LogFail("FAKE PURCHASE:" + productIdFromValidator);
					// Throwing leaves the loop, so no receipts after a bad one are granted in this
					// call.
					throw new IAPSecurityException();
				}

				var product = m_StoreController.products.WithID(productIdFromValidator);
				MyAnalytics.LogTransaction(product.metadata.isoCurrencyCode, product.metadata.localizedPriceString, productIdFromValidator, platform);
			}
		}
		catch (IAPSecurityException)
		{
			MyAnalytics.LogFail("Invalid Receipt:" + args.purchasedProduct.definition.id);
			// Returns Complete even when validation fails, so the store stops redelivering the
			// transaction and nothing is granted for it.
			return PurchaseProcessingResult.Complete;
		}
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Category and id come from CheckIfProductIdIsGood; categories outside 0 to 4 do nothing.
	/// </summary>
	private void UnlockItem(int category, int id) {
		switch(category) {
			case 0:
				GameController.instance.weaponManager.Unlock(id);
				break;
			case 1:
				GameController.instance.hatManager.Unlock(id);
				break;
			case 2:
				GameController.instance.armorManager.Unlock(id);
				break;
			case 3:
				GameController.instance.specialManager.Unlock(id);
				// A special also grants 1000 coins and saves them straight away.
				GameController.instance.resource.AddCoin(1000, false);
				GameController.instance.resource.SaveCoins();
				break;
			case 4:
				// Gems come from coinsValue by index, e.g. id 2 grants 250.
				GameController.instance.resource.AddGems(coinsValue[id]);
				GameController.instance.sound.PlaySfx(SFX.gem);
				break;
		}
	}

	/// <summary>
	/// Returns {category, id}: 0 weapon, 1 hat, 2 armor, 3 special, 4 coins, or {-1, -1} if no
	/// match. Special and coin ids start at 0; the others start at 1.
	/// </summary>
	private int[] CheckIfProductIdIsGood(string productId) {
		int[] hankoneteCategories = new int[2];
		hankoneteCategories[0] = -1;
		hankoneteCategories[1] = -1;
		if (hankoneteCategories[0] == -1)
		{
			// SPECIALES
			for (int i = 0; i < specials.Length; i++)
			{
				if (string.Equals(productId, specials[i], StringComparison.Ordinal))
				{
					hankoneteCategories[0] = 3;
					hankoneteCategories[1] = i;
					break;
				}
			}
		}

		if (hankoneteCategories[0] == -1)
		{
			// COINS
			for (int i = 0; i < coins.Length; i++)
			{
				if (string.Equals(productId, coins[i], StringComparison.Ordinal))
				{
					hankoneteCategories[0] = 4;
					hankoneteCategories[1] = i;
					break;
				}
			}
		}

		// WEAPONS
		for (int i = 0; i < weapons.Length; i++)
		{
			if (string.Equals(productId, weapons[i], StringComparison.Ordinal))
			{
				hankoneteCategories[0] = 0;
				hankoneteCategories[1] = i + 1;
				break;
			}
		}

		if (hankoneteCategories[0] == -1)
		{
			// HATS
			for (int i = 0; i < hats.Length; i++)
			{
				if (string.Equals(productId, hats[i], StringComparison.Ordinal))
				{
					hankoneteCategories[0] = 1;
					hankoneteCategories[1] = i + 1;
					break;
				}
			}
		}

		if (hankoneteCategories[0] == -1)
		{
			// ARMORS
			for (int i = 0; i < armors.Length; i++)
			{
				if (string.Equals(productId, armors[i], StringComparison.Ordinal))
				{
					hankoneteCategories[0] = 2;
					hankoneteCategories[1] = i + 1;
					break;
				}
			}
		}

		return hankoneteCategories;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		MyAnalytics.LogFail("OnPurchaseFailed " + product.definition.id + " FailReason: " + failureReason);
	}
}
