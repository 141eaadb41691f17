/*
 * Exposes mobile credential operations to client code: sync control, settings, status and mobile
 * credential users. Each call goes to the inherited Channel, which depends on the binding, address
 * and token provider that the constructor hands to the base. Callers get the service's results,
 * including nulls and empty sequences, unchanged.
 */
using System.Collections.Generic;
using System.ServiceModel.Channels;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.ServiceModel;

namespace Sytaro.Client.Proxies
{
	/// <summary>
	/// This proxy implements ISytaroCloudService, and every member forwards to that channel with
	/// no client-side logic.
	/// </summary>
	public class MobileCredentialClient : OperatorUserClientBase<ISytaroCloudService>, ISytaroCloudService
	{
		#region Constructor

		public MobileCredentialClient(Binding binding, System.ServiceModel.EndpointAddress address, ISecurityTokenProvider securityTokenProvider) :
			base (binding, address, securityTokenProvider)
		{
		}

		#endregion

		#region IMobileCredential Members

		public void RebuildAndSync()
		{
			Channel.RebuildAndSync();
		}

		public void CancelSync() {
			Channel.CancelSync();
		}

		/// <summary>
		/// The returned settings are the service's reply, not the argument passed in, so callers
		/// should keep the returned object after an update.
		/// </summary>
		public MobileCredentialSettings UpdateMobileCredentialSettings(MobileCredentialSettings settings) {
			return Channel.UpdateMobileCredentialSettings(settings);
		}

		public MobileCredentialSettings GetMobileCredentialSettings() {
			return Channel.GetMobileCredentialSettings();
		}

		public MobileCredentialStatus GetMobileCredentialStatus() {
			return Channel.GetMobileCredentialStatus();
		}

		public IEnumerable<MobileCredentialUserDTO> GetAllMobileCredentialUsers() {
			return Channel.GetAllMobileCredentialUsers();
		}

		public MobileCredentialUserDTO SaveMobileCredentialUserDto
			(MobileCredentialUserDTO mcu) {
			return Channel.SaveMobileCredentialUserDto(mcu);
		}

		/// <summary>
		/// The filter group is sent as it is, and all matching happens on the service side.
		/// </summary>
		public IEnumerable<MobileCredentialUserDTO> GetMobileCredentialUsersUsingFilters(AdvancedFilterGroup<MobileCredentialUserSearchableProperties, UsingRule, string> filterGroup)
		{
			return Channel.GetMobileCredentialUsersUsingFilters(filterGroup);
		}
		#endregion

	}
}
