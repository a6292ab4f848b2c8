using UnityEngine;

/// <summary>
/// Sprite set worn by the player for one armor.
/// </summary>
public class Armor : MonoBehaviour 
{
	public Sprite body;
	public Sprite arm;
	public Sprite leg;
}
