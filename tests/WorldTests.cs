// The world played through the host (moving, harvest, day and night, monsters, combat) and the
// rules under them: the night hours, the eight swipe directions, the bosses' specials, the ghost rule.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// In-process: three tests look at the shared scene, and Saved points the data path at a test's folder.
[Collection("in-process")]
public class WorldTests
{
	/// <summary>Walks to the right edge, turns left and holds the attack: the monsters from both sides run into the sword.</summary>
	static readonly string[] Guard = { "press RightButton", "wait 7", "release RightButton", "press LeftButton", "release LeftButton", "press AttackButton" };

	/// <summary>Each print of a run as its lines.</summary>
	static string[][] Prints(string output) =>
		output.Split("> print").Skip(1).Select(p => p.Split('\n').Select(l => l.TrimEnd('\r')).ToArray()).ToArray();

	static string[] Lines(string[] print, string start) => print.Where(l => l.StartsWith(start)).ToArray();

	static int Number(string[] print, string text) => int.Parse(Lines(print, "text " + text + ": ")[0].Split(' ')[^1]);

	/// <summary>The x and y that end a world line ("player hp 100/100 at 10.0 1.0").</summary>
	static float[] At(string line) => line.Split(' ')[^2..].Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

	static string[] Repeat(int times, params string[] lines) => Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();

	/// <summary>A run the host saved on quit, with the weapon, monsters and traps written into its save.</summary>
	static string Saved(int weapon, SaveEnemy[] monsters, params SaveCraftedItems[] traps)
	{
		string data = Game.NewData(), keep = Application.persistentDataPath;
		Game.Run(data, "tap StartButton", "quit");
		Application.persistentDataPath = data;
		ES2.Save(weapon, "run.es2&tag=player_weaponId");
		ES2.Save(monsters, "run.es2&tag=enemies");
		ES2.Save(traps, "run.es2&tag=crafted");
		Application.persistentDataPath = keep;
		return data;
	}

	static SaveEnemy Monster(int id, float x, int hp) =>
		new SaveEnemy { id = id, pool = 100 + id, hp = hp, maxHP = hp, pos = new Vector3(x, 1), attackable = true };

	[Fact]
	public void PlayerStepsWalksAndJumps()
	{
		var p = Prints(Game.Run(Game.NewData(), "tap StartButton", "swipe 100 0", "print", "press RightButton", "wait 1", "release RightButton", "print",
			"press LeftButton", "wait 0.5", "release LeftButton", "print", "press JumpButton", "wait 0.1", "print"))
			.Select(q => At(Lines(q, "player")[0])).ToArray();
		Assert.Equal(new[] { 11f, 1 }, p[0]);
		Assert.InRange(p[1][0], 15.9f, 16.3f);
		Assert.InRange(p[2][0], p[1][0] - 2.7f, p[1][0] - 2.4f);
		Assert.True(p[3][1] > 1.5f);
	}

	[Fact]
	public void SwipesStepOrJumpInEightDirectionsAndAShortOneDoesNothing()
	{
		string[] swipes = { "100 0", "-100 0", "0 100", "0 -100", "100 100", "-100 100", "-100 -100", "100 -100", "100 50", "3 3" };
		var p = Prints(Game.Run(Game.NewData(), swipes.SelectMany(s => new[] { "swipe " + s, "print", "wait 1.5" }).Prepend("tap StartButton").ToArray()));
		// The cell after each swipe and whether it jumped: down only stops, and 26.6 degrees is out of right's 25 degree cone.
		Assert.Equal(new[] { "11 False", "10 False", "10 True", "10 False", "11 True", "10 True", "9 False", "10 False", "11 True", "11 False" },
			p.Select(q => At(Lines(q, "player")[0])).Select(a => $"{a[0]:0} {a[1] > 1.1f}"));
	}

