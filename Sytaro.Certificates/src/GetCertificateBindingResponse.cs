/*
 * Turns a netsh binding query result into read-only values: whether the port is bound, plus the
 * application ID and certificate hash from the first returned record.
 */
using System.Collections.Generic;
using System.Linq;
using Ignite.SharpNetSH;

namespace Sytaro.Certificates
{
    public class GetCertificateBindingResponse : ResponseBase
    {

        public GetCertificateBindingResponse(IResponse netshResponse)
        {
            // Exit code 0 marks a binding and 1 marks none; any other code leaves PortHasBinding
            // false and both strings null.
            if (netshResponse.ExitCode == 0)
            {

                PortHasBinding = true;

                if (netshResponse.ResponseObject is IList<dynamic> && ((IList<dynamic>)netshResponse.ResponseObject).Any())
                {
                    ApplicationID = SafeGet<dynamic>(() => netshResponse.ResponseObject[0]?.ApplicationID);
                    CertificateHash = SafeGet<dynamic>(() => netshResponse.ResponseObject[0]?.CertificateHash);

                    // An empty hash means the first lookup failed, so both values are reread from
                    // the alternate field names.
                    if (string.IsNullOrEmpty(CertificateHash))
                    {
                        ApplicationID = SafeGet<dynamic>(() => netshResponse.ResponseObject[0]?.IDDeLapplication);
                        CertificateHash = SafeGet<dynamic>(() => netshResponse.ResponseObject[0]?.HachageDuCertificat);
                    }
                }
            }
            else if (netshResponse.ExitCode == 1)
            {
                PortHasBinding = false;

            }
        }
        public bool PortHasBinding { get; }

        public string ApplicationID { get; }
        public string CertificateHash { get; }

    }
}
