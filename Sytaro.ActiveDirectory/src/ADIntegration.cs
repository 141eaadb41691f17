using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security;

namespace Sytaro.ActiveDirectory
{
    using Core.Helpers;

    /// <summary>
    /// Reads users, management users and groups from the directory at DomainPath with the stored
    /// credentials, and validates a login through a separate static bind. Each query opens its own
    /// DirectoryEntry, so credential or filter changes apply to the next call.
    /// </summary>
    public class ADIntegration : ILoggable
    {
        public string DomainPath { get; set; }
        string LoginName;
        SecureString LoginPassword;
        
        private string userQuery;
        private string opQuery;
        /// <summary>
        /// Active Directory Integration Constructor. This is the easiest way to instantiate Sytaro AD integration / sync service. 
        /// In addition to setting the domain (required for each installation), this constructor allows the developer to set the AD query for users which is very flexible and can be set to different forms depending on your needs.
        /// You can read more about query syntax here: https://confluence.atlassian.com/kb/retrieving-a-list-of-all-users-in-active-directory-via-ldap-search-185729619.html
        /// Constructor has optional parameters for username and password, however, if you decide to use this for AD sync. keep in mind that the method implemented in Sytaro Tenant Management console requires flasValidCredentials.
        /// If you choose to go through this avenue, you should implement a method that pops a dialog asking for username and password and then set credentials on this "object" instance.
        /// </summary>
        /// <param name="domain">Required for AD sync</param>
        /// <param name="username">Optional but recommended for sync. If set in constructor you shouldnt need to persist any additional properties from your target application</param>
        /// <param name="password">Optional but recommended for sync. If left out, authentication will occur either through security context set in windows or through property settings</param>
        /// <param name="userquery">Optional for forcing specific query pertaining to users. This can be used for use cases where the AD selected is the same across the organization but a subset of users should be synced to a given service</param>
        /// <param name="opquery">Optional for forcing specific query pertaining to management users. In bot userquery and opquery, values will be tokenized by user control list attributes.</param>
        public ADIntegration(string domain, string username, SecureString password, 
            string userquery = "(&(objectClass=user)(objectCategory=person))", 
            string opquery = "(&(objectClass=user)(objectCategory=person))")
        {
            DomainPath = "LDAP://" + domain;
            LoginName = username;
            LoginPassword = password;
            userQuery = userquery;
            opQuery = opquery;
        }

        /// <summary>
        /// One directory account as read by GetADUsers or GetADOps. The GUID is held as uppercase
        /// hex text.
        /// </summary>
        public class DomainUser
        {
            public string UserName { get; set; }
            public string DisplayName { get; set; }
            public string GivenName { get; set; }
            public string MiddleName { get; set; }
            public string SurName { get; set; }
            public string Email { get; set; }
            public string GUID { get; set; }
            public bool Disabled { get; set; }
            public string[] Groups { get; set; }

            public override string ToString()
            {
                string groups = "";
                // Each group is placed on its own line, prefixed with a newline.
                foreach(string s in Groups)
                {
                    groups = groups + "\n" + s;
                }
                return "User: " + UserName + "\n" + "Name: " + DisplayName + "\n" + "Groups: { " + groups + " }";
            }

