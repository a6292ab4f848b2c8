// Crafting traps, upgrades and the house played through the example host, from run saves the game wrote.
using Xunit;

public class CraftTests
{
	/// <summary>A run save written by a first host run, with the stock of wood, stone, bark, gold and special,
	/// the coins and the player's HP set in it; then a run that plays the given lines and quits.</summary>
	static string Data(int[] stock, int coins = 0, int hp = 100, params string[] lines)
	{
		string data = Game.NewData();
		Game.Run(data, "tap StartButton", "quit");
		Put(data, "run.es2", "resources", 4, stock);
		Put(data, "persist.es2", "resources_coins", 0, coins);
		Put(data, "run.es2", "player_currentHP", 0, hp);
		if (lines.Length > 0)
			Game.Run(data, lines.Prepend("tap StartButton").Append("quit").ToArray());
		return data;
	}

	/// <summary>The tags of an Easy Save file: a count, then each name with its length and bytes.</summary>
	static Dictionary<string, byte[]> Tags(string path)
	{
		var tags = new Dictionary<string, byte[]>();
		using var r = new BinaryReader(File.OpenRead(path));
		for (int n = r.ReadInt32(); n > 0; n--)
			tags[r.ReadString()] = r.ReadBytes(r.ReadInt32());
		return tags;
	}

	/// <summary>
	/// Reads the four bytes at offset at inside one tag, such as byte 0 of housing in persist.es2.
	/// It throws if the tag is missing.
	/// </summary>
	static int Saved(string data, string file, string tag, int at) => BitConverter.ToInt32(Tags(Path.Combine(data, file))[tag], at);

	/// <summary>
	/// Overwrites consecutive ints, four bytes each, from byte at of one tag, then rewrites the
	/// whole file in the count, name, length and bytes layout that Tags reads. Values past the
	/// tag's end make CopyTo throw before File.Create truncates the file. For example, Put(data,
	/// "run.es2", "resources", 16, 4) writes 4 over the fourth stock value, gold.
	/// </summary>
	static void Put(string data, string file, string tag, int at, params int[] values)
	{
		string path = Path.Combine(data, file);
		var tags = Tags(path);
		for (int i = 0; i < values.Length; i++)
			BitConverter.GetBytes(values[i]).CopyTo(tags[tag], at + 4 * i);
		using var w = new BinaryWriter(File.Create(path));
		w.Write(tags.Count);
		foreach (var t in tags)
		{
			w.Write(t.Key);
			w.Write(t.Value.Length);
			w.Write(t.Value);
		}
	}

	/// <summary>
	/// Each button number becomes a tap and a confirm, so Craft(9, 9) is four lines that try the
	/// same recipe twice.
	/// </summary>
	static string[] Craft(params int[] buttons) => buttons.SelectMany(n => new[] { "tap CraftButton#" + n, "tap CraftYes" }).ToArray();

	/// <summary>
	/// Picks the resource counter line at the Resource value's position among one print's counters,
	/// so the counters must appear in enum order. The number is the text after the first ": ". The
	/// print index may count from the end, as ^1 does for the last print.
	/// </summary>
	static int Stock(string output, Index print, Resource r) => int.Parse(Game.Shown(output, print, "text ResourceElementCount")[(int)r].Split(": ")[1]);

	[Fact]
	public void CraftedTrapsAct()
	{
		string data = Data(new[] { 100, 100, 100, 100, 7 }, hp: 50);
		// Each trap goes one step in front of the player: the fireplace, then a step onto it, the furnace past it.
		var lines = new List<string> { "tap StartButton", "tap CraftButton#1", "print", "tap CraftYes", "swipe 200 0" };
		lines.AddRange(Craft(10));
		// The wait of 6 gives the fireplace time to act. Recipe 12 is only opened, printed and
		// declined, so its name shows without anything being spent.
		lines.AddRange(new[] { "wait 6", "tap CraftButton#12", "print", "tap CraftNo", "swipe -200 0" });
		// The launcher and the tesla take the 7 specials, so a second tesla is refused and its confirm stays open.
		lines.AddRange(Craft(6, 11).Append("wait 140").Concat(Craft(9, 9)));
		// This adds 55 seconds of half-second prints after the last crafts, and ^1 picks the last
		// of them.
		for (int i = 0; i < 110; i++)
			lines.AddRange(new[] { "wait 0.5", "print" });
		string output = Game.Run(data, lines.ToArray());

		// Print 1 is taken while the first confirm is still open, before any wood is spent.
		Assert.Equal(new[] { "text CraftName: Fireplace", "text CraftCost: WOOD 10 | " }, Game.Shown(output, 1, "text CraftN").Concat(Game.Shown(output, 1, "text CraftC")));
		Assert.Equal(new[] { "trap Fireplace hp 113 at 11.0 1.0", "trap Furnace hp 30 at 12.0 1.0" }, Game.Shown(output, 2, "trap"));
		// The fireplace costs 10 of the 100 wood, and the furnace leaves stone 30 lower.
		Assert.Equal(90, Stock(output, 2, Resource.WOOD));
		Assert.Equal(70, Stock(output, 2, Resource.STONE));
		// The player started at 50 hp, so 6 hp came back during the wait.
		Assert.Contains("player hp 56/100 at 11.0 1.0", Game.Shown(output, 2, "player"));
		Assert.Contains("text CraftName: Gold Wall", Game.Shown(output, 2, "text CraftName"));
		// Print 3 is the first one in the loop, after the 140-second wait, and by then the
		// fireplace is gone.
		Assert.Empty(Game.Shown(output, 3, "trap Fireplace"));
		Assert.Single(Game.Shown(output, ^1, "trap Tesla"));
		Assert.Equal(0, Stock(output, ^1, Resource.SPECIAL));
		Assert.Equal(new[] { "text CraftName: Tesla" }, Game.Shown(output, ^1, "text CraftName"));
		Assert.Contains("effect Missile at", output);
		Assert.True(Game.Shown(output, ^1, "effect Lightning").Length >= 2);
		// A reload gives the machine gun hp 30 in GunOutOfAmmoReloadsWithGold, so any other value
		// shows its hp has moved away from that.
		Assert.DoesNotContain("hp 30 ", Assert.Single(Game.Shown(output, ^1, "trap Machine Gun")));
	}

