using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using Sytaro.Client.Proxies;
using Sytaro.Core.ServiceModel;
using Xunit;
using Ce = Sytaro.Client.Entities;
using Server = Sytaro.Business.Entities;

namespace Client.Tests
{
    /// <summary>
    /// The server's form of the contract, declared the way the server side is to declare it: the
    /// client contract's names with the server's entities.
    /// </summary>
    [ServiceContract]
    public interface IAccessProfileService
    {
        [OperationContract]
        Server.AccessProfile SaveAccessProfile(Server.AccessProfile accessProfile);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AccessProfileHost : IAccessProfileService
    {
        public Server.AccessProfile Received { get; private set; }

        public Server.AccessProfile SaveAccessProfile(Server.AccessProfile accessProfile)
        {
            Received = accessProfile;
            accessProfile.AccessProfileId = 41;
            return accessProfile;
        }
    }

    /// <summary>
    /// A duplex contract, for the duplex client base; app.config names its endpoint.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IDuplexProbeCallback))]
    public interface IDuplexProbeService
    {
        [OperationContract]
        string Ping();
    }

    public interface IDuplexProbeCallback
    {
        [OperationContract(IsOneWay = true)]
        void Pong();
    }

    public class DuplexProbeHost : IDuplexProbeService
    {
        public string Ping() => "pong";
    }

    public class ContractTests
    {
        private const string DuplexProbeAddress = "net.tcp://localhost:47125/duplex-probe";

        private sealed class DuplexProbeCallback : IDuplexProbeCallback
        {
            public void Pong()
            {
            }
        }

        private sealed class DuplexProbeClient : OperatorUserDuplexClientBase<IDuplexProbeService>
        {
            public DuplexProbeClient(InstanceContext instanceContext)
                : base(instanceContext)
            {
            }

            public string Ping() => Channel.Ping();
        }

        private sealed class TokenClient : OperatorUserClientBase<IAccessProfileService>
        {
            public TokenClient(EndpointAddress address, ISecurityTokenProvider tokenProvider)
                : base(ServiceConfigurationHelper.CreateBinding(), address, tokenProvider)
            {
            }

            public void MakeChannel() => CreateChannel();
        }

        /// <summary>
        /// A sign-in that has no token to give, so making the channel stops after its certificate settings.
        /// </summary>
        private sealed class NoTokenProvider : ISecurityTokenProvider
        {
            public GenericXmlSecurityToken GetSecurityToken() => throw new InvalidOperationException("No token here.");

            public Task<GenericXmlSecurityToken> GetSecurityTokenAsync() => Task.Run<GenericXmlSecurityToken>(() => GetSecurityToken());
        }

        /// <summary>
        /// With IgnoreCertificateErrors on (app.config), the channel accepts the service's certificate whatever its
        /// errors, instead of accepting only certificates in the trusted people store.
        /// </summary>
        [Fact]
        public void IgnoringCertificateErrors_AcceptsAnyServiceCertificate()
        {
            var client = new TokenClient(new EndpointAddress("https://localhost/" + Constants.ServiceRoutes.AccessProfile), new NoTokenProvider());

            Assert.Throws<InvalidOperationException>(() => client.MakeChannel());

            Assert.Equal(X509CertificateValidationMode.None, client.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode);
        }

        /// <summary>
        /// Constructing a duplex client leaves the thread's operation context as it was (none), and the client calls
        /// its service.
        /// </summary>
        [Fact]
        public void DuplexClient_LeavesTheThreadsOperationContextAsItWas()
        {
            var host = new ServiceHost(typeof(DuplexProbeHost), new Uri(DuplexProbeAddress));
            host.AddServiceEndpoint(typeof(IDuplexProbeService), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            try
            {
                // On a thread of its own, so that a context left behind stays with it.
                OperationContext contextAfterFirst = null, contextAfterSecond = null;
                string answer = null;
                var thread = new Thread(() =>
                {
                    var first = new DuplexProbeClient(new InstanceContext(new DuplexProbeCallback()));
                    contextAfterFirst = OperationContext.Current;
                    var second = new DuplexProbeClient(new InstanceContext(new DuplexProbeCallback()));
                    contextAfterSecond = OperationContext.Current;
                    answer = first.Ping();
                    first.Abort();
                    second.Abort();
                });
                thread.Start();
                Assert.True(thread.Join(TimeSpan.FromSeconds(60)));

                Assert.Null(contextAfterFirst);
                Assert.Null(contextAfterSecond);
                Assert.Equal("pong", answer);
            }
            finally
            {
                host.Close();
            }
        }

        /// <summary>
        /// Every client contract is one WCF can load, under the names the server side is to use:
        /// the interface name in the default namespace and an operation per method named after it.
        /// (Task-returning methods are left out: .NET names XAsync operation X, Mono keeps XAsync.)
        /// </summary>
        [Fact]
        public void ClientContractsLoadUnderTheSharedNames()
        {
            var contracts = typeof(AccessProfileClient).Assembly.GetTypes()
                .Where(t => t.IsInterface && t.Namespace == "Sytaro.Client.Contracts").ToList();
            Assert.Equal(30, contracts.Count);

            foreach (var contract in contracts)
            {
                var description = ContractDescription.GetContract(contract);
                Assert.Equal(contract.Name, description.Name);
                Assert.Equal("http://tempuri.org/", description.Namespace);
                var operations = description.Operations.Select(o => o.Name).ToList();
                foreach (var method in contract.GetMethods().Where(m => !typeof(Task).IsAssignableFrom(m.ReturnType)))
                {
                    Assert.Contains(method.Name, operations);
                }
            }
        }

        [Fact]
        public void ProxySavesAnAccessProfileThroughTheServersContract()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = $"http://localhost:{port}/{Constants.ServiceRoutes.AccessProfile}";

            var service = new AccessProfileHost();
            var host = new ServiceHost(service, new Uri(address));
            host.AddServiceEndpoint(typeof(IAccessProfileService), ServiceConfigurationHelper.CreateBinding(), "");
            host.Open();
            try
            {
                var client = new AccessProfileClient(ServiceConfigurationHelper.CreateBinding(), new EndpointAddress(address), null);
                var saved = client.SaveAccessProfile(new Ce.AccessProfile
                {
                    Name = "Staff",
                    DoorGroupPrivileges = new List<Ce.AccessProfileDoorGroupPrivilege> { new Ce.AccessProfileDoorGroupPrivilege { DoorGroupId = 4 } }
                });
                client.Close();

                Assert.Equal("Staff", service.Received.Name);
                Assert.Equal(4, service.Received.DoorGroupPrivileges.Single().DoorGroupId);
                Assert.Equal(41, saved.AccessProfileId);
                Assert.Equal(4, saved.DoorGroupPrivileges.Single().DoorGroupId);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
