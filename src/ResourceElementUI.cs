/*
 * Shows one resource slot by writing the count into the first child text component and the icon
 * into this object's own image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResourceElementUI : MonoBehaviour 
{
	public void SetupResourceElementUI( Resource type, Sprite icon, int value )
	{
		GetComponentInChildren<TextMeshProUGUI>().text = "" + value;
		GetComponent<Image>().sprite = icon;
	}

}
