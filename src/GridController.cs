using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// The world: one Node per column over a row of ground tiles, the live resource nodes and the
/// dropped items.
/// </summary>
public class GridController : MonoBehaviour
{
	public List<GameObject> resources = new List<GameObject>();

	[SerializeField]
	private int width = 40;
	[SerializeField]
	private Tile tilePrefab;

	private Node[] nodes;
	private List<GameObject> items = new List<GameObject>();

	void Start()
	{
		// Nodes read GameController.instance.grid, which the scene has set by now.
		nodes = new Node[width];
		for (int x = 0; x < width; x++)
		{
			nodes[x] = new Node(x);
			Instantiate(tilePrefab).Init(x, 0);
		}
	}

	public int Width
	{
		get { return width; }
	}

	public void GenerateResource()
	{
		for (int x = 0; x < nodes.Length; x++)
		{
			if (nodes[x].resourceNode == null)
			{
				GameObject node = nodes[x].GenerateResourceNode();
				if (node != null && GameController.instance.multiplayer)
					NetworkServer.Spawn(node);
			}
		}
	}

	public void AddResourceItem(GameObject item)
	{
		items.Add(item);
	}

	public void RemoveResourceItem(GameObject item)
	{
		items.Remove(item);
	}

	public void Reset()
	{
		foreach (GameObject node in resources)
			node.GetComponent<ResourceNode>().Remove(true);
		resources.Clear();

		foreach (GameObject item in items)
		{
			FastPoolManager.GetPool(Definitions.kResouceItemPoolId, null, false).FastDestroy(item);
			if (GameController.instance.multiplayer)
				NetworkServer.UnSpawn(item);
		}
		items.Clear();

		foreach (Node node in nodes)
		{
			node.resourceNode = null;
			node.resourceType = ResourceNodeType.NONE;
		}
	}
}
