/*
 * Holds the tokens a beacon string is checked against: separator, required prefix and controller
 * type.
 */
namespace Sytaro.Communication.Common.Server.Beacon
{
	public class BeaconShared
	{
		public const string SYTARO_BEACON_SEPERATOR = "::";
		public const string SYTARO_BEACON_KEY = "prox";
		public const string SYTARO_CONTROLLER_KEY = "ctrlr";
	}
}
