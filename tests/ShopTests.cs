/*
 * Shop and economy checks. End-to-end runs start the host with coins and gems written straight
 * into its save, then cover buying and equipping slots, rolls, exchanges, store products and
 * prices, the rewarded ad, the day-4 chest and short unlock saves. In-process checks on the shared
 * scene cover resource limits, receipt validation, the ad fallback, chest gems by day and special
 * loot. Each in-process test saves the values it changes and restores them afterwards.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;

public class ShopTests
{
	/// <summary>Sets tags of an ES2 file in the data folder (int, float or bool[] values), as the game writes them.</summary>
	internal static void Es2(string data, string file, params object[] tagValues)
	{
		// The file is a count followed by entries of tag, byte length and bytes. Existing tags are
		// kept and only the given ones are replaced or added.
		string path = Path.Combine(data, file);
		var d = new Dictionary<string, byte[]>();
		// The reader is closed before the file is recreated below, so both never hold the file at
		// once.
		if (File.Exists(path))
			using (var r = new BinaryReader(File.OpenRead(path)))
				for (int n = r.ReadInt32(); n > 0; n--)
					d[r.ReadString()] = r.ReadBytes(r.ReadInt32());
		for (int i = 0; i < tagValues.Length; i += 2)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			// An int or float takes 4 bytes, and a bool array takes its length followed by one
			// byte per value. For example, three bools take 7 bytes. Any other value fails the
			// cast to bool[].
			if (tagValues[i + 1] is int v) w.Write(v);
			else if (tagValues[i + 1] is float f) w.Write(f);
			else { var a = (bool[])tagValues[i + 1]; w.Write(a.Length); foreach (bool b in a) w.Write(b); }
			d[(string)tagValues[i]] = ms.ToArray();
		}
		// File.Create truncates the file, so every entry, old and new, is written back.
		using var o = new BinaryWriter(File.Create(path));
		o.Write(d.Count);
		foreach (var e in d) { o.Write(e.Key); o.Write(e.Value.Length); o.Write(e.Value); }
	}

	/// <summary>
	/// A new data folder whose persistent save starts with the given coins and gems.
	/// </summary>
	static string Wallet(int coins, int gems)
	{
		string data = Game.NewData();
		Es2(data, "persist.es2", "resources_coins", coins, "resources_gems", gems);
		return data;
	}

	[Fact]
	public void LockedSlotsBuyWithGemsUnlockedOnesEquipPreviewAndAreWorn()
	{
		// With 100 gems, each locked slot is tapped twice: the first tap buys it and the second
		// equips it.
		string output = Game.Run(Wallet(0, 100), "tap ItemsButton", "tap HatSlot#3", "tap HatSlot#3", "tap ArmorSlot#4", "tap ArmorSlot#4",
			"tap WeaponSlot#20", "print", "tap CloseItems", "tap StartButton", "print");
		Assert.Contains("text ItemGemText: 55", Game.Shown(output, 1, "text ItemGemText"));
		// "text HatSlotClick: " is 19 characters long and "text ArmorSlotClick: " is 21, so the
		// Substring calls keep only the button text.
		Assert.Equal(new[] { "EQUIP", "10 <sprite=5>", "EQUIPPED" }, Game.Shown(output, 1, "text HatSlotClick").Take(3).Select(l => l.Substring(19)));
		Assert.Equal(new[] { "EQUIP", "10 <sprite=5>", "20 <sprite=5>", "EQUIPPED" }, Game.Shown(output, 1, "text ArmorSlotClick").Take(4).Select(l => l.Substring(21)));
		// The last weapon slot still shows its price of 120 gems, since the buys above left too
		// few.
		Assert.Equal("text WeaponSlotClick: 120 <sprite=5>", Game.Shown(output, 1, "text WeaponSlotClick").Last());
		Assert.Equal(new[] { "image PreviewBody: armorBody3", "image PreviewArm: armorArm3", "image PreviewLLeg: armorLeg3", "image PreviewRLeg: armorLeg3",
			"image PreviewHat: Helmet" }, Game.Shown(output, 1, "image Preview"));
		Assert.StartsWith("player hp 110/110", Game.Shown(output, "player")[0]);
	}

	[Fact]
	public void RollTakesCoinsAndUnlocksOneEntryAndShortCoinsDoNothing()
	{
		// The second roll comes with no coins left, so only one roll click is logged.
		string output = Game.Run(Wallet(100, 0), "tap ItemsButton", "tap RollButton", "wait 2.5", "tap GrabButton", "tap RollButton", "wait 2.5", "print");
		Assert.Contains("text MenuCoinText: 0", output);
		Assert.Single(output.Split('\n'), l => l.Contains("Click {Button=RollItem}"));
		// Only lines ending in exactly "EQUIP" count, not "EQUIPPED". The single prize shows
		// either as one such slot or as a gem count of 1.
		int unlocked = Game.Shown(output, "text ").Count(l => l.EndsWith("SlotClick: EQUIP"));
		Assert.Equal(1, unlocked + (output.Contains("text ItemGemText: 1") ? 1 : 0));
		// Closed while it shakes, the paid roll still opens.
		output = Game.Run(Wallet(100, 0), "tap ItemsButton", "tap RollButton", "tap CloseItems", "tap ItemsButton", "tap GrabButton", "print");
		unlocked = Game.Shown(output, "text ").Count(l => l.EndsWith("SlotClick: EQUIP"));
		Assert.Equal(1, unlocked + (output.Contains("text ItemGemText: 1") ? 1 : 0));
	}

	[Fact]
	public void ExchangeSwapsGemsAndCoinsWhenThereIsEnoughAndPacksGoToTheStore()
	{
		// From 500 coins, two exchanges leave 0 coins and 1 gem, so the second tap does nothing.
		// Two swaps back leave 150 coins and 0 gems in the same way.
		string output = Game.Run(Wallet(500, 0), "tap ItemsButton", "tap coinToGem", "tap coinToGem", "print",
			"tap gemsToCoin", "tap gemsToCoin", "print", "tap CoinPackSlot");
		Assert.Contains("text MenuCoinText: 0", Game.Shown(output, 1, "text MenuCoinText"));
		Assert.Contains("text ItemGemText: 1", Game.Shown(output, 1, "text ItemGemText"));
		Assert.Contains("text MenuCoinText: 150", Game.Shown(output, 2, "text MenuCoinText"));
		Assert.Contains("text ItemGemText: 0", Game.Shown(output, 2, "text ItemGemText"));
		// The coin pack tap starts a store purchase.
		Assert.Contains("Purchasing product asychronously: 'coins_2000'", output);
	}

	[Fact]
	public void StoreSetsUpProductsAndPricesAndAnUnpaidBuyGrantsNothing()
	{
		// The purchasing library here declines every purchase, so both buys must fail and grant no
		// gems. Restoring is refused on the Android platform.
		string output = Game.Run(Game.NewData(), "tap ItemsButton", "tap SpecialSlot", "tap CoinPackSlot#4", "tap RestoreButton", "print");
		Assert.Equal(new[] { "text CoinPackSlotCoins: 10 <sprite=5>", "text CoinPackSlotCoins: 50 <sprite=5>",
			"text CoinPackSlotCoins: 250 <sprite=5> <color=orange>BEST DEAL!</color>", "text CoinPackSlotCoins: 500 <sprite=5>" }, Game.Shown(output, "text CoinPackSlotCoins"));
		Assert.Equal(new[] { "text CoinPackSlotPrice: $0.99", "text CoinPackSlotPrice: $4.99", "text CoinPackSlotPrice: $19.99", "text CoinPackSlotPrice: $34.99" },
			Game.Shown(output, "text CoinPackSlotPrice"));
		Assert.Contains("text CheesePrice: $1.99", output);
		Assert.Contains("text GemsPromoPrice: $4.99", output);
		Assert.Equal("text SpecialSlotClick: $1.99", Game.Shown(output, "text SpecialSlotClick")[0]);
		Assert.Contains("OnPurchaseFailed special_1 FailReason: PaymentDeclined", output);
		Assert.Contains("OnPurchaseFailed coins_100000 FailReason: PaymentDeclined", output);
		Assert.Contains("text ItemGemText: 0", output);
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", output);
	}

	[Fact]
	public void RewardedAdPaysItsCoinsOnce()
	{
		string data = Game.NewData();
		// One ad gives one video and one reward. A second run on the same data shows the 50 coins
		// were saved.
		string output = Game.Run(data, "tap AdButton", "wait 0.5", "print");
		Assert.Single(output.Split('\n'), l => l.Contains("[ads] rewarded video shown"));
		Assert.Single(output.Split('\n'), l => l.Contains("RewardingCoins"));
		Assert.Contains("text MenuCoinText: 50", Game.Run(data, "print"));
	}

	[Fact]
	public void ChestFallsOnTheFourthDayOpensAfterTheAdSpraysEightyItemsAndFades()
	{
		string data = Game.NewData();
		Game.Run(data, "tap StartButton", "wait 0.1", "quit");
		// The first run creates a run save; it is then moved to day 3 at 235 seconds, so the chest
		// falls soon after continuing.
		Es2(data, "run.es2", "time_currentday", 3, "time_seconds", 235f);
		// Taps while it falls and after it opened reach no collider: one ad, one spray.
		string output = Game.Run(data, "tap StartButton", "wait 6.5", "tap ChestDrop", "wait 2.5", "print", "tap ChestDrop", "wait 0.2", "tap ChestDrop",
			"wait 3.6", "print", "wait 1.5", "print");
		Assert.Contains("text DayText: Day 4", output);
		// The first print shows the chest landed at a height of 0.7.
		Assert.EndsWith(" 0.7", Game.Shown(output, 1, "chest  at").Single());
		Assert.Single(output.Split('\n'), l => l.Contains("[ads] rewarded video shown"));
		Assert.Single(Game.Shown(output, 2, "chest ChestDropOpen at"));
		// The second print, after the ad, shows the open chest and the 80 sprayed items.
		Assert.Equal(80, Game.Shown(output, 2, "item ").Length);
		// By the third print the chest has faded away.
		Assert.Empty(Game.Shown(output, 3, "chest"));
	}

	[Fact]
	public void ItemManagerLoadsAShorterSaveWithTheRestLocked()
	{
		string data = Game.NewData();
		// The saved unlock arrays are shorter than the item lists: three weapons and one special.
		Es2(data, "persist.es2", "unlocks_0", new[] { true, false, true }, "unlocks_3", new[] { false });
		string output = Game.Run(data, "tap ItemsButton", "print");
		// The fourth weapon lies past the saved array and shows its price as locked.
		Assert.Equal(new[] { "text WeaponSlotClick: EQUIPPED", "text WeaponSlotClick: EQUIP", "text WeaponSlotClick: 20 <sprite=5>",
			"text WeaponSlotClick: 30 <sprite=5>" }, Game.Shown(output, "text WeaponSlotClick").Take(4));
		// All specials after the first lie past the saved array and show as not yet found.
		Assert.Equal(new[] { "text SpecialSlotClick: EQUIPPED" }.Concat(Enumerable.Repeat("text SpecialSlotClick: NOT FOUND IN CHEST", 6)),
			Game.Shown(output, "text SpecialSlotClick"));
	}
}

[Collection("in-process")]
public class ShopRuleTests
{
	[Fact]
	public void ResourceManagerRefusesNegativesAndBigStocksAndFlagsHackers()
	{
		var gc = InProcess.Start();
		var r = gc.resource;
		int coins = r.Coins, gems = r.Gems, stock = r.GetResource(Resource.SPECIAL), score = gc.score.Score;
		// Spending one more than the balance is refused and leaves coins and gems unchanged.
		Assert.False(r.AddCoin(-coins - 1));
		Assert.False(r.AddGems(-gems - 1));
		Assert.Equal((coins, gems), (r.Coins, r.Gems));

		// With 4001 in stock, consuming 1 changes nothing. After a negative add brings it to 4000,
		// consuming works again.
		r.AddResource(Resource.SPECIAL, 4001 - stock);
		r.ConsumeResource(Resource.SPECIAL, 1);
		Assert.Equal(4001, r.GetResource(Resource.SPECIAL));
		r.AddResource(Resource.SPECIAL, -1);
		r.ConsumeResource(Resource.SPECIAL, 4000 - stock);
		Assert.Equal(stock, r.GetResource(Resource.SPECIAL));

		var slot = Resources.FindObjectsOfTypeAll<ItemSlot>()[0];
		// 600 gems and 50000 coins pass the slot's check; 601 gems or 50001 coins fail it.
		r.AddGems(600 - gems);
		r.AddCoin(50000 - coins);
		Assert.True(slot.NotHack());
		r.AddGems(1);
		Assert.False(slot.NotHack());
		r.AddGems(-1);
		r.AddCoin(1);
		Assert.False(slot.NotHack());

		string hack = Definitions.kPersistSavePath + "&tag=confirmhack2";
		bool hacker = GameController.fingHacker;
		GameController.fingHacker = false;
		// Starting from 600 gems, loading at 3000 keeps the flag off, but 3001 sets it and saves
		// the confirmhack2 tag.
		r.AddGems(2400);
		r.LoadPersist();
		Assert.False(GameController.fingHacker);
		r.AddGems(1);
		r.LoadPersist();
		Assert.True(GameController.fingHacker && ES2.Exists(hack));

		// The tag, the flag, the wallet and the score are restored for the other tests on this
		// scene.
		ES2.Delete(hack);
		GameController.fingHacker = hacker;
		r.AddGems(gems - r.Gems);
		r.AddCoin(coins - r.Coins);
		r.SaveCoins();
		gc.score.AddScore(score - gc.score.Score);
	}

	[Fact]
	public void ReceiptCheckRefusesByDefaultAndGrantsEachKnownProduct()
	{
		var gc = InProcess.Start();
		var r = gc.resource;
		int coins = r.Coins, gems = r.Gems;
		// The store controller is read from a private static field of Purchase to reach the
		// registered products.
		var store = (IStoreController)typeof(Purchase).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// Every buy passes the coins_2000 product, and the validator returns a receipt for the
		// given id, so only the receipt's product id decides the grant.
		Func<string, PurchaseProcessingResult> buy = id =>
		{
			CrossPlatformValidator.TestValidate = receipt => new IPurchaseReceipt[] { new GooglePlayReceipt(id, "t", DateTime.Now) };
			return gc.iap.ProcessPurchase(new PurchaseEventArgs(store.products.WithID("coins_2000")));
		};
		try
		{
			// With no validator hook, validation throws. ProcessPurchase still returns Complete
			// and grants nothing.
			Assert.Equal(PurchaseProcessingResult.Complete, gc.iap.ProcessPurchase(new PurchaseEventArgs(store.products.WithID("coins_2000"))));
			Assert.Equal((coins, gems), (r.Coins, r.Gems));

			// An unknown product id in the receipt grants nothing.
			Assert.Equal(PurchaseProcessingResult.Complete, buy("sword_99"));
			Assert.Equal((coins, gems), (r.Coins, r.Gems));

			// Together these two receipts unlock special 0 and add 1000 coins and 500 gems.
			buy("special_1");
			buy("coins_100000");
			Assert.True(gc.specialManager.IsUnlocked(0));
			Assert.Equal((coins + 1000, gems + 500), (r.Coins, r.Gems));
			// Weapons, hats and armors are not registered with the store: the transaction log after the unlock finds no product.
			Record.Exception(() => buy("gun_3"));
			Record.Exception(() => buy("hat_14"));
			Record.Exception(() => buy("armor_13"));
			// The unlocks have happened even though the calls above threw afterwards.
			Assert.True(gc.weaponManager.IsUnlocked(19) && gc.hatManager.IsUnlocked(13) && gc.armorManager.IsUnlocked(12));
		}
		finally
		{
			// The hook is cleared so validation refuses receipts again for later tests.
			CrossPlatformValidator.TestValidate = null;
			r.AddGems(gems - r.Gems);
			r.AddCoin(coins - r.Coins);
			r.SaveCoins();
		}
	}

	[Fact]
	public void FailedVideoFallsBackToAnInterstitialThatPaysOnce()
	{
		var gc = InProcess.Start();
		int coins = gc.resource.Coins;
		var console = Console.Out;
		var seen = new StringWriter();
		// A load error makes the rewarded video fail, so each ShowAd falls back to the
		// interstitial.
		RewardBasedVideoAd.TestLoadError = "no fill";
		try
		{
			Console.SetOut(seen);
			gc.ad.ShowAd();
			InProcess.Frames(0.1f);
			gc.ad.ShowAd();
			InProcess.Frames(0.1f);
			Assert.Contains("[ads] interstitial shown", seen.ToString());
			// Each of the two shows pays the ad reward once.
			Assert.Equal(coins + 2 * Definitions.kAdRewardCoin, gc.resource.Coins);
		}
		finally
		{
			Console.SetOut(console);
			RewardBasedVideoAd.TestLoadError = null;
			gc.ad.AdIsReady();
			gc.resource.AddCoin(coins - gc.resource.Coins);
			gc.resource.SaveCoins();
		}
	}

	[Fact]
	public void ChestGivesMoreGemsOnALaterDay()
	{
		var gc = InProcess.Start();
		// The game stays paused while the chest sprays. The day and pause state are put back
		// afterwards.
		bool paused = gc.IsPaused();
		int day = gc.timeController.Day;
		gc.Pause(true);
		var sprayed = new List<string[]>();
		foreach (int d in new[] { 6, 15 })
		{
			gc.timeController.LoadTime(d, false, Vector3.zero, 0);
			var chest = FastPoolManager.GetPool(Definitions.kChestDrop).FastInstantiate(null);
			// The chest is dropped at a height of 1000, so its items can be told from the scene's
			// own items by staying above 100.
			chest.transform.position = new Vector3(5, 1000);
			// The same seed before each spray makes both days draw the same numbers, so only the
			// day changes the result.
			UnityEngine.Random.InitState(1);
			chest.SendMessage("DropItems");
			InProcess.Frames(4.5f);
			var items = UnityEngine.Object.FindObjectsOfType<ResourceItem>().Where(i => i.transform.position.y > 100).ToArray();
			sprayed.Add(items.Select(i => i.GetComponent<SpriteRenderer>().sprite.name).ToArray());
			foreach (var i in items)
			{
				// The items leave the grid and go back to their pool, so the second day finds only
				// its own items.
				gc.grid.RemoveResourceItem(i.gameObject);
				FastPoolManager.GetPool(Definitions.kResouceItemPoolId).FastDestroy(i.gameObject);
			}
			FastPoolManager.GetPool(Definitions.kChestDrop).FastDestroy(chest);
		}
		gc.timeController.LoadTime(day, false, Vector3.zero, gc.timeController.NightHour());
		gc.Pause(paused);
		// The same draws: on day 15 some coins of day 6 are gems, the rest is the same.
		Assert.All(sprayed, s => Assert.Equal(80, s.Length));
		Assert.True(sprayed[1].Count(s => s == "gem") > sprayed[0].Count(s => s == "gem"));
		Assert.Equal(sprayed[0].Count(s => s == "gem" || s == "coin"), sprayed[1].Count(s => s == "gem" || s == "coin"));
	}

	[Fact]
	public void LootUnlocksItsSpecialOnceAndGoesBackToItsPool()
	{
		var gc = InProcess.Start();
		var pool = FastPoolManager.GetPool(Definitions.kSpecialLootPoolId + 6);
		// Loot is taken from the pool for special 6 and pressed through its button, which clicks
		// only while it is active and interactable.
		var loot = pool.FastInstantiate(null);
		loot.GetComponent<Loot>().Init(6, new Vector3(3, 1));
		loot.GetComponent<UnityEngine.UI.Button>().Press();
		Assert.True(gc.specialManager.IsUnlocked(6));
		// The unlock is held in memory while the saved unlock array still has entry 6 false.
		Assert.False(ES2.LoadArray<bool>(Definitions.kPersistSavePath + "&tag=unlocks_3")[6]);
		Assert.False(loot.activeSelf);
		// The pressed loot went back to its pool, so the pool hands out the same object again.
		Assert.Same(loot, pool.FastInstantiate(null));
		// Looting again after the unlock leaves the object active, since the special is already
		// unlocked.
		loot.GetComponent<Loot>().LootIt();
		Assert.True(loot.activeSelf);
		pool.FastDestroy(loot);
	}
}
