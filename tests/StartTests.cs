/*
 * Runs the game host on fresh data and checks the start screen from its printed output: the splash
 * tip shown only before the first wait, the menu in the saved language, the prices and sound, and
 * that the tip comes from the single Tip object.
 */
using UnityEngine;
using Xunit;

[Collection("in-process")]
public class StartTests
{
	[Fact]
	public void StartShowsTheMenuInTheSavedLanguageAndHidesTheSplash()
	{
		string data = Game.NewData();
		// The prefs file is written before Run so the start reads the saved language and tutorial
		// values.
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"tutorial\":\"i0\",\"current_lang\":\"i5\"}");
		string output = Game.Run(data, "print", "wait 0.5", "tap ItemsButton", "print");
		Assert.Contains("text LoadingTipText:", output.Substring(0, output.IndexOf("> wait")));
		Assert.Empty(Game.Shown(output, "text LoadingTipText"));
		Assert.Contains("[analytics] Click {Button=Language_de}", output);
		Assert.Equal(new[] { "text StartButtonText: NEUES SPIEL" }, Game.Shown(output, "text StartButtonText"));
		foreach (string shown in new[] { "MenuCoinText: 0", "GemText: 0", "ItemGemText: 0", "CheesePrice: $1.99" })
			Assert.Contains("text " + shown, Game.Shown(output, "text"));
		Assert.Equal(4, Game.Shown(output, "text CoinPackSlotPrice").Length);
		Assert.Contains("sound on, music DayMusic", output);
		Assert.Contains("state menu", output);
	}

	[Fact]
	public void TheLoadingTipIsOneOfTheTips()
	{
		// Substring(21) drops the 21 characters of "text LoadingTipText: " (5 + 14 + 2), leaving
		// only the tip.
		string tip = Game.Shown(Game.Run(Game.NewData(), "print"), "text LoadingTipText: ").Single().Substring(21);
		InProcess.Start();
		// Single() fails unless exactly one Tip object exists.
		Assert.Contains(tip, Resources.FindObjectsOfTypeAll<Tip>().Single().tips);
	}
}
