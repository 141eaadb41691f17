using Ignite.SharpNetSH;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Certificates
{
	public class GetUrlReservationResponse : ResponseBase
	{
		public GetUrlReservationResponse(IResponse netshResponse)
		{
			// A null or non-list response object counts the same as an empty list, so the URL is
			// treated as not reserved.
			var reservations = netshResponse.ResponseObject as IList<dynamic>;

			if (reservations != null && reservations.Count() > 0)
			{
				this.UrlIsReserved = true;
				// Only the first reservation is read; a missing member yields no value instead of
				// throwing.
				this.ReservedURL = this.SafeGet(() => reservations[0]?.ReservedURL);
				this.User = this.SafeGet(() => reservations[0]?.User?.User);
			}
			else
			{
				this.UrlIsReserved = false;
			}
		}

		/// <summary>
		/// Gets whether the current urls is OK with HTTP.sys.
		/// </summary>
		public bool UrlIsReserved { get; }

		/// <summary>
		/// Gets the actual reserved url.
		/// </summary>
		public string ReservedURL { get; }

		/// <summary>
		/// Gets the user that has created the current reservation
		/// </summary>
		public string User { get; }
	}
}
