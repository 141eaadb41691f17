using System.Security.Cryptography.X509Certificates;

namespace Sytaro.Certificates.Handlers
{
	/// <summary>
	/// Inteaface representing logic to invoke when a user has already a certificate registered to his machine.
	/// </summary>
	public interface IGetServerCertificateHandler
	{
		/// <summary>
		/// Returns whether to use an existing certificte or to crate a new one.
		/// </summary>
		/// <param name="certificate">The given certifcate.</param>
		/// <returns>True to be used, False otherwise</returns>
		bool ShouldUseExistingCertificate(X509Certificate2 certificate);

		/// <summary>
		/// Asks the user whether to use the Self Sgined root authority or just the cert provided.
		/// </summary>
		bool ShouldUseRootAuthority();
	}
}
