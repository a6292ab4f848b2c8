// The example host's scene built once inside the test process, for the checks that need a test's own
// call (such as the receipt validator) or a direct look at a part's rule. Tests that use it join the
// "in-process" collection, so they run one after another on the one scene.
using UnityEngine;
using Xunit;

[CollectionDefinition("in-process", DisableParallelization = true)]
public class InProcessCollection { }

public static class InProcess
{
	static bool built;

	public static GameController Start()
	{
		if (!built)
		{
			built = true;
			Application.persistentDataPath = Game.NewData();
			UnityEngine.Random.InitState(1);
			Engine.BeginScene();
			Scene.Build();
			Engine.StartScene();
			Frames(0.1f);
		}
		return GameController.instance;
	}

	/// <summary>The scene's object of that name, shown or hidden.</summary>
	public static GameObject Named(string name) => Resources.FindObjectsOfTypeAll<Transform>().First(t => t.name == name).gameObject;

	public static void Frames(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.02f)
			Engine.Frame(0.02f);
	}
}
