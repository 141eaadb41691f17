/*
 * Holds an operator password policy together with password-hashing and session-timeout settings,
 * serialized by data contract. The constructor gives every setting a default. Validate checks the
 * combination and collects every problem as a message instead of stopping at the first. Clone
 * returns a copy with its own banned-word list. The defaults pass every check, so a freshly
 * constructed instance validates to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class PasswordPolicySettings
    {
        [DataMember]
        public int MinimumUniqueCharacters { get; set; }
        [DataMember]
        public int MinimumLength { get; set; }
        [DataMember]
        public int MaximumLength { get; set; }
        [DataMember]
        public bool RequireLowercase { get; set; }
        [DataMember]
        public bool RequireUppercase { get; set; }
        [DataMember]
        public bool RequireDigit { get; set; }
        [DataMember]
        public bool RequireNonLetterOrDigit { get; set; }
        [DataMember]
        public string BannedCharacters { get; set; }
        [DataMember]
        public bool PreventOperatorNameInPassword { get; set; }
        [DataMember]
        public bool PreventOperatorUsernameInPassword { get; set; }
        [DataMember]
        public List<string> PasswordBannedWordsList { get; set; }
        
        // New properties for password hashing configuration
        [DataMember]
        public string HashAlgorithm { get; set; } // "Argon2id" or "PBKDF2"
        [DataMember]
        public int Argon2MemoryCost { get; set; } // Memory cost in KB
        [DataMember]
        public int Argon2Iterations { get; set; } // Number of iterations
        [DataMember]
        public int Argon2Parallelism { get; set; } // Degree of parallelism
        [DataMember]
        public bool AutoRehashLegacyPasswords { get; set; } // Whether to rehash legacy passwords on next login
        
        // Session timeout configuration properties
        [DataMember]
        public bool EnableSessionExpiration { get; set; } // Whether to enable session expiration
        [DataMember]
        public int SessionExpirationMinutes { get; set; } // Session timeout in minutes (default: 1440)

        /// <summary>
        /// DataContractSerializer does not run constructors, so a deserialized instance skips these
        /// defaults and members missing from the data stay null or zero; that is why Clone guards
        /// the list against null. Object initializers, as used in Clone, run after this body and
        /// overwrite these values.
        /// </summary>
        public PasswordPolicySettings()
        {
            MinimumUniqueCharacters = 3;
            MinimumLength = 8;
            MaximumLength = 128;
            RequireLowercase = true;
            RequireUppercase = true;
            RequireDigit = true;
            RequireNonLetterOrDigit = true;
            BannedCharacters = "";
            PreventOperatorNameInPassword = true;
            PreventOperatorUsernameInPassword = true;
            // Starts empty rather than null so callers can add words without a null check.
            PasswordBannedWordsList = new List<string>();
            
            // Initialize hashing defaults
            HashAlgorithm = "Argon2id";
            Argon2MemoryCost = 65536; // 64 MB
            Argon2Iterations = 4;
            Argon2Parallelism = 2;
            AutoRehashLegacyPasswords = true;
            
            // Initialize session timeout defaults
            EnableSessionExpiration = false; // Default to false as per requirements
            SessionExpirationMinutes = 1440; // Default to 1440 minutes (1 day) as per requirements
        }

        /// <summary>
        /// Every check runs on its own and adds one message when it fails, so several messages can
        /// come back together. Example: MinimumLength 0 with all other defaults fails the
        /// at-least-1 rule, the unique-characters rule (3 &gt; 0) and the character-type rule (4
        /// &gt; 0), giving three messages.
        /// </summary>
        public List<string> Validate()
        {
            var errors = new List<string>();

            if (MinimumLength < 1)
            {
                errors.Add("Minimum length must be at least 1");
            }

            // Compares against MinimumLength even when that value has already failed its own
            // check.
            if (MaximumLength < MinimumLength)
            {
                errors.Add("Maximum length cannot be less than minimum length");
            }

            if (MinimumUniqueCharacters > MinimumLength)
            {
                errors.Add("Minimum unique characters cannot exceed minimum length");
            }
            
            // Counts the enabled character classes; each one needs at least one character, so the
            // minimum length must cover them. With only lowercase and digit required the count is
            // 2, and a MinimumLength of 1 fails.
            var characterTypesRequired = 0;
            if (RequireLowercase) characterTypesRequired++;
            if (RequireUppercase) characterTypesRequired++;
            if (RequireDigit) characterTypesRequired++;
            if (RequireNonLetterOrDigit) characterTypesRequired++;
            
            if (characterTypesRequired > 0 && MinimumLength < characterTypesRequired)
            {
                errors.Add($"Minimum length must be at least {characterTypesRequired} when all character type requirements are enabled");
            }

            if (MaximumLength > 256)
            {
                errors.Add("Maximum length cannot exceed 256");
            }

            // A null or empty string is skipped; only the length is checked, not which characters
            // it holds.
            if (!string.IsNullOrEmpty(BannedCharacters) && BannedCharacters.Length > 256)
            {
                errors.Add("Banned characters string cannot exceed 256 characters");
            }
            
            // Validate hashing configuration
            if (HashAlgorithm != "Argon2id" && HashAlgorithm != "PBKDF2")
            {
                // The comparison is ordinal and case-sensitive, so "argon2id" or a null value is
                // rejected.
                errors.Add("Hash algorithm must be either 'Argon2id' or 'PBKDF2'");
            }

            // These Argon2 limits are enforced even when HashAlgorithm is PBKDF2, so the Argon2
            // fields must stay valid either way.
            if (Argon2MemoryCost < 1024)
            {
                errors.Add("Argon2 memory cost must be at least 1024 KB");
            }

            if (Argon2Iterations < 1)
            {
                errors.Add("Argon2 iterations must be at least 1");
            }

            if (Argon2Parallelism < 1)
            {
                errors.Add("Argon2 parallelism must be at least 1");
            }
            
            // Validate session timeout configuration
            if (SessionExpirationMinutes < 1)
            {
                // The 1 to 1440 range applies whether or not EnableSessionExpiration is set; the
                // default 1440 sits exactly on the upper bound.
                errors.Add("Session expiration minutes must be at least 1");
            }

            if (SessionExpirationMinutes > 1440)
            {
                errors.Add("Session expiration minutes cannot exceed 1440 (24 hours)");
            }

            // A new list is returned on each call; an empty list means the settings passed.
            return errors;
        }

        public PasswordPolicySettings Clone()
        {
            // Copies every property. The banned-word list goes into a new list, so editing the
            // copy's list leaves the original untouched, and a null list becomes an empty one.
            // Strings are immutable, so sharing them is harmless.
            return new PasswordPolicySettings
            {
                MinimumUniqueCharacters = this.MinimumUniqueCharacters,
                MinimumLength = this.MinimumLength,
                MaximumLength = this.MaximumLength,
                RequireLowercase = this.RequireLowercase,
                RequireUppercase = this.RequireUppercase,
                RequireDigit = this.RequireDigit,
                RequireNonLetterOrDigit = this.RequireNonLetterOrDigit,
                BannedCharacters = this.BannedCharacters,
                PreventOperatorNameInPassword = this.PreventOperatorNameInPassword,
                PreventOperatorUsernameInPassword = this.PreventOperatorUsernameInPassword,
                PasswordBannedWordsList = new List<string>(this.PasswordBannedWordsList ?? new List<string>()),
                
                // Clone session timeout configuration
                EnableSessionExpiration = this.EnableSessionExpiration,
                SessionExpirationMinutes = this.SessionExpirationMinutes,
                
                // Clone hashing configuration
                HashAlgorithm = this.HashAlgorithm,
                Argon2MemoryCost = this.Argon2MemoryCost,
                Argon2Iterations = this.Argon2Iterations,
                Argon2Parallelism = this.Argon2Parallelism,
                AutoRehashLegacyPasswords = this.AutoRehashLegacyPasswords
            };
        }
    }
}