	[Fact]
	public void GunOutOfAmmoReloadsWithGold()
	{
		string data = Data(new[] { 0, 10, 0, 8, 0 }, lines: Craft(6));
		// Zeroing the int at byte 24 of crafted makes the machine gun load with hp 0, as print 1
		// shows.
		Put(data, "run.es2", "crafted", 24, 0);
		string output = Game.Run(data, "tap StartButton", "tap ReloadButton5", "print", "quit");
		Assert.Contains("trap Machine Gun hp 0 at 11.0 1.0", Game.Shown(output, 1, "trap"));
		// The reload took 8 - 3 = 5 gold.
		Assert.Equal(3, Stock(output, 1, Resource.GOLD));
		// Byte 16 of resources is the fourth stock value, gold, because Data writes the five
		// values from byte 4.
		Put(data, "run.es2", "resources", 16, 4);
		output = Game.Run(data, "tap StartButton", "tap ReloadButton5", "print", "tap ReloadButton5");
		Assert.Contains("trap Machine Gun hp 30 at 11.0 1.0", Game.Shown(output, 1, "trap"));
		Assert.Equal(0, Stock(output, 1, Resource.GOLD));
		// After this reload the button is gone, so the second tap is reported as a missing object.
		Assert.Contains("no active object named ReloadButton5", output);
	}

	[Fact]
	public void TrapsTakeDamageAndDieWithTheirAnimation()
	{
		string data = Data(new[] { 15, 0, 0, 0, 0 }, lines: Craft(2).Prepend("swipe -200 0").ToArray());
		Put(data, "run.es2", "crafted", 24, 5);
		string output = Game.Run(data, "tap StartButton", "wait 185", "print");
		Assert.Empty(Game.Shown(output, 1, "trap"));
		// No trap entry is left, only the explosion effect where the trap died.
		Assert.Contains("effect Explosion at 8.0 1.0", Game.Shown(output, 1, "effect"));
	}

	[Fact]
	public void UpgradesRaiseLevels()
	{
		string data = Data(new[] { 15, 0, 0, 100, 0 }, lines: Craft(2));
		// Print 1 is taken while the HP confirm is still open, before it is paid.
		string output = Game.Run(data, "tap StartButton", "tap UpgradeHP", "print", "tap UpgradeYes", "tap UpgradeWeapon", "tap UpgradeYes", "tap UpgradeAxe",
			"tap UpgradeYes", "tap TrapUpgrade#2", "tap UpgradeYes", "print", "quit");
		Assert.Equal(new[] { "text UpgradeLevel: Level 2", "text UpgradePrice: GOLD 5" }, Game.Shown(output, 1, "text UpgradeLevel:").Concat(Game.Shown(output, 1, "text UpgradePrice")));
		Assert.Equal(new[] { "text UpgradeHPLevel: Level 2", "text UpgradeWeaponLevel: Level 2", "text UpgradeAxeLevel: Level 2", "text UpgradePickaxeLevel: Level 1" },
			Game.Shown(output, 2, "text Upgrade"));
		Assert.Single(Game.Shown(output, 2, "text TrapUpgradeLevel: Level 2"));
		Assert.Single(Game.Shown(output, 2, "text CraftButtonLevel: Level 2"));
		Assert.Contains("player hp 100/120 at 10.0 1.0", Game.Shown(output, 2, "player"));
		// The four upgrades took 20 of the 100 gold.
		Assert.Equal(80, Stock(output, 2, Resource.GOLD));
		// These values are read from run.es2 after the run quits, so they check what was saved:
		// seven ints from byte 4 of upgrades with four set, and the int at byte 32 of crafted.
		Assert.Equal(new[] { 1, 1, 1, 0, 0, 1, 0 }, Enumerable.Range(0, 7).Select(i => Saved(data, "run.es2", "upgrades", 4 + 4 * i)));
		Assert.Equal(3, Saved(data, "run.es2", "player_damage", 0));
		Assert.Equal(2, Saved(data, "run.es2", "crafted", 32));
	}

