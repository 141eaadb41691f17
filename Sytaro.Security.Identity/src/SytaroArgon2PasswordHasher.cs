using Konscious.Security.Cryptography;
using Microsoft.AspNet.Identity;
using System;
using System.Security.Cryptography;
using System.Text;
using Sytaro.Communication.Logging;

namespace Sytaro.Security.Identity
{
    /// <summary>
    /// Enhanced password hasher that uses Argon2id algorithm for improved security.
    /// Signals when legacy PBKDF2 hashes should be rehashed.
    /// Implements ILoggable to integrate with Sytaro's logging infrastructure.
    /// </summary>
    public class SytaroArgon2PasswordHasher : PasswordHasher, ILoggable
    {
        // Format marker to distinguish Argon2 hashes from PBKDF2 hashes
        private const byte PBKDF2_FORMAT_MARKER = 0x00;
        /// <summary>
        /// The first byte of the decoded hash selects the verification path. Changing either marker
        /// stops stored hashes of that kind from verifying.
        /// </summary>
        private const byte ARGON2_FORMAT_MARKER = 0xA0;
        
        // Hash parameters
        private const int SALT_SIZE = 16; // 128 bits
        /// <summary>
        /// Stored layout is 1 + 16 + 32 = 49 bytes, which is 68 Base64 characters.
        /// </summary>
        private const int HASH_SIZE = 32; // 256 bits
        /// <summary>
        /// Konscious takes MemorySize in KiB, so 65536 KiB is 64 MiB per hash. These parameters are
        /// not stored with the hash, so changing any of them makes existing Argon2 hashes fail
        /// verification.
        /// </summary>
        private const int ARGON2_MEMORY_COST = 65536; // 64MB
        private const int ARGON2_ITERATIONS = 4;
        private const int ARGON2_PARALLELISM = 2;
        
        /// <summary>
        /// Hashes a password using Argon2id
        /// </summary>
        public override string HashPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                // An empty password throws ArgumentNullException too, not ArgumentException.
                throw new ArgumentNullException(nameof(password));
            }
            
