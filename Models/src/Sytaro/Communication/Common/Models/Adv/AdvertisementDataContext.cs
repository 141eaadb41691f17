/*
 * Holds one advertisement reported by a controller, together with its signal strength and any
 * parsed payload.
 */
using LandeVex;

namespace Sytaro.Communication.Common.Models.Adv {
	public class AdvertisementDataContext {
		public string Address { get; set; } = "";
		public int FromControllerId { get; set; }
		public string DeviceName { get; set; } = "";
		public int DoorId { get; set; }

		public int Rssi { get; set; }
		public int RssiPercentage { get; set; }
		/// <summary>
		/// The same address seen by controller 3 and controller 5 gives two Ids, 3_X and 5_X.
		/// </summary>
		public string Id => $"{FromControllerId}_{Address}";
		public AdvertisementData? Data { get; set; }
	}
}
