/*
 * Forwards the credential, access-profile and privilege operations of ICredentialService to the
 * base class's Channel. Each method makes exactly one channel call with its arguments as given. A
 * credential is looked up either by integer id or by the crypto byte arrays used in
 * GetCredentialByCryptoCredentialId and AssignCryptoCredentialId. Two door-privilege update
 * methods are marked Obsolete, while SavePrivilege takes the broader IPrivilegeItem type.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;

using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

public class CredentialClient : OperatorUserClientBase<ICredentialService>, ICredentialService
{
	public CredentialClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
		: base(binding, address, securityTokenProvider)
	{
	}

	public void AssignAccessProfile(int credentialId, int accessProfileId)
	{
		Channel.AssignAccessProfile(credentialId, accessProfileId);
	}

	public void RemoveAccessProfile(int credentialId, int accessProfileId)
	{
		Channel.RemoveAccessProfile(credentialId, accessProfileId);
	}

	public void DeactivateAllUserCredentials(int userId)
	{
		Channel.DeactivateAllUserCredentials(userId);
	}

	public IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId)
	{
		return Channel.GetAssignedAccessProfiles(credentialId);
	}

	/// <summary>
	/// GetDirectPrivileges and GetAllPrivileges take the same id and return the same item type as
	/// two separate calls; the proxy does not merge or filter either list.
	/// </summary>
	public IEnumerable<IPrivilegeItem> GetDirectPrivileges(int credentialId)
	{
		return Channel.GetDirectPrivileges(credentialId);
	}

	public Credential GetCredential(int credentialId)
	{
		return Channel.GetCredential(credentialId);
	}

	/// <summary>
	/// The byte array is forwarded as is; nothing here changes or checks it.
	/// </summary>
	public Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId)
	{
		return Channel.GetCredentialByCryptoCredentialId(cryptoCredentialId);
	}

	public Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber)
	{
		return Channel.GetCredentialByCryptoExternallyPrintedNumber(cryptoExternallyPrintedNumber);
	}

	public Credential GetCredentialGraph(int credentialId)
	{
		return Channel.GetCredentialGraph(credentialId);
	}

	public IEnumerable<CredentialDTO> GetUserCredentials(int userId)
	{
		return Channel.GetUserCredentials(userId);
	}

	public void RemoveCredential(int credentialId)
	{
		Channel.RemoveCredential(credentialId);
	}

	public Credential UpdateCredential(Credential credential)
	{
		return Channel.UpdateCredential(credential);
	}

	/// <summary>
	/// Both byte arrays travel together with credentialId in one call, and the result is the
	/// Credential the service returns.
	/// </summary>
	public Credential AssignCryptoCredentialId(int credentialId, byte[] cryptoCredentialId, byte[] cryptoExternallyPrintedNumber)
	{
		return Channel.AssignCryptoCredentialId(credentialId, cryptoCredentialId, cryptoExternallyPrintedNumber);
	}

	public IEnumerable<IPrivilegeItem> GetAllPrivileges(int credentialId)
	{
		return Channel.GetAllPrivileges(credentialId);
	}

	public IEnumerable<CredentialAccessAuditDTO> GetAllCredentialsForDoor(int doorId)
	{
		return Channel.GetAllCredentialsForDoor(doorId);
	}
	public IEnumerable<DoorAccessAuditDTO> GetAllDoorAccessForUser(int userId)
	{
		return Channel.GetAllDoorAccessForUser(userId);
	}

	public IPrivilegeItem SavePrivilege(IPrivilegeItem privilege)
	{
		return Channel.SavePrivilege(privilege);
	}

	/// <summary>
	/// [Obsolete] makes the compiler warn at each call site, but the method still forwards to the
	/// channel unchanged.
	/// </summary>
	[Obsolete]
	public CredentialDoorPrivilege UpdateCredentialDoorPrivilege(CredentialDoorPrivilege doorPrivilage)
	{
		return Channel.UpdateCredentialDoorPrivilege(doorPrivilage);
	}

	/// <summary>
	/// Like the method above, callers get an Obsolete warning, and the door-group privilege is
	/// still sent and the service's result passed back.
	/// </summary>
	[Obsolete]
	public CredentialDoorGroupPrivilege UpdateCredentialDoorGroupPrivilege(CredentialDoorGroupPrivilege doorGroupPrivilage)
	{
		return Channel.UpdateCredentialDoorGroupPrivilege(doorGroupPrivilage);
	}

	public void RemoveDoorGroupPrivilege(int privilegeId)
	{
		Channel.RemoveDoorGroupPrivilege(privilegeId);
	}

	public void RemoveDoorPrivilege(int privilegeId)
	{
		Channel.RemoveDoorPrivilege(privilegeId);
	}

	/// <summary>
	/// CredentialWrittenToCard and CredentialWipedFromCard send only credentialId and return
	/// nothing to the caller.
	/// </summary>
	public void CredentialWrittenToCard(int credentialId)
	{
		Channel.CredentialWrittenToCard(credentialId);
	}
	public void CredentialWipedFromCard(int credentialId)
	{
		Channel.CredentialWipedFromCard(credentialId);
	}

	public Credential BlacklistCredential(int credentialId)
	{
		return Channel.BlacklistCredential(credentialId);
	}

	/// <summary>
	/// The new modifier hides any inherited member with this signature, so a call through a
	/// base-class reference would not reach this method.
	/// </summary>
	public new IEnumerable<CredentialDTO> GetAllCredentials()
	{
		return Channel.GetAllCredentials();
	}

	/// <summary>
	/// Returns CredentialDTO items, like GetAllCredentials and GetUserCredentials, rather than full
	/// Credential objects.
	/// </summary>
	public IEnumerable<CredentialDTO> GetCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
	{
		return Channel.GetCredentialsUsingFilters(filterGroup);
	}

    /// <summary>
    /// enable is passed through, so the same call both turns the setting on and off; the bool
    /// result is the service's answer.
    /// </summary>
    public bool SetAdminForSwitchTechCredential(int credentialId, bool enable)
    {
        return Channel.SetAdminForSwitchTechCredential(credentialId, enable);
    }
}
