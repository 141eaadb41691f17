using System;
using System.Configuration;
using System.IdentityModel.Tokens;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using Sytaro.Core.Exceptions;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// WCF 클라이언트 베이스 클래스 : 콜백을 사용하지 않고 로그인 사용자를 서비스 측으로 보낸다.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class OperatorUserClientBase<T> : ClientBase<T> where T : class
    {
        #region Constructor
        public OperatorUserClientBase(Binding binding, EndpointAddress address, ISecurityTokenProvider tokenProvider = null)
            : base(binding, address)
        {
            _tokenProvider = tokenProvider;
        }
        #endregion Constructor
        #region Methods

        protected override T CreateChannel()
        {
            lock (_channelLock)
            {

                if (_tokenProvider != null)
                {
                    //인증서 값 무시
                    var ignoreCertificateErrors = false;


                    bool.TryParse(ConfigurationManager.AppSettings["IgnoreCertificateErrors"], out ignoreCertificateErrors);

                    if (ignoreCertificateErrors)
                    {
                        ChannelFactory.Credentials
                            .ServiceCertificate.Authentication
                            .CertificateValidationMode = X509CertificateValidationMode.None;
                    }

                    var token = Task.Run(() => GetSecurityTokenWithRetry()).GetAwaiter().GetResult();
                    return CreateChannelWithIssuedToken(token);
                }

                // Fall back to normal behavior
                return base.CreateChannel();
            }
        }

        /// <summary>
        /// Kept out of CreateChannel: Mono's ChannelFactory has no CreateChannelWithIssuedToken, and
        /// there a method that names it fails as a whole, the plain path without a token included.
        /// </summary>
        private T CreateChannelWithIssuedToken(GenericXmlSecurityToken token)
        {
            return ChannelFactory.CreateChannelWithIssuedToken(token);
        }

        private async Task<GenericXmlSecurityToken> GetSecurityTokenWithRetry()
        {
            try
            {
                return await _tokenProvider.GetSecurityTokenAsync();
            }
            catch (InvalidAccessTokenException ex)
            {
                Console.WriteLine($"Token issue detected: {ex.Message}");
                return await _tokenProvider.GetSecurityTokenAsync();
            }
        }
        #endregion Methods

        #region Variables
        private readonly ISecurityTokenProvider _tokenProvider;
        private readonly object _channelLock = new object();
        #endregion Variables
    }
}
