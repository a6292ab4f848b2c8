/*
 * Makes a new drop entry through rdsCreateInstance.
 */
namespace rds {
	public interface IRDSObjectCreator {
		IRDSObject rdsCreateInstance();
	}
}
