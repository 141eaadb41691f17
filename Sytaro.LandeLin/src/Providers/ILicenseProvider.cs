/*
 * Declares license access: reading the server's LicenseValidation, blocking or async, and
 * submitting a license file as raw bytes to get a LicenseValidation back.
 */
using Sytaro.Client.Entities;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface ILicenseProvider
    {
        Task<LicenseValidation> GetServerLicenseAsync();
        LicenseValidation GetServerLicense();
        Task<LicenseValidation> ProcessLicenseAsync(byte[] file);
    }
}