            public DomainUser()
            {                
                // These defaults keep ToString usable on an instance that was never filled from a
                // search row.
                Groups = new string[0];
                UserName = DisplayName = "";
            }
        }
        /// <summary>
        /// Only stores the values; no connection is made until the next Get call.
        /// </summary>
        public void SetLoginCredentials(string username, SecureString password)
        {
            LoginName = username;
            LoginPassword = password;

        }
        public List<DomainUser> GetADUsers()
        {
            List<DomainUser> users = new List<DomainUser>();
            DirectoryEntry directoryEntry = null;
            DirectorySearcher searcher = null;
            SearchResultCollection sResults = null;
            try
            {
                // Username and Password are set before the searcher uses the entry, so the search
                // binds with these credentials. When they are null, the current Windows security
                // context is used.
                directoryEntry = new DirectoryEntry(DomainPath);
                directoryEntry.Username = LoginName;
                // DirectoryEntry takes a plain string password, so the SecureString is converted
                // here for the bind.
                directoryEntry.Password = DPAPIEncryption.ToInsecureString(LoginPassword); 
                searcher = new DirectorySearcher(directoryEntry);
                searcher.Filter = userQuery; //Here you can specify a specific domain name / directory path for specifically targeting users within an OU for example. Or you can keep very generic and just use objectClass = user etc...
                //Learn more here: https://msdn.microsoft.com/en-us/library/aa746475(v=vs.85).aspx
                searcher.PropertiesToLoad.Add("samaccountname");
                searcher.PropertiesToLoad.Add("memberOf");
                searcher.PropertiesToLoad.Add("displayname");
                searcher.PropertiesToLoad.Add("givenname");
                searcher.PropertiesToLoad.Add("sn");
                searcher.PropertiesToLoad.Add("initials");
                searcher.PropertiesToLoad.Add("mail");
                searcher.PropertiesToLoad.Add("userPrincipalName"); //using to populate email if email not set
                searcher.PropertiesToLoad.Add("useraccountcontrol");
                searcher.PropertiesToLoad.Add("objectGUID");
                searcher.PropertiesToLoad.Add("whenChanged");

                // FindAll returns every match under the entry at DomainPath that passes the
                // filter. Only the attributes listed above are populated on each row.
                sResults = searcher.FindAll();
                SearchResult sRow;

                if (sResults != null)
                {

                    for (int i = 0; i < sResults.Count; i++)
                    {
                        sRow = sResults[i];
                        // Rows lacking either attribute are skipped and logged. The [0] reads of
                        // samaccountname and displayname below rely on this check.
                        if (sRow.Properties.Contains("samaccountname") && sRow.Properties.Contains("displayname")) //this creates introspection / trace logging of the row whenever a row doe snot pass the is valid user AD row check
                        {
                            DomainUser su = new DomainUser();
                            su.UserName = (string)sRow.Properties["samaccountname"][0];
                            su.DisplayName = (string)sRow.Properties["displayname"][0];
                            // GivenName falls back to the display name, so it is always set for
                            // accepted rows.
                            if (sRow.Properties["givenname"].Count > 0)
                            {
                                su.GivenName = (string)sRow.Properties["givenname"][0];
                            }
                            else
                            {
                                su.GivenName = su.DisplayName;
                            }
                            // MiddleName and SurName stay null when the attribute is absent.
                            if (sRow.Properties["initials"].Count > 0) su.MiddleName = (string)sRow.Properties["initials"][0];
                            if (sRow.Properties["sn"].Count > 0) su.SurName = (string)sRow.Properties["sn"][0];
                            // When mail is empty the user principal name is used as the e-mail
                            // address.
                            if (sRow.Properties["mail"].Count > 0)
                            {
                                su.Email = (string)sRow.Properties["mail"][0];
                            }
                            else if (sRow.Properties["userPrincipalName"].Count > 0)
                            {
                                su.Email = (string)sRow.Properties["userPrincipalName"][0];
                            }
                            // useraccountcontrol is a bit field and only bit value 2 (account
                            // disabled) is tested. For example, 514 = 512 | 2 is disabled and 512
                            // is enabled.
                            int userAccountControl = (int)sRow.Properties["useraccountcontrol"][0];
                            //ADS_UF_ACCOUNTDISABLE = 2
                            if ((userAccountControl & 2) == 2)
                            {
                                su.Disabled = true;
                            }
                            else
                            {
                                su.Disabled = false;
                            }
                            //basically converting GUID to binary and printing as hex. 
                            byte[] guid = (byte[])sRow.Properties["objectguid"][0];
                            // SoapHexBinary writes two hex digits per byte in stored byte order,
                            // so a 16-byte GUID becomes a 32-character string without dashes. This
                            // is not the dashed Guid.ToString form, so compare GUIDs in this same
                            // format.
                            SoapHexBinary sh = new SoapHexBinary(guid);
                            su.GUID = sh.ToString();
                            //Groups
                            su.Groups = new string[sRow.Properties["memberOf"].Count];
                            if (sRow.Properties["memberOf"].Count > 0)
                            {
                                
                                for (int j = 0; j < sRow.Properties["memberOf"].Count; j++)
                                {
                                    su.Groups[j] = (string)sRow.Properties["memberOf"][j];
                                }
                            }
                            // Logged once for each accepted user, as a trace of when the entry
                            // last changed.
                            this.Log(string.Format("whenChanged:{0}", sRow.Properties["whenChanged"][0]));
                            users.Add(su);
                        }
                        else
                        {
                            this.Log("AD Skipping Row:");
                            if (!sRow.Properties.Contains("samaccountname"))
                            {
                                string log = "   AD result item is missing the sAMAccountName property. ";
                                this.Log(log);
                            }
                            if (!sRow.Properties.Contains("displayname"))
                            {
                                string log = "   AD result item is missing the DisplayName property. Skipping row";
                                this.Log(log);
                            }
                        }
                    }
                }              

            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, and the users collected so far are returned. An
                // empty list can therefore mean either no matches or a failure.
                this.Log(ex.Message);
            }
            finally
            {
                if (sResults != null) sResults.Dispose();
                if (searcher != null) searcher.Dispose();
                if (directoryEntry != null) directoryEntry.Dispose();
            }

            return users;
        }
        
