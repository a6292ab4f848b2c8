/*
 * End-to-end checks that start the host as its own process and compare what its prints show:
 * starting a game, game over with its score and deleted run save, saving and continuing, panels
 * opening and closing, the tutorial message pausing play, and the back key. Each run gets its own
 * data folder, and a second run on the same folder sees what the first kept.
 */
using System.Text.RegularExpressions;
using Xunit;

public class RunTests
{
	/// <summary>The tap on the panel's close button worked and a second tap finds it hidden.</summary>
	static void Closed(string output, string close)
	{
		// A close button tapped twice must print "clicked" the first time and find no active
		// object the second time, which proves the panel was hidden.
		Assert.Contains("clicked " + close + "\n> tap " + close + "\nno active object named " + close, output);
	}

	[Fact]
	public void NewGamePutsThePlayerInThePlayingWorld()
	{
		string output = Game.Run(Game.NewData(), "tap StartButton", "wait 1", "print");
		Assert.Equal(new[] { "state playing" }, Game.Shown(output, "state"));
		Assert.Equal(new[] { "player hp 100/100 at 10.0 1.0" }, Game.Shown(output, "player"));
		Assert.Empty(Game.Shown(output, "text StartButtonText"));
	}

	[Fact]
	public void GameOverShowsTheScoreDeletesTheRunSaveAndShowsNewGame()
	{
		string data = Game.NewData();
		Game.Run(data, "tap StartButton", "wait 1", "quit");
		// The first night's monsters show their names, and show them again in the next game.
		var night = Enumerable.Repeat(new[] { "wait 1", "print" }, 40).SelectMany(l => l).ToArray();
		// The prints are numbered from 1: the first is the menu, the first night gives prints 2 to
		// 41, game over is print 42, and the second game's night gives prints 43 to 82.
		string output = Game.Run(data, new[] { "print", "tap StartButton", "wait 195" }.Concat(night).Concat(new[] { "wait 60", "print", "tap GameoverOK", "tap StartButton", "wait 100" })
			.Concat(night).ToArray());
		// Names(2) gathers the spawn names of the first night and Names(43) those of the second
		// game's night.
		string[] Names(int from) => Enumerable.Range(from, 40).SelectMany(p => Game.Shown(output, p, "text SpawnText")).Distinct().ToArray();
		Assert.NotEmpty(Names(2).Intersect(Names(43)));
		// Cutting the output at the OK tap makes the last print the game-over screen, print 42.
		output = output.Substring(0, output.IndexOf("> tap GameoverOK"));
		Assert.Contains("text StartButtonText: CONTINUE", output);
		// The score posted to the social service is read back and must equal the game-over text.
		string score = Regex.Match(output, @"\[social\] score (\d+) ").Groups[1].Value;
		Assert.Equal(new[] { "text GameoverScore: " + score }, Game.Shown(output, "text GameoverScore"));
		Assert.Contains("[analytics] Dead {level=lv_2", output);
		Assert.Equal(new[] { "text StartButtonText: NEW GAME" }, Game.Shown(output, "text StartButtonText"));
		Assert.Equal(new[] { "state menu" }, Game.Shown(output, "state"));
		Assert.False(File.Exists(Path.Combine(data, "run.es2")));
	}

	/// <summary>What a print shows of the run: score, day, resources, night, player (HP aside, a monster
	/// may hit in the frame after the load), monsters (where they stand aside) and traps.</summary>
	static string[] RunState(string output)
	{
		// The regex drops the player's HP and the monsters' positions. For example, "player hp
		// 80/100 at 10.0 1.0" becomes "player at 10.0 1.0", and "monster Zombie at 3.0 1.0"
		// becomes "monster Zombie".
		return new[] { "text ScoreText", "text DayText", "text ResourceElementCount", "sound", "player", "monster", "trap" }
			.SelectMany(s => Game.Shown(output, s)).Select(l => Regex.Replace(l, @"^(player) hp \S+|^(monster .*) at .*", "$1$2")).ToArray();
	}

