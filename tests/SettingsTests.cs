/*
 * Checks options, language, the screenshot share, scores and the online-play server check through
 * the host process. In-process checks also cover the server check's retries and high-score posting
 * on the shared scene.
 */
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Reads the raw preferences file so a test can see what was stored, not just what is shown.
	/// </summary>
	public static string Prefs(string data) => File.ReadAllText(Path.Combine(data, "playerprefs.json"));

	[Fact]
	public void SoundAndQualityFlipAndAreKept()
	{
		string data = Game.NewData();
		string output = Game.Run(data, "tap OptionsButton", "tap SoundButton", "tap QualityButton", "print");
		Assert.Contains("[analytics] Click {Button=Turning sound OFF}", output);
		// The loop's first pass checks the run that flipped the settings; the second checks a
		// fresh run on the same data, which proves the values were kept.
		for (int run = 0; run < 2; run++, output = Game.Run(data, "tap OptionsButton", "print"))
		{
			Assert.Equal(new[] { "text SoundButtonText: SOUND OFF" }, Game.Shown(output, "text SoundButtonText"));
			Assert.Equal(new[] { "text QualityButtonText: LOW QUALITY" }, Game.Shown(output, "text QualityButtonText"));
			Assert.Equal(new[] { "sound off, music DayMusic, quality 0" }, Game.Shown(output, "sound "));
		}
	}

	[Fact]
	public void LanguageSwitchesToTheNextWrapsAroundAndIsKept()
	{
		string data = Game.NewData();
		// The stored language index starts at 10 and the first print shows another language; one
		// tap stores 11 and turns the texts to English.
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"tutorial\":\"i0\",\"current_lang\":\"i10\"}");
		string output = Game.Run(data, "tap AdButton", "print", "tap OptionsButton", "tap LanguageButton", "print");
		Assert.Contains("text StartButtonText: YENİ OYUN", output);
		Assert.Equal(new[] { "text StartButtonText: NEW GAME" }, Game.Shown(output, "text StartButtonText"));
		Assert.Equal(new[] { "text SoundButtonText: SOUND ON" }, Game.Shown(output, "text SoundButtonText"));
		// The coins and gems counters keep their numbers.
		Assert.Equal(new[] { "text MenuCoinText: 50", "text CoinText: 50", "text GemText: 0" }, Game.Shown(output, "text MenuCoinText").Concat(Game.Shown(output, "text CoinText")).Concat(Game.Shown(output, "text GemText")));
		// The new index is written to the preferences file at once, so the next run starts in
		// English.
		Assert.Contains("\"current_lang\":\"i11\"", Prefs(data));
		output = Game.Run(data, "print");
		Assert.Contains("[analytics] Click {Button=Language_en}", output);
		Assert.Equal(new[] { "text StartButtonText: NEW GAME" }, Game.Shown(output, "text StartButtonText"));
	}

	[Fact]
	public void ScreenshotIsSavedUploadedAndShared()
	{
		string data = Game.NewData();
		// The first share tap takes the screenshot and the later one shares it again, so two posts
		// are counted.
		string output = Game.Run(data, "tap StartButton", "wait 1", "tap ShareButton", "tap CameraButton", "print", "wait 1", "tap ShareButton", "wait 1");
		Assert.Contains("[analytics] Click {Button=PostFBWOImage}", output);
		Assert.Contains("[share] https://play.google.com/store/apps/details?id=com.example.survival http://www.games.example/app/images/maninsuit.png", output);
		Assert.Equal(new[] { "text ScreenshotText: Score - 0 | Day - 1" }, Game.Shown(output, "text ScreenshotText"));
		byte[] png = File.ReadAllBytes(Path.Combine(data, "screenshot.png"));
		// Exactly one file was uploaded, and it must be byte-for-byte the saved screenshot.
		string upload = Directory.GetFiles(Path.Combine(data, "uploads")).Single();
		Assert.Equal(png, File.ReadAllBytes(upload));
		Assert.Contains("/2048/2048images/" + Path.GetFileName(upload), output);
		// Splitting on the marker gives one more part than its count: two occurrences give three
		// parts.
		Assert.Equal(2, output.Split("[analytics] Success {Success=FBPosted}").Length - 1);
	}

	[Fact]
	public void ScoresSignInShowTheLeaderboardAndGameOverPostsTheScore()
	{
		string data = Game.NewData();
		// The scores tap signs in, and the hosted game that is disconnected ends in game over,
		// which posts a score of 0.
		string output = Game.Run(data, "tap ScoresButton", "tap MultiplayerButton", "tap HostButton", "wait 1", "tap DisconnectButton", "print");
		Assert.Contains("[analytics] Click {Button=Scores}", output);
		Assert.Contains("[leaderboard] shown", output);
		Assert.Contains("\"googleplay\":\"i1\"", Prefs(data));
		Assert.Contains("[social] score 0 LEADERBOARD_ID_PLACEHOLDER", output);
		Assert.Equal(new[] { "text GameoverScore: 0" }, Game.Shown(output, "text GameoverScore"));
	}

	[Fact]
	public void ServerCheckShowsOnlinePlayAndSetsItsCost()
	{
		// The server asks 100 coins, over the game's own 50: 50 coins are refused, 100 start a game.
		string output = Game.Run(Game.NewData(), "wait 1", "tap AdButton", "tap MultiplayerButton", "tap OnlineButton", "tap PlayOnline", "print",
			"tap BackToMenu", "tap AdButton", "tap MultiplayerButton", "tap OnlineButton", "tap PlayOnline", "wait 1", "print");
		Assert.Contains("text MenuCoinText: 50", Game.Shown(output, 1, "text MenuCoinText"));
		Assert.Equal(new[] { "state menu" }, Game.Shown(output, 1, "state"));
		Assert.Equal(new[] { "state playing multiplayer" }, Game.Shown(output, 2, "state"));
	}

	[Fact]
	public void AnalyticsEventsArePrinted()
	{
		string output = Game.Run(Game.NewData(), "tap MonsterListButton", "tap AdButton", "tap ItemsButton", "tap WeaponSlot", "wait 1");
		// Carriage returns are removed so the newline after each event matches on any platform.
		foreach (string e in new[] { "Click {Button=Language_en}", "Click {Button=ShowMonsterList}", "Success {Success=RewardingCoins}", "Equip {Equip=Weapon, Id=Weapon_0}" })
			Assert.Contains("[analytics] " + e + "\n", output.Replace("\r", ""));
	}
}

