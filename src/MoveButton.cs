/*
 * Sets the player's horizontal direction from an on-screen button: -1 for a left button and 1
 * otherwise. When the shared canMove flag is off, the direction is forced to 0 instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class MoveButton : MonoBehaviour {

    [SerializeField]
    bool left;
    bool canDown = true;

    public static bool canMove;

    void Start()
    {
        StartCoroutine(LoadPC());
    }

    /// <summary>
    /// Yields once per frame until the game controller has a player, then ends.
    /// </summary>
    IEnumerator LoadPC()
    {
        while (true)
        {
            if (GameController.instance.player != null)
            {
                break;
            }
            else
                yield return null;
        }
    }
	

	public void Down()
    {
        if (!canMove)
        {
            GameController.instance.player.direction = 0;
            return;
        }
            
        if(left)
            GameController.instance.player.direction = -1;
        else
            GameController.instance.player.direction = 1;
	}

    public void CanMove(bool move)
    {
        canMove = move;
        Down();
    }

	public void Up()
	{
	}
	
}
