/*
 * Drives the game's multiplayer both through full host runs and through the live objects of one
 * in-process game. The run tests split the output on "> print" so that each piece holds what one
 * print showed, then check states, shown texts and saved prefs after hosting, disconnecting, a
 * failed join and chat. The in-process tests call the network manager, score and resources
 * directly. Their finally blocks put back the player, menu, listings and coins, because later
 * tests in the same collection use the same game.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void LanHostStartsAGameJoinFailsAndIsSaved()
	{
		string data = Game.NewData();
		Game.Run(data, "tap StartButton", "quit");
		string output = Game.Run(data, "tap MultiplayerButton", "tap LANButton", "print", "tap HostButton", "wait 1", "print", "tap DisconnectButton", "print",
			"tap DisconnectButton", "tap EmoticonsButton", "type IPInput 127.0.0.7", "tap JoinButton", "print");
		// prints[0] is the output before the first print, and prints[k] runs from the kth print up
		// to the next one.
		string[] prints = output.Split("> print");
		// With no game in play the LAN tap and the failed join end nothing: the single-player run stays saved.
		Assert.DoesNotContain("text GameoverScore", prints[1]);
		Assert.True(File.Exists(Path.Combine(data, "run.es2")));
		Assert.Contains("state playing multiplayer", prints[2]);
		Assert.Contains("state menu", prints[3]);
		// After the first disconnect the button is gone, and with no game running the emoticons
		// button is missing too.
		Assert.Contains("no active object named DisconnectButton", output);
		Assert.Contains("no active object named EmoticonsButton", output);
		Assert.Equal(new[] { "text ServerIP: Disconnected from server" }, Game.Shown(output, "text ServerIP"));
		Assert.Equal(new[] { "state menu" }, Game.Shown(output, "state"));
		// The typed IP is kept in the prefs, so the next run shows it in IPText.
		Assert.Contains("\"LANIP\":\"s127.0.0.7\"", SettingsTests.Prefs(data));
		output = Game.Run(data, "tap MultiplayerButton", "print");
		Assert.Equal(new[] { "text IPText: 127.0.0.7" }, Game.Shown(output, "text IPText"));
	}

	[Fact]
	public void OnlineGameHostsAndRemovesItsListing()
	{
		string output = Game.Run(Game.NewData(), "tap AdButton", "tap AdButton", "tap MultiplayerButton", "tap OnlineButton", "tap PlayOnline", "wait 1", "print",
			"tap DisconnectButton", "tap OnlineButton", "tap PlayOnline", "wait 1", "print");
		string[] prints = output.Split("> print");
		Assert.Contains("state playing multiplayer", prints[1]);
		// The first listing went with the disconnect, so the second search finds none to join and hosts again.
		Assert.Contains("state playing multiplayer", prints[2]);
		Assert.DoesNotContain("text ServerIP", prints[2]);
	}

	[Fact]
	public void ChatLineShownThenClearedAndNameKept()
	{
		string data = Game.NewData();
		string output = Game.Run(data, "tap MultiplayerButton", "type UsernameInput Bob", "tap HostButton", "wait 1", "type ChatInput hello there",
			"type ChatInput bye", "print", "wait 10", "print");
		// Both chat lines show at the first print; by the last print, ten seconds on, they have
		// cleared, while the name stays in the prefs.
		Assert.Equal(new[] { "text ChatLine(Clone): Bob: hello there", "text ChatLine(Clone): Bob: bye" }, Game.Shown(output, 1, "text ChatLine"));
		Assert.Empty(Game.Shown(output, "text ChatLine"));
		Assert.Contains("\"username\":\"sBob\"", SettingsTests.Prefs(data));
	}
}

// In-process: a second phone's listing lives in the matchmaker stand-in of this process.
[Collection("in-process")]
public class NetworkRulesTests
{
	[Fact]
	public void AHostCountsAKillOnce()
	{
		var gc = InProcess.Start();
		// The player is kept so that finally can put it back for the later tests.
		var player = gc.player;
		gc.networkManager.StartUpHost();
		// These frames let the host start before the enemy spawns.
		InProcess.Frames(0.1f);
		try
		{
			int score = gc.score.Score;
			gc.enemyController.Spawn(1);
			InProcess.Frames(0.02f);
			var unit = UnityEngine.Object.FindObjectsOfType<Unit>().Single();
			unit.TakeDamage(unit.CurrentHP, null, true);
			// scoreValue is private, so it is read by reflection; one kill must add it exactly
			// once.
			Assert.Equal(score + (int)typeof(Unit).GetField("scoreValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(unit), gc.score.Score);
		}
		finally
		{
			// Disconnects, lets the disconnect settle over a few frames and returns to the menu,
			// leaving the shared game as it was.
			gc.networkManager.Disconnect();
			InProcess.Frames(0.1f);
			gc.hud.ShowMenu(true);
			gc.player = player;
		}
	}

	[Fact]
	public void AFailedJoinOfAListedMatchEndsTheSearch()
	{
		var gc = InProcess.Start();
		var net = gc.networkManager;
		// Another phone lists a match that is already full.
		var other = new GameObject("OtherPhone").AddComponent<NetworkMatch>();
		var full = NetworkID.Invalid;
		// full receives the match id in the callback, and finally uses it to destroy the listing.
		other.CreateMatch("Ann", 1, true, "", r => full = r.networkId);
		int coins = gc.resource.Coins;
		// onlineCost coins are added before playing online, and the difference is removed in
		// finally.
		gc.resource.AddCoin(ServerCheck.onlineCost);
		try
		{
			net.PlayOnlineGame();
			Assert.True(InProcess.Named("Finding").activeSelf);
			// The refresh finds the full match and the join fails, so the search ends: Finding
			// hides and PlayOnline shows again.
			net.RefreshMatches();
			Assert.True(InProcess.Named("PlayOnline").activeSelf);
			Assert.False(InProcess.Named("Finding").activeSelf);
		}
		finally
		{
			other.DestroyMatch(full, null);
			UnityEngine.Object.Destroy(other.gameObject);
			// Adding the saved count minus the current one restores the balance, whatever playing
			// online spent, and SaveCoins writes it.
			gc.resource.AddCoin(coins - gc.resource.Coins);
			gc.resource.SaveCoins();
		}
	}
}
