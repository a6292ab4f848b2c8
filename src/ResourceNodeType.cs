/// <summary>
/// Resource node kinds: tree, rock and gold, or NONE.
/// </summary>
public enum ResourceNodeType
{
	NONE,
	TREE,
	ROCK,
	GOLD
}
