/*
 * Exposes the audit-log operations of IAuditLogService to client code. Each method forwards its
 * call, with arguments unchanged, to the Channel supplied by OperatorUserClientBase. No method
 * here checks arguments, caches results or catches errors, so whatever the channel returns or
 * throws reaches the caller directly.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Core.Common;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

public class AuditLogClient : OperatorUserClientBase<IAuditLogService>, IAuditLogService
{
	/// <summary>
	/// The binding, address and token provider go straight to the base constructor; this class
	/// keeps no fields of its own.
	/// </summary>
	public AuditLogClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
		: base(binding, address, securityTokenProvider)
	{
	}

	/// <summary>
	/// maxCount and startIndex pass through unchecked, so a zero or negative value is left for the
	/// service to interpret.
	/// </summary>
	public IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex)
	{
		return Channel.GetLatestAuditLogs(maxCount, startIndex);
	}
	public IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime)
	{
		return Channel.GetAuditLogs(startTime, endTime);
	}

	/// <summary>
	/// The new modifier hides any inherited member with this signature, so a call made through a
	/// base-class reference would not reach this method.
	/// </summary>
	public new IEnumerable<AuditLog> GetAllAuditLogs()
	{
		return Channel.GetAllAuditLogs();
	}

	public AuditLog SaveCardAuditLog(AuditLog log)
	{
		return Channel.SaveCardAuditLog(log);
	}

	/// <summary>
	/// Returns only ids for filterGroup, while GetAuditLogsUsingFilters below takes the same filter
	/// type and returns full AuditLog entries.
	/// </summary>
	public IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
	{
		return Channel.GetAuditLogsByIdUsingFilters(filterGroup);
	}

	public IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
	{
		return Channel.GetAuditLogsUsingFilters(filterGroup);
	}

	/// <summary>
	/// Both byte arrays are forwarded as given, with no length or null check on this side.
	/// </summary>
	public IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile)
	{
		return Channel.SaveAuditLogCardFile(auditLogCardFile, sourceCryptoIdFile);
	}

	public IEnumerable<AuditLog> GetLatestAuditLogForDoor(int doorId, int maxCount, int startIndex)
	{
		return Channel.GetLatestAuditLogForDoor(doorId, maxCount, startIndex);
	}

	public IEnumerable<AuditLog> GetLatestAuditLogForUser(int userId, int maxCount, int startIndex)
	{
		return Channel.GetLatestAuditLogForUser(userId, maxCount, startIndex);
	}

	public void RequestExternalEventUpdate()
	{
		Channel.RequestExternalEventUpdate();
	}
	public void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch)
	{
		Channel.LogRemoteDoorBatchEvent(code, remoteDoorBatch);
	}
}
