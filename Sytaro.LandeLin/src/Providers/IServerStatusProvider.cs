/*
 * Declares reading the ServerStatus, blocking or async.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IServerStatusProvider
    {
        Task<ServerStatus> GetServerStatusAsync();
        ServerStatus GetServerStatus();
    }
}