        /// <summary>
        /// Same mapping as GetADUsers but with opQuery as the filter. It does not load or log
        /// whenChanged, and skipped rows are dropped without logging.
        /// </summary>
        public List<DomainUser> GetADOps()
        {
            List<DomainUser> users = new List<DomainUser>();
            DirectoryEntry directoryEntry = null;
            DirectorySearcher searcher = null;
            SearchResultCollection sResults = null;
            try
            {
                directoryEntry = new DirectoryEntry(DomainPath);
                directoryEntry.Username = LoginName;
                directoryEntry.Password = DPAPIEncryption.ToInsecureString(LoginPassword);
                searcher = new DirectorySearcher(directoryEntry);
                searcher.Filter = opQuery; //Here you can specify a specific domain name / directory path for specifically targeting users within an OU for example. Or you can keep very generic and just use objectClass = user etc...
                //Learn more here: https://msdn.microsoft.com/en-us/library/aa746475(v=vs.85).aspx
                searcher.PropertiesToLoad.Add("samaccountname");
                searcher.PropertiesToLoad.Add("memberOf");
                searcher.PropertiesToLoad.Add("displayname");
                searcher.PropertiesToLoad.Add("givenname");
                searcher.PropertiesToLoad.Add("sn");
                searcher.PropertiesToLoad.Add("initials");
                searcher.PropertiesToLoad.Add("mail");
                searcher.PropertiesToLoad.Add("userPrincipalName"); //using to populate email if email not set
                searcher.PropertiesToLoad.Add("useraccountcontrol");
                searcher.PropertiesToLoad.Add("objectGUID");

                sResults = searcher.FindAll();
                SearchResult sRow;

                if(sResults != null)
                {
                    for (int i = 0; i < sResults.Count; i++)
                    {
                        sRow = sResults[i];
                        if (sRow.Properties.Contains("samaccountname") && sRow.Properties.Contains("displayname"))
                        {
                            DomainUser su = new DomainUser();
                            su.UserName = (string)sRow.Properties["samaccountname"][0];
                            su.DisplayName = (string)sRow.Properties["displayname"][0];
                            if (sRow.Properties["givenname"].Count > 0)
                            {
                                su.GivenName = (string)sRow.Properties["givenname"][0];
                            }
                            else
                            {
                                su.GivenName = su.DisplayName;
                            }
                            if (sRow.Properties["initials"].Count > 0) su.MiddleName = (string)sRow.Properties["initials"][0];
                            if (sRow.Properties["sn"].Count > 0) su.SurName = (string)sRow.Properties["sn"][0];
                            if (sRow.Properties["mail"].Count > 0)
                            {
                                su.Email = (string)sRow.Properties["mail"][0];
                            }
                            else if (sRow.Properties["userPrincipalName"].Count > 0)
                            {
                                su.Email = (string)sRow.Properties["userPrincipalName"][0];
                            }
                            int userAccountControl = (int)sRow.Properties["useraccountcontrol"][0];
                            //ADS_UF_ACCOUNTDISABLE = 2
                            if ((userAccountControl & 2) == 2)
                            {
                                su.Disabled = true;
                            }
                            else
                            {
                                su.Disabled = false;
                            }
                            //basically converting GUID to binary and printing as hex. 
                            byte[] guid = (byte[])sRow.Properties["objectguid"][0];
                            SoapHexBinary sh = new SoapHexBinary(guid);
                            su.GUID = sh.ToString();
                            //Groups
                            su.Groups = new string[sRow.Properties["memberOf"].Count];
                            if (sRow.Properties["memberOf"].Count > 0)
                            {
                                for (int j = 0; j < sRow.Properties["memberOf"].Count; j++)
                                {
                                    su.Groups[j] = (string)sRow.Properties["memberOf"][j];
                                }
                            }
                            users.Add(su);
                        }
                        
                    }

                }
                
            }
            catch (Exception e)
            {
                // Failures are logged and the partial list is returned, as in GetADUsers.
                this.Log(e.Message);
            }
            finally
            {
                if (sResults != null) sResults.Dispose();
                if (searcher != null) searcher.Dispose();
                if (directoryEntry != null) directoryEntry.Dispose();
            }

            return users;
        }
        /// <summary>
        /// The new filters take effect on the next GetADUsers or GetADOps call. Existing results
        /// are not refreshed.
        /// </summary>
        public void UpdateQueries(string userquery, string opquery)
        {
            userQuery = userquery;
            opQuery = opquery;
        }
        /// <summary>
        /// A group's common name together with its full distinguished name, as used in memberOf
        /// values.
        /// </summary>
        public class DomainGroup
        {
            public string GroupCN { get; set; }
            public string GroupDN { get; set; }

