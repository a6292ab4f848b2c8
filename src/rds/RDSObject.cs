using System;

namespace rds {
	/// <summary>
	/// Base drop entry: its weight, flags and the events raised around a roll.
	/// </summary>
	public class RDSObject : IRDSObject {
		public event EventHandler rdsPreResultEvaluation;
		public event EventHandler rdsHit;
		public event EventHandler<ResultEventArgs> rdsPostResultEvaluation;

		public double rdsProbability { get; set; }
		public bool rdsUnique { get; set; }
		public bool rdsAlways { get; set; }
		public bool rdsEnabled { get; set; }
		public RDSTable rdsTable { get; set; }

		public RDSObject() {
			rdsEnabled = true;
		}

		public virtual void OnRDSPreResultEvaluation(EventArgs e) {
			if (rdsPreResultEvaluation != null) rdsPreResultEvaluation(this, e);
		}

		public virtual void OnRDSHit(EventArgs e) {
			if (rdsHit != null) rdsHit(this, e);
		}

		public virtual void OnRDSPostResultEvaluation(ResultEventArgs e) {
			if (rdsPostResultEvaluation != null) rdsPostResultEvaluation(this, e);
		}
	}
}
