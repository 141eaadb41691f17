/*
 * Extension helpers for credentials and users. One turns a credential's numeric ID into eight
 * little-endian bytes, and two decide whether a credential is usable. The GetRevalidationDate
 * overloads pick a revalidation mode and hand off to RevalidationDateCache, whose locked static
 * state gives every caller in the same period the same date.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Managers.Util
{
    public static class CredentialExtensions
    {
        /// <summary>
        /// Returns the credential ID as a little-endian byte array.
        /// </summary>
        public static byte[] GetEncodedId(this Credential credential)
        {
            // The ID is widened to long, so the result is always eight bytes; ID 1 yields 01 00 00
            // 00 00 00 00 00 once the endian check has run.
            byte[] encodedId = BitConverter.GetBytes((long)credential.CredentialId);
            if (!BitConverter.IsLittleEndian)
            {
                encodedId = encodedId.Reverse().ToArray();
            }
            return encodedId;
        }

        public static DateTime GetRevalidationDate(this User user)
        {
            // A mode is switched on when either the app setting or the environment variable equals
            // "true", ignoring case. Accelerated mode takes precedence over hourly, and daily
            // applies when neither is set.
            var useAcceleratedRevalidation = ConfigurationManager.AppSettings["UseAcceleratedRevalidation"]?.ToLower() == "true" ||
                                             Environment.GetEnvironmentVariable("USE_ACCELERATED_REVALIDATION")?.ToLower() == "true";

            var useHourlyRevalidation = ConfigurationManager.AppSettings["UseHourlyRevalidation"]?.ToLower() == "true" ||
                                        Environment.GetEnvironmentVariable("USE_HOURLY_REVALIDATION")?.ToLower() == "true";


            if (useAcceleratedRevalidation)
            {
                // Use cache to prevent race conditions
                return RevalidationDateCache.GetCachedRevalidationDate(user, RevalidationMode.AcceleratedTesting);
            }
            else
            {
                return RevalidationDateCache.GetCachedRevalidationDate(user, useHourlyRevalidation ? RevalidationMode.Hourly : RevalidationMode.Daily);
            }
        }

        [Obsolete("Use RevalidationDateCache.GetCachedRevalidationDate() to prevent race conditions")]
        public static DateTime GetRevalidationDate(this User user, RevalidationMode mode)
        {
            return RevalidationDateCache.GetCachedRevalidationDate(user, mode);
        }

        public static DateTime GetRevalidationDate(this User user, bool useHourlyRevalidation)
        {
            return RevalidationDateCache.GetCachedRevalidationDate(user, useHourlyRevalidation ? RevalidationMode.Hourly : RevalidationMode.Daily);
        }

        /// <summary>
        /// Determines if the credential should be available.
        /// </summary>

        public static bool IsValid(this Credential cred)
        {
            // All four conditions must hold. Adding one day keeps a credential usable for a full
            // day past its expiration: an ExpirationDate at midnight of day D still passes until
            // midnight of D+1.
            return !cred.Blacklist && cred.ExpirationDate.AddDays(1) >= DateTime.Now && cred.CredentialStatus == CredentialStatus.Active && !cred.DeleteFlag;
        }

        public static bool IsValidMobileCredential(this Credential cred)
        {
            return cred.EnableMobileCredential && IsValid(cred);
        }


    }
}
