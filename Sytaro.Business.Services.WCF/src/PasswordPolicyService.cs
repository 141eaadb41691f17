using System;
using System.ComponentModel.Composition;
using System.ServiceModel;

using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;

namespace Sytaro.Business.Services.WCF
{
	[Export(typeof(IPasswordPolicyService))]
#if DEBUG
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
#else 
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
#endif
	public class PasswordPolicyService : IPasswordPolicyService, ILoggable
	{
		#region Fields

		private readonly PasswordPolicyManager _passwordPolicyManager;

		#endregion

		#region Constructors

		public PasswordPolicyService()
		{
			_passwordPolicyManager = new PasswordPolicyManager();
		}

		public PasswordPolicyService(PasswordPolicyManager passwordPolicyManager)
		{
			_passwordPolicyManager = passwordPolicyManager ?? throw new ArgumentNullException(nameof(passwordPolicyManager));
		}

		#endregion

		#region Public Methods

		public PasswordPolicySettings GetPasswordPolicy()
		{
			try
			{
				this.Log(new LogEntry(LoggingEventType.Debug, "GetPasswordPolicy called"));
				var settings = _passwordPolicyManager.CurrentSettings;
				if (settings == null)
				{
					this.Log(new LogEntry(LoggingEventType.Warning, "Password policy settings is null, returning defaults"));
					return new PasswordPolicySettings();
				}
				return settings.Clone();
			}
			catch (Exception ex)
			{
				this.Log(new LogEntry(LoggingEventType.Error, "Error retrieving password policy settings", ex));
				return new PasswordPolicySettings();
			}
		}

		public bool SavePasswordPolicy(PasswordPolicySettings settings)
		{
			try
			{
				this.Log(new LogEntry(LoggingEventType.Debug, "SavePasswordPolicy called"));
				if (settings == null)
				{
					this.Log(new LogEntry(LoggingEventType.Error, "Cannot save null password policy settings"));
					return false;
				}

				var result = _passwordPolicyManager.SaveSettings(settings);

				if (result)
				{
					this.Log(new LogEntry(LoggingEventType.Information, "Password policy settings saved successfully"));
				}
				else
				{
					this.Log(new LogEntry(LoggingEventType.Error, "Failed to save password policy settings"));
				}

				return result;
			}
			catch (Exception ex)
			{
				this.Log(new LogEntry(LoggingEventType.Error, "Error saving password policy settings", ex));
				return false;
			}
		}

		#endregion
	}
}
