/*
 * Turns the parsed output of a netsh certificate-binding query into a list of
 * CertificateBindingResponse objects. The GetCertificateBindingsResponse constructor walks each
 * dynamic binding record, optionally keeps only records whose application ID matches a given GUID,
 * and copies four fields into a CertificateBindingResponse. Field names differ by Windows display
 * language, so the constructor detects French output from the application-ID field and then reads
 * French property names for that record and every later one.
 */
using Ignite.SharpNetSH;
using Sytaro.Core;
using Sytaro.Core.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Serilog;


namespace Sytaro.Certificates
{    
    public class GetCertificateBindingsResponse: ResponseBase
    {
        public GetCertificateBindingsResponse(IResponse netshResponse, Guid? applicationIdFilter = null)
            : base()
        {
            // English is assumed until a record lacks ApplicationID but has IDDeLapplication; that
            // check runs only inside the filter branch, so without a filter English names are
            // always read.
            var detectedLanguage = WindowsLanguageSupport.English;

            // Bindings stays null when the command did not exit normally, the output is not a
            // list, or the list is empty.
            if(netshResponse != null && netshResponse.IsNormalExit
                && netshResponse.ResponseObject is IList<dynamic> bindings 
                && bindings.Any())
            {
                var groupedBindings = new List<CertificateBindingResponse>();
                foreach (dynamic binding in netshResponse.ResponseObject)
                {
                    if(applicationIdFilter.HasValue)
                    {
                        var id = SafeGet<string>(() => binding?.ApplicationID);
                        
                        if(String.IsNullOrEmpty(id))
                        {
                            id = SafeGet(() => binding?.IDDeLapplication);
                            if(!String.IsNullOrEmpty(id))
                            {
                                // The language is never switched back, so every later record is
                                // also read with French names.
                                detectedLanguage = WindowsLanguageSupport.French;
                                Log.Information("French System Detected");
                            }

                        }
                        if(String.IsNullOrEmpty(id))
                        {
                            Log.Error("Unable to parse certificate binding. Windows may be running an unsupported language.");
                            // A record with no readable ID under either language is logged and
                            // skipped instead of failing the whole response.
                            continue;
                        }

                        // Strips surrounding braces and spaces, so " {guid} " becomes a bare GUID
                        // string before parsing.
                        id = id.Trim(new char[] { '{', '}', ' '});
                        
                        // Unparseable IDs and IDs for other applications are both skipped without
                        // logging.
                        if(!Guid.TryParse(id, out Guid parsedId) 
                            || !parsedId.Equals(applicationIdFilter))
                        {
                            continue;
                        }
                    }

                    switch (detectedLanguage)
                    {
                        case WindowsLanguageSupport.English:
                            groupedBindings.Add(new CertificateBindingResponse
                            {
                                ApplicationID = SafeGet(() => binding?.ApplicationID),
                                CertificateHash = SafeGet(() => binding?.CertificateHash),
                                IPPort = SafeGet(() => binding?.IPPort),
                                HostnamePort = SafeGet(() => binding?.HostnamePort)
                            });
                            break;
                        case WindowsLanguageSupport.French:
                            groupedBindings.Add(new CertificateBindingResponse
                            {
                                ApplicationID = SafeGet(() => binding?.IDDeLapplication),
                                CertificateHash = SafeGet(() => binding?.HachageDuCertificat),
                                IPPort = SafeGet(() => binding?.AdresseIP),
                                HostnamePort = SafeGet(() => binding?.NomhtePort)
                            });
                            break;
                        default:
                            break;
                    }
                }

                // Assigned even when the filter removed every record, giving an empty list rather
                // than null.
                Bindings = groupedBindings;
            }
        }

        public IEnumerable<CertificateBindingResponse> Bindings { get; }
    }

    [DebuggerDisplay("IPPort = {IPPort}, HostnamePort = {HostnamePort}")]
    public class CertificateBindingResponse
    {
        /// <summary>
        /// Re-read from the record, so this keeps netsh's raw text, braces included, unlike the
        /// trimmed copy used for filtering.
        /// </summary>
        public string ApplicationID { get; set; }
        public string CertificateHash { get; set; }
        public string IPPort { get; set; }
        public string HostnamePort { get; set; }
    }
}