	[Fact]
	public void SaveAndContinueBringBackTheRunAndKeepWhatPersists()
	{
		string data = Game.NewData();
		// The first run plays into the night before its print and quit, so the save holds monsters
		// and traps for the next run to bring back.
		string first = Game.Run(data, Enumerable.Repeat("tap AdButton", 113).Concat(new[] { "tap ItemsButton" })
			.Concat(Enumerable.Repeat("tap coinToGem", 11)).Concat(new[] { "tap ArmorSlot#2", "tap CloseItems", "tap StartButton",
			"press RightButton", "wait 2.8", "release RightButton", "tap HouseUpgradeButton", "wait 100",
			"press LeftButton", "wait 1", "release LeftButton", "press RightButton", "wait 2", "release RightButton",
			"tap CraftButton#3", "tap CraftYes", "press AttackButton", "wait 90", "print", "quit" }).ToArray());
		string[] before = RunState(first);
		Assert.NotEmpty(Game.Shown(first, "monster"));
		Assert.NotEmpty(Game.Shown(first, "trap"));
		Assert.Contains("sound on, music NightMusic", first);

		string next = Game.Run(data, "tap MonsterListButton", "print", "tap CloseMonsterList", "tap ItemsButton", "print",
			"tap CloseItems", "tap StartButton", "print");
		// Only the menu part, before continuing, is checked for the kept counters and slots.
		string menu = next.Substring(0, next.IndexOf("> tap StartButton"));
		foreach (string shown in new[] { "StartButtonText: CONTINUE", "MenuCoinText: 50", "ItemGemText: 1", "HouseUpgradeText: UPGRADE |  500",
			"CardTitle: Zombie", "ArmorSlotClick: EQUIP\n" })
			Assert.Contains("text " + shown, menu);
		// The state after continuing must match the state printed before quitting.
		Assert.Equal(before, RunState(next));
		// A run saved before its night keeps the night's hour.
		ShopTests.Es2(data, "run.es2", "time_seconds", 95f, "time_night", 100);
		// Ninety-five seconds plus the six-second wait pass the 100 written as time_night, so the
		// night music is expected.
		Assert.Contains("sound on, music NightMusic", Game.Run(data, "tap StartButton", "wait 6", "print"));
	}

	[Fact]
	public void PanelsShowAndHideAndTheMessageBoxPausesUntilOK()
	{
		// With tutorial set to true, the data folder has no preferences file, so starting a game
		// shows the tutorial message.
		string output = Game.Run(Game.NewData(tutorial: true), "wait 0.5",
			"tap ItemsButton", "tap CloseItems", "tap CloseItems", "tap OptionsButton", "tap CloseOptions", "tap CloseOptions",
			"tap QuitButton", "tap QuitNo", "tap QuitNo", "tap MonsterListButton", "tap CloseMonsterList", "tap CloseMonsterList",
			"tap MultiplayerButton", "tap BackToMenu", "tap BackToMenu", "tap MultiplayerButton", "tap HostButton", "wait 0.5",
			"tap EmoticonsButton", "tap CloseEmoticons", "tap CloseEmoticons", "tap DisconnectButton", "tap GameoverOK", "tap BackToMenu",
			"tap StartButton", "wait 1.5", "print", "tap MessageOK", "print");
		foreach (string close in new[] { "CloseItems", "CloseOptions", "QuitNo", "CloseMonsterList", "BackToMenu", "CloseEmoticons" })
			Closed(output, close);
		string message = output.Substring(output.IndexOf("> tap StartButton"));
		Assert.Contains("text MessageText: Your goal is to survive as many nights as you can.", message);
		// Up to the OK tap, the game stays paused behind the message.
		Assert.Contains("state paused", message.Substring(0, message.IndexOf("> tap MessageOK")));
		Assert.Equal(new[] { "state playing" }, Game.Shown(output, "state"));
		Assert.Empty(Game.Shown(output, "text MessageText"));
	}

	[Fact]
	public void BackClosesTheOpenWindowOrAsksToQuitAndQuitYesQuits()
	{
		string data = Game.NewData();
		// The first back closes the options panel. The next back opens the quit dialog and the one
		// after closes it. A later back opens it again for QuitNo, and the back during play opens
		// it for QuitYes.
		string output = Game.Run(data, "wait 0.5", "tap OptionsButton", "back", "tap CloseOptions", "back", "back", "tap QuitNo",
			"back", "tap QuitNo", "tap StartButton", "back", "tap QuitYes", "print");
		Assert.Contains("> tap CloseOptions\nno active object named CloseOptions", output);
		Assert.Contains("> back\n> back\n> tap QuitNo\nno active object named QuitNo", output);
		Assert.Contains("> back\n> tap QuitNo\nclicked QuitNo", output);
		// The output ends at QuitYes, so the final print never runs.
		Assert.EndsWith("clicked QuitYes\n", output);
		// Quitting during a game leaves the run save in place.
		Assert.True(File.Exists(Path.Combine(data, "run.es2")));
	}
}