[Collection("in-process")]
public class SettingsRulesTests
{
	[Fact]
	public void ServerCheckParsesTheReplyAndRetriesAnEmptyOrFailedOne()
	{
		// All in-process tests share one scene, so every static and field changed here is put back
		// in the finally block.
		var gc = InProcess.Start();
		var check = UnityEngine.Object.FindObjectOfType<ServerCheck>();
		GameObject button = gc.networkManager.onlineMultiplayerButton;
		bool shown = button.activeSelf;
		string url = check.url;
		var replies = new Queue<string>(new[] { "", "3,0,250,1234" });
		// Binding a listener to port 0 gets a free port from the system; it is freed again for the
		// HTTP listener to use.
		var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// A background thread answers each request with the next queued reply, first an empty one
		// and then a valid one, and stops when the queue is empty.
		Task.Run(() => { while (replies.Count > 0) { var c = server.GetContext(); c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(replies.Dequeue())); c.Response.Close(); } });
		try
		{
			// The online button is hidden and the check restarted by stopping its coroutines and
			// sending Awake again. An unreachable address makes the first request fail.
			button.SetActive(false);
			check.url = "http://unknown.example/check.php";
			check.StopAllCoroutines();
			check.gameObject.SendMessage("Awake");
			float start = Time.time;
			InProcess.Frames(1);
			Assert.False(ServerCheck.UPDATED);
			check.url = "http://127.0.0.1:" + port + "/check.php";
			// Game time only moves through Frames. The short sleep lets the listener thread answer
			// between frames, and the loop stops after 300 game seconds at most.
			while (!ServerCheck.UPDATED && Time.time - start < 300)
			{
				Assert.False(button.activeSelf);
				InProcess.Frames(0.1f);
				Thread.Sleep(1);
			}
			Assert.InRange(Time.time - start, 240, 243);
			Assert.Empty(replies);
			// The reply "3,0,250,1234" must end as version 3, online play off, not latest, cost
			// 250 and TS 1234.
			Assert.Equal((3, false, false, 250, 1234.0), (ServerCheck.latest_version, ServerCheck.onlinemultiplayer, ServerCheck.latest, ServerCheck.onlineCost, ServerCheck.TS));
			Assert.True(button.activeSelf);
		}
		finally
		{
			server.Close();
			check.StopAllCoroutines();
			check.url = url;
			button.SetActive(shown);
			// The cost and the latest flag are statics, so they are reset for later tests.
			ServerCheck.onlineCost = Definitions.kOnlinePlayCost;
			ServerCheck.latest = true;
		}
	}

	[Fact]
	public void PostHighScoreChecks()
	{
		var social = InProcess.Start().social;
		social.GetHighScores();
		var output = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(output);
		try
		{
			// Console output is captured because each post prints a line whose third word is the
			// score sent.
			foreach (int score in new[] { 10, 7, 30000005 })
				social.PostHighScore(score);
			// A saved value under the high-score path is in place for the fourth post only.
			ES2.Save(1, Definitions.kSavePathH + "&tag=h");
			social.PostHighScore(10);
			ES2.Delete(Definitions.kSavePathH);
			// The hacker flag is set only for the last post.
			GameController.fingHacker = true;
			social.PostHighScore(7);
		}
		finally
		{
			GameController.fingHacker = false;
			Console.SetOut(stdout);
		}
		// The five posts must send 10, then 0 for the lower score, for the oversized score and
		// while the saved value exists, and 12345 with the hacker flag.
		Assert.Equal("10 0 0 0 12345", string.Join(" ", output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(' ')[2])));
	}
}