            public override string ToString()
            {
                // For example, "Sales: CN=Sales,OU=Groups,DC=x,DC=net" followed by a newline.
                return GroupCN + ": " + GroupDN + "\n";
            }

        }
        /// <summary>
        /// Uses a fixed group filter that is not affected by UpdateQueries. Rows lacking cn or
        /// distinguishedName are dropped without logging.
        /// </summary>
        public List<DomainGroup> GetADGroups()
        {
            List<DomainGroup> groups = new List<DomainGroup>();
            DirectoryEntry directoryEntry = null;
            DirectorySearcher searcher = null;
            SearchResultCollection sResults = null;
            try
            {
                directoryEntry = new DirectoryEntry(DomainPath);
                directoryEntry.Username = LoginName;
                directoryEntry.Password = DPAPIEncryption.ToInsecureString(LoginPassword);
                searcher = new DirectorySearcher(directoryEntry);
                searcher.Filter = "(objectCategory=group)"; //Here you can specify a specific domain name / directory path for specifically targeting users within an OU for example. Or you can keep very generic and just use objectClass = user etc...
                searcher.PropertiesToLoad.Add("cn");
                
                searcher.PropertiesToLoad.Add("distinguishedName");

                sResults = searcher.FindAll();
                SearchResult sRow;

                if (sResults != null)
                {
                    for (int i = 0; i < sResults.Count; i++)
                    {
                        sRow = sResults[i];
                        if (sRow.Properties.Contains("cn") && sRow.Properties.Contains("distinguishedName"))
                        {
                            DomainGroup dg = new DomainGroup();
                            dg.GroupCN = (string)sRow.Properties["cn"][0];
                            dg.GroupDN = (string)sRow.Properties["distinguishedName"][0];
                            groups.Add(dg);
                        }

                    }

                }

            }
            catch (Exception e)
            {
                // Failures are logged and the groups collected so far are returned.
                this.Log(e.Message);
            }
            finally
            {
                if (sResults != null) sResults.Dispose();
                if (searcher != null) searcher.Dispose();
                if (directoryEntry != null) directoryEntry.Dispose();
            }

            return groups;
        }
        /// <summary>
        /// Validate domain credentials passed to the method. Returns
        /// an integer of 0 for success and an LDAP error code if credentials are invalid.
        /// </summary>
        /// <param name="username">Username to validate</param>
        /// <param name="password">Password to validate</param>
        /// <param name="domain">Domain to validate the credentials on. Must be
        /// fully expanded; e.g., x.domain.net instead of just domain</param>
        /// <returns>0 if successful and an LDAP error code if not.</returns>
        public static int ValidateCredentials(string username, SecureString password, string domain)
        {
            
            NetworkCredential nc = new NetworkCredential(username, password, domain);
            LdapDirectoryIdentifier LDI = new LdapDirectoryIdentifier(domain);
            // The using block disposes the connection on both the error return and the success
            // path.
            using (LdapConnection lc = new LdapConnection(LDI, nc, AuthType.Kerberos))
            {

                // Sealing and signing are requested for the Kerberos session, so the bind traffic
                // is encrypted and integrity-protected. They are set before Bind, since they must
                // be in place when the session is negotiated.
                lc.SessionOptions.Sealing = true;
                lc.SessionOptions.Signing = true;
                try
                {
                    lc.Bind();
                }
                catch (LdapException lde)
                {
                    // Bind failures come back as the LDAP error code instead of an exception, so
                    // callers must check for a nonzero result. Exceptions other than LdapException
                    // still propagate.
                    return lde.ErrorCode;
                }
            }
            // 0 is returned only when Bind completed without an LdapException, so any nonzero
            // value means the bind failed.
            return 0;
        }

    }

    
}
