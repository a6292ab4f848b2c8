/*
 * Entry holding null, so a roll can yield nothing at the given probability.
 */
namespace rds
{
	public class RDSNullValue : RDSValue<object>
	{
		public RDSNullValue (double probability) : base (null, probability, false, false, true) {
			
		}
	}
}
