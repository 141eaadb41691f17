/*
 * Asks at the console whether to reuse an existing certificate, and reads the root-authority
 * choice from app settings instead of asking.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Configuration;

namespace Sytaro.Certificates.Handlers
{
	public class InteractiveGetServerCertificateHandler : IGetServerCertificateHandler
	{
		public bool ShouldUseExistingCertificate(X509Certificate2 certificate)
		{
			Console.WriteLine();
			Console.WriteLine("You have an existing certificate for the provided host name.");
			Console.WriteLine("Certificate Subject: {0}, Valid From: {1}, Valid To: {2}, Issuer: {3}", certificate.Subject, certificate.NotBefore, certificate.NotAfter, certificate.Issuer);
			Console.WriteLine("Do you want to use this certificate or create a new one?");

			Console.WriteLine("(1) - Use existing certificate.");
			Console.WriteLine("(2) - Create new certificate.");

			// Other keys are ignored, so this blocks until 1 or 2 is pressed; ReadKey(true) does
			// not echo the key.
			while(true)
			{
				var entry = Console.ReadKey(true);
	
				if (entry.KeyChar.Equals('1'))
				{
					return true;
				}
				else if (entry.KeyChar.Equals('2'))
				{
					return false;
				}
			}
		}

		public bool ShouldUseRootAuthority()
		{
			// we use the configuration setting to circumvent the root authority question.
			bool useRootAuthority = true;

			try
			{
				// A missing setting (null) or text other than true/false makes bool.Parse throw,
				// which falls back to true.
				useRootAuthority = bool.Parse(ConfigurationManager.AppSettings["useselfsignedrootauthority"]);
			}
			catch(Exception)
			{
				useRootAuthority = true;
			}

			return useRootAuthority;
		}
	}
}
