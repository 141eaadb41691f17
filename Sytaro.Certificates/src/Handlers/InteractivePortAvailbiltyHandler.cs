/*
 * Shows the certificate already bound to a port and asks at the console whether to overwrite that
 * binding.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Sytaro.Certificates.Handlers
{
	public class InteractivePortAvailbiltyHandler : IPortAvailbiltyHandler
	{
		public bool ShouldOverwritePortBinding(Uri address, string applicationId, string certificateHash)
		{
			X509Certificate2 certificate = CertificateStoreHelper.LoadCertificateByThumbprint(certificateHash);

			Console.WriteLine();
			Console.WriteLine("A certificate is already bound to this port. (" + address.Authority + ")");

			// When the thumbprint lookup yields no certificate, only the thumbprint and
			// application id can be shown.
			if (certificate != null)
			{
				Console.WriteLine("Certificate Subject: {0}, Valid From: {1}, Valid To: {2}, Issuer: {3}", certificate.Subject, certificate.NotBefore, certificate.NotAfter, certificate.Issuer);
			}
			else
			{
				Console.WriteLine("Certificate Thumbprint: {0}, Application Id: {1}", certificateHash, applicationId);
			}

			Console.WriteLine("Do you want to overwrite this binding? (y/n)");
			while (true)
			{
				var entry = Console.ReadKey(true);

				// Comparing Key rather than KeyChar accepts y or Y; any other key is ignored and
				// the loop waits again.
				if (entry.Key == ConsoleKey.Y)
				{
					return true;
				}
				else if (entry.Key == ConsoleKey.N)
				{
					return false;
				}
			}
		}
	}
}
