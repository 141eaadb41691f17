/*
 * Builds two WCF bindings with message size, buffer pool and every reader quota raised to
 * int.MaxValue: a federated one that carries an issued bearer token over HTTPS, and a WS-HTTP one
 * with no security. Each call returns a new binding and keeps no state.
 */
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.IdentityModel.Configuration;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;
using System.IdentityModel.Tokens;

namespace Sytaro.Core.ServiceModel
{
    public static class ServiceConfigurationHelper
    {
        public static System.ServiceModel.Channels.Binding CreateSecureBinding()
        {
            // TransportWithMessageCredential means HTTPS protects the transport while the issued
            // token travels in the SOAP message.
            var result = new WS2007FederationHttpBinding(WSFederationHttpSecurityMode.TransportWithMessageCredential);

            // With no security context, every message carries the issued token itself rather than
            // a negotiated session token.
            result.Security.Message.EstablishSecurityContext = false;
            // A bearer key means the issued token has no proof key; the client only presents it.
            result.Security.Message.IssuedKeyType = SecurityKeyType.BearerKey;
            result.MaxReceivedMessageSize = int.MaxValue;
            result.MaxBufferPoolSize = int.MaxValue;
            result.ReaderQuotas.MaxDepth = int.MaxValue;
            result.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            result.ReaderQuotas.MaxArrayLength = int.MaxValue;
            result.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            result.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            return result;
        }
        public static System.ServiceModel.Channels.Binding CreateBinding()
        {
            var result = new WSHttpBinding(SecurityMode.None);

            result.MaxReceivedMessageSize = int.MaxValue;
            result.MaxBufferPoolSize = int.MaxValue;
            result.ReaderQuotas.MaxDepth = int.MaxValue;
            result.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            result.ReaderQuotas.MaxArrayLength = int.MaxValue;
            result.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            result.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            return result;
        }
    }
}
