/*
 * Holds an item's drop, price and display data, plus a list of numeric properties that can be read
 * as any type.
 */
using UnityEngine;

[System.Serializable]
public class Item : MonoBehaviour {

	public GameObject item;
	public int dropChance;
	public PriceTier price;
	public int gemValue;

	public SFX attackSound = SFX.swing;


	public Sprite sprite;

	public ItemProperty[] properties;

	public int bulletId;
	
	
	public int orderId;


	[System.Serializable]
	public class ItemProperty
	{
		public float value;
		public ItemProperties property;
	}

	public enum PriceTier
	{
		low,
		normal,
		high
	}

	
	public T GetValue<T>(ItemProperties property)
	{
		for (int i = 0; i < properties.Length; i++)
		{
			if (properties[i].property == property)
			{
				// The first matching entry wins. Converting to int rounds to the nearest even
				// number, so 2.5 becomes 2, and a missing property yields 0.
				return (T)System.Convert.ChangeType(properties[i].value, typeof(T));
			}
		}

		return (T)System.Convert.ChangeType(0, typeof(T));
	}
}
