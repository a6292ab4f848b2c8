/*
 * A button that hides itself one second after start and asks the parent House to upgrade when
 * clicked.
 */
using UnityEngine;

public class HouseUpgrade : MonoBehaviour {

	House house;

	void Awake()
	{
		house = GetComponentInParent<House>();
		
	}

	// Use this for initialization
	void Start () {
		
		Invoke("Disable", 1f);
	}
	
	void Disable()
	{
		gameObject.SetActive(false);
	}

	void OnMouseUp()
	{
		house.UpgradeHouse();
	}
	
}
