using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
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

    public class ContractTests
    {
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
