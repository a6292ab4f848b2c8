namespace rds {
	/// <summary>
	/// Drop entry that carries a value.
	/// </summary>
	public class RDSValue<T> : RDSObject {
		public RDSValue(T value, double probability, bool unique, bool always, bool enabled) {
			rdsProbability = probability;
			rdsUnique = unique;
			rdsAlways = always;
			rdsEnabled = enabled;
		}
	}
}
