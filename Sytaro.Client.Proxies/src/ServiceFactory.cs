using System.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Core.Contracts;
using Sytaro.Core.Common;
using Splat;

namespace Sytaro.Client.Proxies
{
	public class ServiceFactory : IServiceFactory
	{
		/// <summary>
		/// Being static, one lock is shared by all factory instances. It guards only the lookup,
		/// not use of the returned client.
		/// </summary>
		private static readonly object _locker = new object();

		T IServiceFactory.CreateClient<T>()
		{
			lock(_locker)
			{
				/**
				 * `GetService<T>()` is the method that we're interested in. 
				 * You can optionally provide a name if you have multiple registrations of the same object. 
				 * If not provided the name will be null. Using the Current object is the same as using the Locator.Current object
				 */
				// Splat returns null when nothing is registered for T.
				return Locator.Current.GetService<T>();
			}
		}

		T IServiceFactory.CreateDuplexClient<T>()
		{
			lock(_locker)
			{
				// MEF throws unless exactly one export matches T.
				return ObjectBase.Container.GetExportedValue<T>();
			}
		}
	}


	public class SimpleDoorClient : DuplexClientBase<ISimpleDoorService>, ISimpleDoorService,
		IServiceContract
	{
		public SimpleDoorClient(InstanceContext instanceContext) :
			base(instanceContext)
		{
		}

		public SimpleDoorClient(InstanceContext instanceContext, string endpointName) :
			base(instanceContext, endpointName)
		{
		}

		public SimpleDoorClient(InstanceContext instanceContext, System.ServiceModel.Channels.Binding binding,
			EndpointAddress address) : base(instanceContext, binding, address)
		{
		}

		public string Ping()
		{
			return Channel.Ping();
		}

		/// <summary>
		/// This default applies only to calls made through the class; calls through
		/// ISimpleDoorService use that interface's own default.
		/// </summary>
		public System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<Sytaro.Client.Entities.SimpleDoor>>
			GetAllSimpleDoorsAsync(bool includeRemoved = false)
		{
			return Channel.GetAllSimpleDoorsAsync(includeRemoved);
		}
	}
}
