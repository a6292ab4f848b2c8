// Starts the example host as a player starts the game, types the given lines into it and returns what it printed.
using System.Diagnostics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = false, MaxParallelThreads = 2)]

public static class Game
{
	/// <summary>A new data folder (PlayerPrefs, saves, screenshot) for one test.</summary>
	public static string NewData(bool tutorial = false)
	{
		string dir = Directory.CreateTempSubdirectory("game-test-").FullName;
		if (!tutorial)
			File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"tutorial\":\"i0\"}");
		return dir;
	}

	public static string Run(string data, params string[] lines)
	{
		var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--data", data, "--seed", "1" })
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		using var host = Process.Start(start);
		var output = host.StandardOutput.ReadToEndAsync();
		var errors = host.StandardError.ReadToEndAsync();
		foreach (var line in lines)
			host.StandardInput.WriteLine(line);
		host.StandardInput.Close();
		Assert.True(host.WaitForExit(180000), "the host did not finish");
		string text = output.Result + errors.Result;
		Assert.DoesNotContain("[exception]", text);
		return text;
	}

	/// <summary>The lines of a run's last "print" that start with the given words.</summary>
	public static string[] Shown(string output, string start) => Shown(output, ^1, start);

	/// <summary>The lines of the given print (from 1, or ^1 for the last) that start with the given words.</summary>
	public static string[] Shown(string output, Index print, string start) => output.Split("> print")[print].Split('\n')
		.Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(start, StringComparison.Ordinal)).ToArray();
}
