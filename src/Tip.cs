/*
 * Shows one randomly picked tip string each time the object is enabled.
 */
using UnityEngine;
using TMPro;

public class Tip : MonoBehaviour {

	public string[] tips;
	public TextMeshProUGUI text;

	void OnEnable(){
		// Integer Random.Range excludes the upper bound, so tips needs at least one entry.
		text.text = tips [Random.Range (0, tips.Length)];
	}


}
