/*
 * Sprite tile that Init places at whole-number grid coordinates, drawn at the tile sort order,
 * with its Node exposed read-only.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

    protected Node node;
    protected SpriteRenderer sprite;

    protected virtual void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        sprite.sortingOrder = Definitions.kTileSort;
    }

    public void Init(int x, int y)
    {
        transform.position = new Vector3(x, y, 0);
    }

    void Remove()
    {
        
    }

    public Node Node
    {
        get
        {
            return node;
        }
    }

}
