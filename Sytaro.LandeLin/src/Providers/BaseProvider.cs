/*
 * Base class for the client-side providers. WithClient runs one call on a service proxy and
 * reports the server as online or offline. It turns token and permission errors into token manager
 * commands, then closes, aborts or disposes the proxy. Most exceptions are logged and swallowed
 * here, so derived providers see only the values their callbacks managed to set.
 */
using Sytaro.Core.Exceptions;
using ReactiveUI;
using Splat;
using System;
using System.ServiceModel;

namespace Sytaro.LandeLin.Providers
{
    public class BaseProvider : ReactiveObject, IEnableLogger
    {
        private Identity.ITokenEventManager _tokenManager;
        private IClientStateProvider _clientStatus;
        public BaseProvider(Identity.ITokenEventManager tokenManager = null)
        {
            _tokenManager = tokenManager ?? Locator.Current.GetService<Identity.ITokenEventManager>();
            _clientStatus = Locator.Current.GetService<IClientStateProvider>();
        }

        /// <summary>
        /// The proxy is closed or disposed in finally, so callers pass a fresh proxy for each call.
        /// </summary>
        protected void WithClient<T>(T proxy, Action<T> codeToExecute)
        {
            try
            {
                codeToExecute(proxy);
                // Reached only when the callback finished without throwing, so a failed call never
                // marks the server online.
                _clientStatus.UpdateServerState(Core.Enums.ServerStateType.ONLINE);
            }
            catch (InvalidAccessTokenException )
            {
                // Execute returns a cold observable, so Subscribe is what actually runs the
                // command; the exception itself is swallowed.
                _tokenManager.TokenExpired.Execute().Subscribe();
            }
            catch (System.ServiceModel.Security.SecurityAccessDeniedException ex)
            {
                _tokenManager.InvalidPermissions.Execute(ex).Subscribe();
                // Unlike the other handled cases, access denied is passed on to the caller after
                // the command runs.
                throw ex;
            }
            catch (System.Net.Sockets.SocketException)
            {
                this.Log().Error("Service is currently offline");
                _clientStatus.UpdateServerState(Core.Enums.ServerStateType.OFFLINE);
            }
            catch (System.ServiceModel.ServerTooBusyException)
            {
                this.Log().Error("Service is currently offline or too busy");
                _clientStatus.UpdateServerState(Core.Enums.ServerStateType.OFFLINE);
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                this.Log().ErrorException("Service is currently offline", ex);
                _clientStatus.UpdateServerState(Core.Enums.ServerStateType.OFFLINE);
            }
            catch (Exception ex)
            {
                this.Log().ErrorException("Provider Error", ex);
            }
            finally
            {
                if (proxy is ICommunicationObject client)
                {
                    try
                    {
                        // A faulted channel cannot be closed cleanly, so it is aborted instead.
                        if (client.State != CommunicationState.Faulted)
                        {
                            client.Close();
                        }
                        else
                        {
                            client.Abort();
                        }
                    }
                    catch
                    {
                        // more than likely we are calling loads of providers at the same time, unfortunately this
                        // is how WCF will work from this sort of environment, we won't close the channel in these
                        // cases...not much nicer but works
                        client.Abort();
                    }
                }
                else if (proxy is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
