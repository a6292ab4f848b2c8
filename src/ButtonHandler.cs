/*
 * An on-screen button that forwards presses to the player. For Attack, press and release turn
 * attacking on and off; for Jump, a press makes the player jump.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour 
{
	public enum Type 
	{
		Attack,
		Jump
	}

	public Type type;

	
	void Start () 
	{
		StartCoroutine(LoadPC());
	}

	/// <summary>
	/// Polls each frame until GameController.instance.player is set, then ends.
	/// </summary>
	System.Collections.IEnumerator LoadPC()
	{
		while (true) {

			if (GameController.instance.player != null) {
				yield break;
			}
			
			yield return null;
		}
	}

	void OnEnable () 
	{
		
	}
	
	public void SetDownState() 
	{
		if (type == Type.Attack) {
				GameController.instance.player.Attack(true);
		} else {
				GameController.instance.player.Jump();
		}
	}
	
	public void SetUpState() 
	{
		// Only the Attack button reacts to release; Jump does nothing on release.
		if (type == Type.Attack) {
				GameController.instance.player.Attack(false);
		}
	}
	
	public void SetAxisPositiveState() 
	{

	}
	
	public void SetAxisNeutralState() 
	{

	}
	
	public void SetAxisNegativeState() 
	{
	    
	}

}
