// Stand-in for Energy Bar Toolkit: a bar holding its current and max values, and the spawner that makes one per unit.
using UnityEngine;

namespace EnergyBarToolkit
{
	public class EnergyBar : MonoBehaviour
	{
		public int valueCurrent, valueMax;
	}

	public class EnergyBarSpawnerUGUI : MonoBehaviour
	{
		[System.NonSerialized] EnergyBar bar;

		public EnergyBar instance
		{
			get
			{
				if (bar == null) bar = new GameObject("EnergyBar").AddComponent<EnergyBar>();
				return bar;
			}
		}
	}
}
