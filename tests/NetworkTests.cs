using UnityEngine;
using UnityEngine.Networking.Match;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void LanHostStartsAGameJoinFailsAndIsSaved()
	{
		string data = Game.NewData();
		string output = Game.Run(data, "tap MultiplayerButton", "tap LANButton", "tap HostButton", "wait 1", "print", "tap DisconnectButton", "print",
			"type IPInput 127.0.0.7", "tap JoinButton", "print");
		string[] prints = output.Split("> print");
		Assert.Contains("state playing multiplayer", prints[1]);
		Assert.Contains("state menu", prints[2]);
		Assert.Equal(new[] { "text ServerIP: Disconnected from server" }, Game.Shown(output, "text ServerIP"));
		Assert.Equal(new[] { "state menu" }, Game.Shown(output, "state"));
		Assert.Contains("\"LANIP\":\"s127.0.0.7\"", SettingsTests.Prefs(data));
		output = Game.Run(data, "tap MultiplayerButton", "print");
		Assert.Equal(new[] { "text IPText: 127.0.0.7" }, Game.Shown(output, "text IPText"));
	}

	[Fact]
	public void OnlineGameChecksCoinsHostsAndRemovesItsListing()
	{
		string output = Game.Run(Game.NewData(), "tap AdButton", "tap MultiplayerButton", "tap OnlineButton", "tap PlayOnline", "print",
			"tap BackToMenu", "tap AdButton", "tap MultiplayerButton", "tap OnlineButton", "tap PlayOnline", "wait 1", "print", "tap DisconnectButton",
			"tap OnlineButton", "tap PlayOnline", "wait 1", "print");
		string[] prints = output.Split("> print");
		Assert.Contains("text MenuCoinText: 50", prints[1]);
		Assert.Contains("state menu", prints[1]);
		Assert.Contains("state playing multiplayer", prints[2]);
		Assert.Contains("state playing multiplayer", prints[3]);
		Assert.DoesNotContain("text ServerIP", prints[3]);
	}

	[Fact]
	public void ChatLineShownThenClearedAndNameKept()
	{
		string data = Game.NewData();
		string output = Game.Run(data, "tap MultiplayerButton", "type UsernameInput Bob", "tap HostButton", "wait 1", "type ChatInput hello there", "print", "wait 10", "print");
		Assert.Contains("text ChatLine(Clone): Bob: hello there", output);
		Assert.Empty(Game.Shown(output, "text ChatLine"));
		Assert.Contains("\"username\":\"sBob\"", SettingsTests.Prefs(data));
	}
}

[Collection("in-process")]
public class NetworkRulesTests
{
	[Fact]
	public void RefreshJoinsTheFirstListedMatch()
	{
		var gc = InProcess.Start();
		var other = new GameObject("OtherPlayer").AddComponent<NetworkMatch>();
		CreateMatchResponse listing = null;
		other.CreateMatch("Other", 2, true, "", r => listing = r);
		try
		{
			gc.networkManager.RefreshMatches();
			Assert.Equal("Disconnected from server", Resources.FindObjectsOfTypeAll<TMPro.TextMeshProUGUI>().Single(t => t.name == "ServerIP").text);
			Assert.False(gc.multiplayer);
		}
		finally
		{
			other.DestroyMatch(listing.networkId, null);
			UnityEngine.Object.Destroy(other.gameObject);
		}
	}
}
