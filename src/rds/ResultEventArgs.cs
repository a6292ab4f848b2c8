/*
 * Event arguments carrying a result sequence, which can be set only through the constructor.
 */
using System.Collections.Generic;
using System;

namespace rds {
	public class ResultEventArgs : EventArgs {
		public ResultEventArgs (IEnumerable<IRDSObject> result) {
			Result = result;
		}
		public IEnumerable<IRDSObject> Result { get; private set; }
	}
}
