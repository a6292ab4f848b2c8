/*
 * Each read of rdsResult makes a fresh roll. Enabled entries get OnRDSPreResultEvaluation,
 * always-entries drop first, and weighted picks then fill up to rdsCount. Only the kept results
 * get OnRDSPostResultEvaluation.
 */
using System;
using System.Collections.Generic;

namespace rds {
	/// <summary>
	/// Weighted loot table: each result holds the always-entries, then weighted rolls among the
	/// enabled entries until rdsCount drops; a unique entry drops once, a null value drops nothing.
	/// </summary>
	public class RDSTable : RDSObject {
		List<IRDSObject> contents = new List<IRDSObject>();

		public int rdsCount { get; set; }

		public RDSTable() {
			rdsCount = 1;
		}

		public void AddEntry(IRDSObject entry, double probability) {
			entry.rdsProbability = probability;
			contents.Add(entry);
		}

		public IEnumerable<IRDSObject> rdsResult {
			get {
				List<IRDSObject> result = new List<IRDSObject>();
				List<IRDSObject> dropped = new List<IRDSObject>();
				foreach (IRDSObject o in contents)
					if (o.rdsEnabled) o.OnRDSPreResultEvaluation(EventArgs.Empty);
				foreach (IRDSObject o in contents)
					if (o.rdsEnabled && o.rdsAlways) Drop(o, result, dropped);
				// Always-entries count toward rdsCount, so with rdsCount 1 a single always-entry
				// ends the roll.
				while (dropped.Count < rdsCount) {
					List<IRDSObject> pool = contents.FindAll(o => o.rdsEnabled && o.rdsProbability > 0 && !(o.rdsUnique && dropped.Contains(o)));
					if (pool.Count == 0) break;
					double sum = 0;
					foreach (IRDSObject o in pool) sum += o.rdsProbability;
					// Walks the pool subtracting weights: with weights 1 and 3 (sum 4) and hit
					// 2.5, the first entry fails because 2.5 ≥ 1, hit becomes 1.5, and the second
					// entry is picked.
					double hit = UnityEngine.Random.value * sum;
					// Fallback for when hit equals the sum, since Random.value can return 1.
					IRDSObject pick = pool[pool.Count - 1];
					foreach (IRDSObject o in pool) {
						if (hit < o.rdsProbability) { pick = o; break; }
						hit -= o.rdsProbability;
					}
					Drop(pick, result, dropped);
				}
				ResultEventArgs args = new ResultEventArgs(result);
				foreach (IRDSObject o in result) o.OnRDSPostResultEvaluation(args);
				return result;
			}
		}

		void Drop(IRDSObject o, List<IRDSObject> result, List<IRDSObject> dropped) {
			dropped.Add(o);
			o.OnRDSHit(EventArgs.Empty);
			if (!(o is RDSNullValue)) result.Add(o);
		}
	}
}
