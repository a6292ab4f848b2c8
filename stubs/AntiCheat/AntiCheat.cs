// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat): ObscuredInt holds a plain int; the detector never fires.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		int value;
		public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
		public static implicit operator int(ObscuredInt value) => value.value;
		public override string ToString() => value.ToString();
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		public static void StartDetection(Action callback) { }
	}
}