	[Fact]
	public void ASwipeOverSeveralFramesStepsOnce()
	{
		var gc = InProcess.Start();
		var player = gc.player;
		gc.StartGame();
		try
		{
			float x = gc.player.transform.position.x;
			foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended })
			{
				Input.SetTouches(new Touch { phase = phase, deltaPosition = new Vector2(30, 0) });
				InProcess.Frames(0.02f);
			}
			Assert.Equal(x + 1, gc.player.transform.position.x);
		}
		finally
		{
			gc.Reset();
			gc.hud.ShowMenu(true);
			gc.player = player;
		}
	}

	[Fact]
	public void NodesComeEvery30SecondsExpireAndWalkingHarvestsThem()
	{
		var p = Prints(Game.Run(Game.NewData(), "tap StartButton", "wait 28", "print", "wait 5", "print", "wait 57", "print", "press RightButton", "wait 6", "print",
			"release RightButton", "press LeftButton", "wait 8", "release LeftButton", "wait 1", "print"));
		Assert.Empty(Lines(p[0], "node"));
		var first = Lines(p[1], "node");
		Assert.NotEmpty(first);
		// Standing still, the player mines none of them: the ones gone have expired, the new ones came at 60 s.
		Assert.NotEmpty(first.Except(Lines(p[2], "node")));
		Assert.NotEmpty(Lines(p[2], "node").Except(first));
		Assert.Contains(p.SelectMany(q => Lines(q, "item")), l => At(l)[1] <= 0.6f);
		Assert.True(Lines(p[4], "text ResourceElementCount: ").Sum(l => int.Parse(l.Split(' ')[^1])) > 0);
		Assert.True(Number(p[4], "ScoreText") > 0);
	}

	[Fact]
	public void DayTicksIntoNightAndANewDay()
	{
		var p = Prints(Game.Run(Game.NewData(true), new[] { "tap StartButton", "wait 2", "print", "tap MessageOK", "wait 4", "print", "tap MessageOK", "wait 5", "print", "tap MessageOK" }
			.Concat(Guard).Concat(Repeat(24, "wait 10", "print", "tap MessageOK")).ToArray()));
		Assert.Contains("text MessageText: Your goal is to survive as many nights as you can.", p[0]);
		Assert.Contains("state paused", p[0]);
		Assert.Contains("text MessageText: Defend yourself by crafting and upgrading traps and weapons!", p[1]);
		Assert.StartsWith("text MessageText: To do that, you will need resources", Lines(p[2], "text MessageText")[0]);
		// Prints every 10 s from 25 s: no night before hour 10, then the night's music and message.
		int night = Array.FindIndex(p, q => q.Contains("sound on, music NightMusic, quality 1"));
		Assert.InRange(night, 11, 17);
		Assert.Contains("text MessageText: Night time is dangerous.. Monsters will appear.DEFEND YOURSELF!", p[night]);
		int day = Array.FindIndex(p, q => q.Contains("text DayText: Day 2"));
		Assert.True(day > night);
		Assert.Contains("sound on, music DayMusic, quality 1", p[day]);
		Assert.True(Number(p[day], "ScoreText") >= Number(p[day - 1], "ScoreText") + 500);
		Assert.NotEmpty(Lines(p[day], "node"));
	}

	[Fact]
	public void MonstersComeAtNightFightAndDie()
	{
		string data = Game.NewData();
		var p = Prints(Game.Run(data, Guard.Prepend("tap StartButton").Append("wait 100").Concat(Repeat(150, "wait 1", "print")).ToArray()));
		var seen = p.SelectMany(q => Lines(q, "text SpawnText: ")).Select(l => l.Split(": ")[1]).Distinct().ToArray();
		Assert.NotEmpty(seen);
		var monsters = p.SelectMany(q => Lines(q, "monster")).ToArray();
		Assert.Contains(monsters, l => seen.Any(name => l.StartsWith("monster " + name + " ")));
		// They come out at the edges (0, 39) and walk, hit the player, take the sword's 2 and drop coins.
		Assert.Contains(monsters, l => At(l)[0] > 2 && At(l)[0] < 37);
		Assert.Contains(p.SelectMany(q => Lines(q, "player hp ")), l => !l.StartsWith("player hp 100/100"));
		Assert.Contains(p, q => q.Contains("text DamageText(Clone): 2"));
		Assert.Contains(p, q => Lines(q, "item coin").Length > 0);
		// Killed monsters are unlocked in the bestiary of the next start.
		var cards = Lines(Prints(Game.Run(data, "tap MonsterListButton", "print"))[0], "text CardTitle: ").Select(l => l.Split(": ")[1]).ToArray();
		Assert.Equal(18, cards.Length);
		Assert.Contains("???", cards);
		Assert.Contains(cards, c => c != "???" && seen.Contains(c));
	}

	[Fact]
	public void SwordHitsNearAndStaffAndGunFar()
	{
		// A troll in the sword's reach, or 4 cells off for the first staff's magic and the first gun's bullet; the
		// run keeps the damage it was saved with (2).
		foreach (var (weapon, x) in new[] { (0, 12f), (11, 14f), (17, 14f) })
		{
			var p = Prints(Game.Run(Saved(weapon, new[] { Monster(14, x, 20) }), "tap StartButton", "press AttackButton", "wait 0.5", "print"))[0];
			Assert.Contains("text DamageText(Clone): 2", p);
			Assert.InRange(int.Parse(Lines(p, "monster Troll hp ")[0].Split(' ')[3]), 14, 18);
		}
	}

	[Fact]
	public void MonstersBreakTrapsAndTheDemonAndDragonUnlockSpecials()
	{
		var wall = new SaveCraftedItems { id = 1, position = new Vector3(7, 1), maxhp = 20, currentHp = 20, direction = 1 };
		var p = Prints(Game.Run(Saved(0, new[] { Monster(0, 5, 3), Monster(15, 11.5f, 1), Monster(17, 16, 1) }, wall),
			"tap StartButton", "press AttackButton", "wait 0.5", "print", "tap MessageOK", "wait 4", "print"));
		Assert.Contains("text MessageText: Special item has just unlocked! | Magic Power Banana of strength", p[0]);
		Assert.Contains("text MessageText: Special item has just unlocked! | Magic potion of defense", p[1]);
		Assert.InRange(int.Parse(Lines(p[1], "trap Wood Wall hp ")[0].Split(' ')[4]), 1, 15);
	}

	[Fact]
	public void MissileLauncherFiresEverySecondAtAMonsterInItsArea()
	{
		var launcher = new SaveCraftedItems { id = 12, position = new Vector3(14, 1), maxhp = 20, currentHp = 20, direction = 1 };
		var p = Prints(Game.Run(Saved(0, new[] { Monster(14, 13, 200) }, launcher), "tap StartButton", "wait 5", "print"))[0];
		// One missile as the troll comes in and a volley each second it stays: more than four hits of 5.
		Assert.InRange(int.Parse(Lines(p, "monster Troll hp ")[0].Split(' ')[3]), 0, 179);
	}

	[Fact]
	public void NightHoursByTheDrawAndTheNightLook()
	{
		var gc = InProcess.Start();
		var tc = gc.timeController;
		var nightHour = typeof(TimeController).GetField("nightHour", BindingFlags.NonPublic | BindingFlags.Instance);
		var clock = Resources.FindObjectsOfTypeAll<Image>().First(i => i.name == "ClockImage");
		// The draws 0 to 4: night at hours 12, 16, 14, 12 and 10, each with its clock face.
		int[] hours = { 12, 16, 14, 12, 10 }, faces = { 3, 1, 2, 3, 4 };
		for (int hr = 0; hr < 5; hr++)
		{
			tc.SyncNightHour(hr);
			Assert.Equal(hours[hr] * Definitions.kOneHourInSecs, nightHour.GetValue(tc));
			Assert.Equal("clock" + faces[hr], clock.sprite.name);
		}
		// At hour 10 of a game the hand has ticked 10 hours and the world is dark.
		var player = gc.player;
		gc.StartGame();
		InProcess.Frames(104);
		try
		{
			Assert.Equal(210, InProcess.Named("ClockHandle").transform.eulerAngles.z, 1f);
			Assert.All(new[] { "Background", "Mountains", "Hills", "Trees" }, n => Assert.Equal(0.25f, InProcess.Named(n).GetComponent<SpriteRenderer>().color.r, 0.01f));
			Assert.Equal(65, Camera.main.GetComponent<Colorful.FastVignette>().Darkness);
			var night = InProcess.Named("NightMusic").GetComponent<InMusicGroup>();
			Assert.True(InAudio.Music.IsPlaying(night));
			// A second call for the night, as a joining player's sync makes, keeps the night music.
			gc.sound.NightTimeMusic(true);
			InProcess.Frames(1.1f);
			Assert.True(InAudio.Music.IsPlaying(night));
		}
		finally
		{
			gc.Reset();
			gc.hud.ShowMenu(true);
			gc.player = player;
		}
	}

	[Fact]
	public void GhostIsHitOnlyWhenSeenLitOrForced()
	{
		var gc = InProcess.Start();
		var player = gc.player;
		gc.player = Resources.FindObjectsOfTypeAll<PlayerController>().First(p => p.name == "Player");
		bool sight = gc.player.canSeeGhost;
		var ghost = FastPoolManager.GetPool(105).FastInstantiate().GetComponent<Unit>();
		var light = new GameObject("Light") { layer = Definitions.kLightLayer };
		try
		{
			void Spawn(bool see) { gc.player.canSeeGhost = see; ghost.Init(5, 1, 5, 105); InProcess.Frames(0.02f); }
			Spawn(true);
			Assert.True(ghost.Attackable);
			Spawn(false);
			Assert.False(ghost.Attackable);
			ghost.TakeDamage(1, null);
			Assert.Equal(5, ghost.CurrentHP);
			ghost.TakeDamage(1, null, true);
			Assert.Equal(4, ghost.CurrentHP);
			Assert.True(ghost.Attackable);
			Spawn(false);
			var box = light.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(3, 3);
			light.transform.position = ghost.transform.position;
			InProcess.Frames(0.04f);
			Assert.True(ghost.Attackable);
		}
		finally
		{
			UnityEngine.Object.Destroy(light);
			ghost.Remove();
			gc.player.canSeeGhost = sight;
			gc.player = player;
		}
	}
}
