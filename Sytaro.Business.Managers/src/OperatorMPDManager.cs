/*
 * Serves operator MPD records as a per-call WCF service: each public operation demands a claim
 * permission, gets its repository from the injected factory, and runs inside the base class's
 * fault-handling wrapper. Records that are read are passed to GetKeyCode with dbkey after loading.
 * Creating a record, or resetting its codes, goes through generateNewCodes, which draws random com
 * codes until a lookup finds none in use and then stores a new encrypted key code. Creates and
 * deletes are written to the audit log, and the static network address and port are never assigned
 * by this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Helpers;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
	/// <summary>
	/// Exported both under the service contract and under its own type; with PerCall each call gets
	/// a new instance, whose base constructor satisfies imports if a container exists.
	/// </summary>
	[Export(typeof(IOperatorMPDService))]
	[ServiceBehavior(
		InstanceContextMode = InstanceContextMode.PerCall,
		ConcurrencyMode = ConcurrencyMode.Multiple,
		ReleaseServiceInstanceOnTransactionComplete = false,
		IncludeExceptionDetailInFaults = false)]
	[Export]
	public class OperatorMPDManager : ManagerBase, IOperatorMPDService
	{
		#region Members
		[Import]
		IDataRepositoryFactory _DataRepositoryFactory = null;

		[Import]
		AuditLogManager _auditLogManager = null;

		/// <summary>
		/// Write-only import; the value is kept in dbkey and passed to every GetKeyCode and
		/// SetKeyCode call.
		/// </summary>
		[Import("SytaroConfigurationLoader.DBKey")]
		public string DBKey
		{
			set { dbkey = value; }
		}

		[Import]
		IOrganizationService _organizationManager;

		public static string NetworkACSAddress;
		public static int NetworkMPDPort;

		string dbkey;

		[Import]
		public ICloudServerProxyConfig CloudServerProxyConfig { protected get; set; }
		#endregion
		#region Constructors
		public OperatorMPDManager()
			: base()
		{ }

		/// <summary>
		/// base() still runs implicitly, so the other imports are only filled when a container is
		/// present.
		/// </summary>
		public OperatorMPDManager(IDataRepositoryFactory dataRepositoryFactory, string dbkey)
		{
			_DataRepositoryFactory = dataRepositoryFactory;
			this.dbkey = dbkey;
		}

		#endregion
		#region IOperatorMPD Members

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "read")]
		public OperatorMPD GetOperatorMPD(int operatorMPDId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				IOperatorMPDRepository repo = _DataRepositoryFactory.GetRepository<IOperatorMPDRepository>();
				OperatorMPD OperatorMPD = repo.Get(operatorMPDId);
				ComCodeItemExtensions.GetKeyCode(OperatorMPD, dbkey);
				// A missing record becomes FaultException<NotFoundException>, which the base
				// wrapper rethrows unchanged because it derives from FaultException.
				if (OperatorMPD == null)
				{
					NotFoundException ex = new NotFoundException(string.Format("OperatorMPD with ID of {0} was not found", operatorMPDId));
					throw new FaultException<NotFoundException>(ex, ex.Message);
				}

				return OperatorMPD;
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "update")]
		public OperatorMPD ResetOperatorMPDCodes(int operatorMPDId)
		{
			// Throws the not-found fault for an unknown id; otherwise resetCodes true makes the
			// update replace both codes.
			var dbItem = GetOperatorMPD(operatorMPDId);
			dbItem = updateOperatorMPD(dbItem, true);
			return dbItem;
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "read")]
		public OperatorMPDConnectionInfo GetOperatorMPDConnectionInfo(int operatorMPDId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// The nested call has its own wrapper, and its not-found fault passes through the
				// outer one as is.
				var item = GetOperatorMPD(operatorMPDId);

				var conInfo = new OperatorMPDConnectionInfo
				{
					OperatorMPDId = item.OperatorMPDId,
					ComCode = item.ComCode,
					KeyCode = item.KeyCode,
					NetworkACSAddress = NetworkACSAddress,
					NetworkMPDPort = NetworkMPDPort,
					ProxyInstallationId = CloudServerProxyConfig.InstallationId,
					ProxyNamingConvention = CloudServerProxyConfig.NamingConvention,
					ProxyIsDynamic = CloudServerProxyConfig.IsDynamic,
					ProxyPreferredProxies = CloudServerProxyConfig.Preferred
				};
				return conInfo;
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "read")]
		public OperatorMPD GetOperatorMPDByComCode(string comCode)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				IOperatorMPDRepository repo = _DataRepositoryFactory.GetRepository<IOperatorMPDRepository>();
				OperatorMPD OperatorMPD = repo.GetByComCode(comCode);
				// Returns null when nothing matches, which generateNewCodes uses as its uniqueness
				// test.
				ComCodeItemExtensions.GetKeyCode(OperatorMPD, dbkey);
				return OperatorMPD;
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "read")]
		public IEnumerable<OperatorMPD> GetAllOperatorMPDs()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				IOperatorMPDRepository repo = _DataRepositoryFactory.GetRepository<IOperatorMPDRepository>();
				return repo.Get();
			});
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "update")]
		public OperatorMPD UpdateOperatorMPD(OperatorMPD o)
		{
			return updateOperatorMPD(o, false);
		}

		OperatorMPD updateOperatorMPD(OperatorMPD o, bool resetCodes)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				IOperatorMPDRepository repo = _DataRepositoryFactory.GetRepository<IOperatorMPDRepository>();
				OperatorMPD resultOperatorMPD = null;

				// A record without an organization is assigned to the master organization.
				if (!o.OrganizationId.HasValue)
				{
					Organization masterOrg = _organizationManager.GetMasterOrganization();
					o.OrganizationId = masterOrg.OrganizationId;
					o.OrganizationGuid = masterOrg.OrganizationGuid;
				}

				if (string.IsNullOrWhiteSpace(o.ExternalId))
				{
					o.ExternalId = Guid.NewGuid().ToString();
				}

				// Example: if a different MPD already has ExternalId "A1", this one becomes "A1_"
				// plus six random hex characters; the suffixed value is not looked up again.
				var existing = repo.GetByExternalId(o.ExternalId);
				if (existing != null && existing.MPDId != o.MPDId)
				{
					o.ExternalId += "_" + HexGenerator.GenerateRandomHex(6);
				}

				// Id 0 marks a new record that needs codes before it is added.
				if (o.OperatorMPDId == 0)
				{
					// Generate the compressed ComCode and KeyCode
					o = generateNewCodes(o);
					resultOperatorMPD = repo.Add(o);
					_auditLogManager.LogEvent(EventCodes.OPERATORMPD_CREATE, o);
				}
				else
				{
					// On a normal update the stored com code and encrypted key code overwrite
					// whatever the caller sent.
					if (!resetCodes)
					{
						// Set the key and com code back to the value in the DB to prevent any forced resets.
						var dbItem = repo.Get(o.OperatorMPDId);
						o.ComCode = dbItem.ComCode;
						o.KeyCodeEnc = dbItem.KeyCodeEnc;
					}
					else
					{
						// Generate the compressed ComCode and KeyCode
						o = generateNewCodes(o);
					}

					ComCodeItemExtensions.GetKeyCode(o, dbkey);
					resultOperatorMPD = repo.Update(o);
				}
				return resultOperatorMPD;
			});
		}

		OperatorMPD generateNewCodes(OperatorMPD o)
		{
			// Generate the compressed ComCode and KeyCode
			Random rd = new Random();
			// Next(2, 6) yields 2 to 5, so the second argument passed below ranges from 11 to 14.
			int yearAdj = rd.Next(2, 6);

			bool dupCode = false;
			// dupCode becomes true once no record has the drawn com code, ending the loop.
			while (!dupCode)
			{
				// Generate the ComCode to be unique
				o.ComCode = PasswordHelper.GetRandomPassword(16, 16 - yearAdj, "!#?[]+-.");

				try
				{
					dupCode = GetOperatorMPDByComCode(o.ComCode) == null;
				}
				catch (Exception)
				{
					// A failed lookup is treated as unused, so an error also ends the loop.
					dupCode = true;
				}
			}

			// Set the key code on the encrypted key field - needs dbkey property to be set
			ComCodeItemExtensions.SetKeyCode(o, dbkey, PasswordHelper.GetRandomPassword(16, 16 - yearAdj, "!#?[]+-."));
			// Returns the same instance, now carrying the new com code and encrypted key code.
			return o;
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "delete")]
		public void DeleteOperatorMPD(int operatorMPDId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				// The record is fetched for the audit entry before deleting, so an unknown id
				// faults before anything is logged or deleted.
				_auditLogManager.LogEvent(EventCodes.OPERATORMPD_REMOVE, GetOperatorMPD(operatorMPDId));
				IOperatorMPDRepository repo = _DataRepositoryFactory.GetRepository<IOperatorMPDRepository>();
				repo.Delete(operatorMPDId);
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "mobileprogrammingdevices", Operation = "delete")]
		public void DeleteOperatorMPDs(IEnumerable<int> operatorMPDIds)
		{
			ExecuteFaultHandledOperation(() =>
			{
				IOperatorMPDRepository repo = _DataRepositoryFactory.GetRepository<IOperatorMPDRepository>();
				// Each id is audited then deleted in turn; an unknown id stops the loop after
				// earlier ids were already deleted.
				foreach (int i in operatorMPDIds)
				{
					_auditLogManager.LogEvent(EventCodes.OPERATORMPD_REMOVE, GetOperatorMPD(i));
					repo.Delete(i);
				}
			});
		}

		#endregion
	}
}
