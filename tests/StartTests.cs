using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheMenuAndHidesTheSplash()
	{
		string data = Game.NewData();
		string output = Game.Run(data, "print", "wait 0.5", "print");
		Assert.Contains("text LoadingTipText:", output.Substring(0, output.IndexOf("> wait")));
		Assert.Empty(Game.Shown(output, "text LoadingTipText"));
		Assert.Contains("text StartButtonText: NEW GAME", Game.Shown(output, "text StartButtonText"));
		Assert.Contains("sound on, music DayMusic", output);
		Assert.Contains("state menu", output);
	}
}
