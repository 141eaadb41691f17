/*
 * Fetches the server status through the inherited IServerStatusService Channel.
 */
using System.ComponentModel.Composition;
using System.ServiceModel.Channels;
using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Proxies
{
	/// <summary>
	/// MEF creates a new instance for each import instead of sharing one.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ServerStatusClient : OperatorUserClientBase<IServerStatusService>, IServerStatusService
	{
		#region Constructor

		/// <summary>
		/// Passes null for the token provider, unlike the other proxies here.
		/// </summary>
		public ServerStatusClient(Binding binding, System.ServiceModel.EndpointAddress address)
			: base(binding, address, null)
		{
		}
		#endregion

		#region IServerStatusService Members

		public ServerStatus GetServerStatus()
		{
			return Channel.GetServerStatus();
		}

		#endregion


	}
}
