/*
 * Exposes authentication as a WCF service, exported through MEF as IAuthenticationService and
 * created per call, passing credentials on to SecurityHelper.
 */
using System.ComponentModel.Composition;
using System.Security;
using Sytaro.Security.Identity;
using Sytaro.Security;
using System.ServiceModel;
using Sytaro.Communication.Logging;
using Sytaro.Business.Entities;
using Sytaro.Repositories;

using Sytaro.Repositories.Interfaces;
using Sytaro.Business.Contracts.ServiceContracts;
using System.Reactive.Linq;

namespace Sytaro.Business.Managers
{
	[Export(typeof(IAuthenticationService))]
	[ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
	public class AuthenticationManager : ManagerBase, IAuthenticationService
	{
		public AuthenticationManager()
		{
		}

		/// <summary>
		/// Returns whatever SecurityHelper.Authenticate returns for these credentials, without
		/// checking or changing it.
		/// </summary>
		public OperatorUser Authenticate(string userName, string password)
		{
			OperatorUser user = null;
			
				user = SecurityHelper.Authenticate(userName, password);
			
			return user;
		}
	}
}
