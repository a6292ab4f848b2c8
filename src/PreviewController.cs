/*
 * Looks up the chosen armor or hat by id in the game controller's item managers and copies its
 * sprites onto the preview images.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the shop's armor and hat on the preview body.
/// </summary>
public class PreviewController : MonoBehaviour
{
	[SerializeField]
	private Image body;
	[SerializeField]
	private Image arm;
	[SerializeField]
	private Image leftLeg;
	[SerializeField]
	private Image rightLeg;
	[SerializeField]
	private Image hat;

	public void UpdateBody(int armorId)
	{
		Armor armor = GameController.instance.armorManager.items[armorId].item.GetComponent<Armor>();
		body.sprite = armor.body;
		arm.sprite = armor.arm;
		// Both leg images take the armor's single leg sprite.
		leftLeg.sprite = armor.leg;
		rightLeg.sprite = armor.leg;
	}

	public void UpdateHat(int hatId)
	{
		hat.sprite = GameController.instance.hatManager.items[hatId].sprite;
	}
}