	[Fact]
	public void UpgradeNeedsGoldAndStopsAtTheTop()
	{
		string data = Data(new[] { 0, 0, 0, 159, 0 });
		// This gives five HP upgrades, each tap followed by its confirm.
		var lines = Enumerable.Repeat(new[] { "tap UpgradeHP", "tap UpgradeYes" }, 5).SelectMany(l => l).Prepend("tap StartButton");
		string output = Game.Run(data, lines.Concat(new[] { "tap UpgradeHP", "print", "tap UpgradeAxe", "tap UpgradeYes", "print" }).ToArray());
		// At level 6 a further tap shows no price.
		Assert.Empty(Game.Shown(output, 1, "text UpgradePrice"));
		Assert.Contains("text UpgradeHPLevel: Level 6", Game.Shown(output, 1, "text UpgradeHP"));
		// Max hp rises from 100 to 200 over five levels, 20 per level.
		Assert.Contains("player hp 100/200 at 10.0 1.0", Game.Shown(output, 1, "player"));
		Assert.Equal(new[] { "text UpgradePrice: GOLD 5" }, Game.Shown(output, 2, "text UpgradePrice"));
		Assert.Contains("text UpgradeAxeLevel: Level 1", Game.Shown(output, 2, "text UpgradeAxe"));
		// The HP levels cost 155 of the 159 gold. The axe costs 5, so with 4 gold left it stays at
		// level 1 and nothing is taken.
		Assert.Equal(4, Stock(output, 2, Resource.GOLD));
	}

	/// <summary>
	/// Holds right for 2.7 seconds from the start and then waits half a second, before any tap on
	/// the house button.
	/// </summary>
	static readonly string[] toHouse = { "tap StartButton", "press RightButton", "wait 2.7", "release RightButton", "wait 0.5" };

	[Fact]
	public void HouseUpgradesWithCoinsAndHeals()
	{
		// No stock, 650 coins and half health; the coins go to persist.es2, not to the run save.
		string data = Data(new int[5], 650, 50);
		string output = Game.Run(data, toHouse.Concat(new[] { "print", "tap HouseUpgradeButton", "wait 12", "print", "quit" }).ToArray());
		Assert.Equal(new[] { "text HouseUpgradeText: UPGRADE |  100<sprite=4>" }, Game.Shown(output, 1, "text HouseUpgradeText"));
		Assert.Equal(new[] { "house at 24.0 1.5" }, Game.Shown(output, 1, "house"));
		Assert.Equal(new[] { "text CoinText: 550" }, Game.Shown(output, 2, "text CoinText"));
		Assert.Equal(new[] { "text HouseUpgradeText: UPGRADE |  500<sprite=4>" }, Game.Shown(output, 2, "text HouseUpgradeText"));
		Assert.Equal(new[] { "house at 24.0 1.6, HouseStage1" }, Game.Shown(output, 2, "house"));
		// Twelve seconds after the upgrade bring hp from 50 to 52.
		Assert.Contains("player hp 52/100", Game.Shown(output, 2, "player")[0]);
		Assert.Equal(1, Saved(data, "persist.es2", "housing", 0));
		Assert.Equal(550, Saved(data, "persist.es2", "resources_coins", 0));
	}

	[Fact]
	public void HouseNeedsTheCoinsAndStopsAtTheLastStage()
	{
		// The 600 coins pay 100 for the first stage and 500 for the second, leaving 0, so the
		// third tap buys nothing.
		string data = Data(new int[5], 600);
		string output = Game.Run(data, toHouse.Concat(new[] { "tap HouseUpgradeButton", "tap HouseUpgradeButton", "tap HouseUpgradeButton", "print", "quit" }).ToArray());
		Assert.Equal(new[] { "text CoinText: 0" }, Game.Shown(output, 1, "text CoinText"));
		Assert.Equal(new[] { "house at 24.0 1.8, HouseStage1, HouseStage2" }, Game.Shown(output, 1, "house"));
		// The 2500 coins are all spent on the third stage. The button is then gone, so the
		// following tap fails.
		Put(data, "persist.es2", "resources_coins", 0, 2500);
		output = Game.Run(data, "tap StartButton", "wait 1", "press LeftButton", "wait 0.5", "release LeftButton", "press RightButton", "wait 0.5",
			"release RightButton", "tap HouseUpgradeButton", "tap HouseUpgradeButton", "print");
		Assert.Equal(new[] { "house at 24.0 2.0, HouseStage1, HouseStage2, HouseStage3" }, Game.Shown(output, 1, "house"));
		Assert.Equal(new[] { "text CoinText: 0" }, Game.Shown(output, 1, "text CoinText"));
		Assert.Contains("no active object named HouseUpgradeButton", output);
		Assert.Equal(3, Saved(data, "persist.es2", "housing", 0));
	}
}
