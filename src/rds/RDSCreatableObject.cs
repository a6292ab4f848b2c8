/*
 * Creates fresh instances of the runtime subclass through its parameterless constructor.
 */
using System;

namespace rds {
	public class RDSCreatableObject : RDSObject, IRDSObject, IRDSObjectCreator {
		public virtual IRDSObject rdsCreateInstance() {
			return (IRDSObject) Activator.CreateInstance(this.GetType());
		}
	}
}
