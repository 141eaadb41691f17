/*
 * Decides whether an existing certificate binding on an address's port should be overwritten.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Sytaro.Certificates.Handlers
{
	public interface IPortAvailbiltyHandler
	{
		bool ShouldOverwritePortBinding(Uri address, string applicationId, string certificateHash);
	}
}
