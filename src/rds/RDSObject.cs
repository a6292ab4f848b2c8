using System;

namespace rds {
	/// <summary>
	/// Base drop entry: its weight, flags and the calls made around a roll.
	/// </summary>
	public class RDSObject : IRDSObject {
		public double rdsProbability { get; set; }
		public bool rdsUnique { get; set; }
		public bool rdsAlways { get; set; }
		public bool rdsEnabled { get; set; }

		public RDSObject() {
			rdsEnabled = true;
		}

		public virtual void OnRDSPreResultEvaluation(EventArgs e) {
		}

		public virtual void OnRDSHit(EventArgs e) {
		}

		public virtual void OnRDSPostResultEvaluation(ResultEventArgs e) {
		}
	}
}