            try
            {
                PasswordPolicySettings settings = PasswordPolicyConfiguration.CurrentSettings;
                // Null settings mean Argon2id. Any other HashAlgorithm value uses the base PBKDF2
                // hasher.
                bool useArgon2 = settings == null || settings.HashAlgorithm == "Argon2id";

                // Check if we should use Argon2
                if (useArgon2)
                {
                    return HashPasswordArgon2(password, settings);
                }
                
                // Fall back to legacy PBKDF2
                return base.HashPassword(password);
            }
            catch (Exception ex)
            {
                // Log and fall back to legacy if Argon2 fails
                this.Log(new LogEntry(LoggingEventType.Critical, "Error creating password hash", ex));
                // Any Argon2 failure produces a PBKDF2 hash instead. Verification accepts both
                // formats.
                return base.HashPassword(password);
            }
        }
        
        /// <summary>
        /// Creates an Argon2id hash of the password
        /// </summary>
        private string HashPasswordArgon2(string password, PasswordPolicySettings settings)
        {
            // Use the default parameters
            int memoryCost = ARGON2_MEMORY_COST;
            int iterations = ARGON2_ITERATIONS;
            int parallelism = ARGON2_PARALLELISM;
            
            // Generate a secure random salt
            byte[] salt = new byte[SALT_SIZE];
            // A fresh random salt per call means the same password hashes differently each time.
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            
            // Create Argon2id hasher
            using (var argon2 = new Argon2id(Encoding.UTF8.GetBytes(password)))
            {
                argon2.Salt = salt;
                argon2.DegreeOfParallelism = parallelism;
                argon2.Iterations = iterations;
                argon2.MemorySize = memoryCost;
                
                // Compute hash
                byte[] hash = argon2.GetBytes(HASH_SIZE);
                
                // Format: [marker byte][salt][hash]
                byte[] result = new byte[1 + SALT_SIZE + HASH_SIZE];
                // The marker goes at index 0, the salt at 1–16 and the hash at 17–48.
                result[0] = ARGON2_FORMAT_MARKER;
                Buffer.BlockCopy(salt, 0, result, 1, SALT_SIZE);
                Buffer.BlockCopy(hash, 0, result, 1 + SALT_SIZE, HASH_SIZE);
                
                // Return as Base64
                return Convert.ToBase64String(result);
            }
        }
        
        /// <summary>
        /// Verifies a hashed password against a provided password
        /// </summary>
        public override PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            // A null or empty value on either side fails without any hashing work.
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return PasswordVerificationResult.Failed;
            }
            
            if (string.IsNullOrEmpty(providedPassword))
            {
                return PasswordVerificationResult.Failed;
            }
            
            // Invalid Base64 throws FormatException, which the catch turns into Failed.
            try
            {
                // Convert from Base64
                byte[] hashBytes = Convert.FromBase64String(hashedPassword);

                // Guards the read of hashBytes[0] below.
                if (hashBytes.Length == 0)
                {
                    return PasswordVerificationResult.Failed;
                }
                
                // Check if this is an Argon2 hash
                if (hashBytes[0] == ARGON2_FORMAT_MARKER)
                {
                    // Argon2 hashes are never flagged with SuccessRehashNeeded.
                    return VerifyArgon2Hash(hashBytes, providedPassword);
                }
                
                // If the format marker indicates PBKDF2, use legacy verification
                if (hashBytes[0] == PBKDF2_FORMAT_MARKER)
                {
                    var result = base.VerifyHashedPassword(hashedPassword, providedPassword);
                    
                    // If verification succeeded with a PBKDF2 hash and auto-migration is enabled,
                    // signal that the password should be rehashed
                    if (result == PasswordVerificationResult.Success)
                    {
                        // A rehash is requested only when both settings agree. Null settings
                        // return plain Success, even though new hashes would use Argon2id.
                        PasswordPolicySettings settings = PasswordPolicyConfiguration.CurrentSettings;
                        if (settings?.AutoRehashLegacyPasswords == true && 
                            settings?.HashAlgorithm == "Argon2id")
                        {
                            return PasswordVerificationResult.SuccessRehashNeeded;
                        }
                    }
                    
                    return result;
                }
                
                // Fallback to legacy method
                return base.VerifyHashedPassword(hashedPassword, providedPassword);
            }
            catch (Exception)
            {
                // If any error occurs, fail verification
                return PasswordVerificationResult.Failed;
            }
        }
        
        /// <summary>
        /// Verifies an Argon2id hash against a provided password
        /// </summary>
        private PasswordVerificationResult VerifyArgon2Hash(byte[] hashBytes, string providedPassword)
        {
            try
            {
                // Extract components from the hash format
                // [marker byte][salt][hash]
                if (hashBytes.Length != 1 + SALT_SIZE + HASH_SIZE)
                {
                    // A length other than 49 bytes fails here instead of throwing in the copies
                    // below.
                    return PasswordVerificationResult.Failed;
                }
                
                byte[] salt = new byte[SALT_SIZE];
                byte[] expectedHash = new byte[HASH_SIZE];
                
                Buffer.BlockCopy(hashBytes, 1, salt, 0, SALT_SIZE);
                Buffer.BlockCopy(hashBytes, 1 + SALT_SIZE, expectedHash, 0, HASH_SIZE);
                
                // These must equal the values used in HashPasswordArgon2, or no password will
                // match.
                int memoryCost = ARGON2_MEMORY_COST;
                int iterations = ARGON2_ITERATIONS;
                int parallelism = ARGON2_PARALLELISM;
                
                // Compute the hash with the provided password and stored salt
                using (var argon2 = new Argon2id(Encoding.UTF8.GetBytes(providedPassword)))
                {
                    argon2.Salt = salt;
                    argon2.DegreeOfParallelism = parallelism;
                    argon2.Iterations = iterations;
                    argon2.MemorySize = memoryCost;
                    
                    byte[] actualHash = argon2.GetBytes(HASH_SIZE);
                    
                    // Constant-time comparison to prevent timing attacks
                    return CryptographicEquals(expectedHash, actualHash) 
                        ? PasswordVerificationResult.Success 
                        : PasswordVerificationResult.Failed;
                }
            }
            catch (Exception)
            {
                return PasswordVerificationResult.Failed;
            }
        }
        
        /// <summary>
        /// Constant-time comparison of two byte arrays to prevent timing attacks
        /// </summary>
        private static bool CryptographicEquals(byte[] a, byte[] b)
        {
            // Only the length can differ early, and that is fixed at 32 bytes here.
            if (a.Length != b.Length)
            {
                return false;
            }
            
            int result = 0;
            for (int i = 0; i < a.Length; i++)
            {
                // OR-ing the differences with no early exit keeps the running time independent of
                // where the first mismatch occurs.
                result |= a[i] ^ b[i];
            }
            
            return result == 0;
        }
    }
} 
