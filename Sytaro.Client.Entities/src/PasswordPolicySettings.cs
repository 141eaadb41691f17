/*
 * Holds an editable password and session policy, and checks both the policy itself and candidate
 * passwords against it. Each property stores into a private field through ReactiveUI's
 * RaiseAndSetIfChanged, so bound views are notified when a value actually differs. Validate
 * reports settings that contradict each other. ValidatePassword applies the settings to one
 * password plus an optional operator name and username. Both return a new list of messages that is
 * empty on success. Clone produces an independent copy, with its own banned-word list, so an
 * edited copy can be discarded without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;

namespace Sytaro.Client.Entities;

public class PasswordPolicySettings : ReactiveObject
{
    /// <summary>
    /// The constructor reassigns every field through its property, so the constructor's values are
    /// the ones a new instance actually starts with.
    /// </summary>
    private int _minimumUniqueCharacters = 3;
    private int _minimumLength = 8;
    private int _maximumLength = 128;
    private bool _requireLowercase = true;
    private bool _requireUppercase = true;
    private bool _requireDigit = true;
    private bool _requireNonLetterOrDigit = true;
    private string _bannedCharacters = "";
    private bool _preventOperatorNameInPassword = true;
    private bool _preventOperatorUsernameInPassword = true;
    /// <summary>
    /// The setter stores the list reference as given, so a caller that passes in a list and later
    /// modifies it also changes this policy; Clone is the path that copies it.
    /// </summary>
    private List<string> _passwordBannedWordsList = new List<string>();
    /// <summary>
    /// Validate accepts only the exact, case-sensitive strings Argon2id and PBKDF2.
    /// </summary>
    private string _hashAlgorithm = "Argon2id";
    /// <summary>
    /// Validate rejects values below 1024 and words that limit in KB.
    /// </summary>
    private int _argon2MemoryCost = 65536;
    private int _argon2Iterations = 4;
    private int _argon2Parallelism = 2;
    private bool _autoRehashLegacyPasswords = true;
    private bool _enableSessionExpiration = false;
    /// <summary>
    /// The constructor replaces this initializer with 1440, so new instances start at 1440 minutes.
    /// </summary>
    private int _sessionExpirationMinutes = 180;

    public int MinimumUniqueCharacters
    {
        get => _minimumUniqueCharacters;
        // RaiseAndSetIfChanged writes the field and raises a change notification only when the new
        // value differs from the stored one; every property below follows this pattern.
        set => this.RaiseAndSetIfChanged(ref _minimumUniqueCharacters, value);
    }

    public int MinimumLength
    {
        get => _minimumLength;
        set => this.RaiseAndSetIfChanged(ref _minimumLength, value);
    }

    public int MaximumLength
    {
        get => _maximumLength;
        set => this.RaiseAndSetIfChanged(ref _maximumLength, value);
    }

    public bool RequireLowercase
    {
        get => _requireLowercase;
        set => this.RaiseAndSetIfChanged(ref _requireLowercase, value);
    }

    public bool RequireUppercase
    {
        get => _requireUppercase;
        set => this.RaiseAndSetIfChanged(ref _requireUppercase, value);
    }

    public bool RequireDigit
    {
        get => _requireDigit;
        set => this.RaiseAndSetIfChanged(ref _requireDigit, value);
    }

    public bool RequireNonLetterOrDigit
    {
        get => _requireNonLetterOrDigit;
        set => this.RaiseAndSetIfChanged(ref _requireNonLetterOrDigit, value);
    }

    public string BannedCharacters
    {
        get => _bannedCharacters;
        set => this.RaiseAndSetIfChanged(ref _bannedCharacters, value);
    }

    public bool PreventOperatorNameInPassword
    {
        get => _preventOperatorNameInPassword;
        set => this.RaiseAndSetIfChanged(ref _preventOperatorNameInPassword, value);
    }

    public bool PreventOperatorUsernameInPassword
    {
        get => _preventOperatorUsernameInPassword;
        set => this.RaiseAndSetIfChanged(ref _preventOperatorUsernameInPassword, value);
    }

    public List<string> PasswordBannedWordsList
    {
        get => _passwordBannedWordsList;
        set => this.RaiseAndSetIfChanged(ref _passwordBannedWordsList, value);
    }

    public string HashAlgorithm
    {
        get => _hashAlgorithm;
        set => this.RaiseAndSetIfChanged(ref _hashAlgorithm, value);
    }

    public int Argon2MemoryCost
    {
        get => _argon2MemoryCost;
        set => this.RaiseAndSetIfChanged(ref _argon2MemoryCost, value);
    }

    public int Argon2Iterations
    {
        get => _argon2Iterations;
        set => this.RaiseAndSetIfChanged(ref _argon2Iterations, value);
    }

    public int Argon2Parallelism
    {
        get => _argon2Parallelism;
        set => this.RaiseAndSetIfChanged(ref _argon2Parallelism, value);
    }

    public bool AutoRehashLegacyPasswords
    {
        get => _autoRehashLegacyPasswords;
        set => this.RaiseAndSetIfChanged(ref _autoRehashLegacyPasswords, value);
    }

    public bool EnableSessionExpiration
    {
        get => _enableSessionExpiration;
        set => this.RaiseAndSetIfChanged(ref _enableSessionExpiration, value);
    }

    public int SessionExpirationMinutes
    {
        get => _sessionExpirationMinutes;
        set => this.RaiseAndSetIfChanged(ref _sessionExpirationMinutes, value);
    }

    /// <summary>
    /// Assigning through the setters raises no notification where a value equals its field
    /// initializer, because RaiseAndSetIfChanged skips equal values.
    /// </summary>
    public PasswordPolicySettings()
    {
        // Set defaults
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
        PasswordBannedWordsList = new List<string>();
        
        // Hashing defaults
        HashAlgorithm = "Argon2id";
        Argon2MemoryCost = 65536;
        Argon2Iterations = 4;
        Argon2Parallelism = 2;
        AutoRehashLegacyPasswords = true;
        
        // Session security defaults
        EnableSessionExpiration = false;
        SessionExpirationMinutes = 1440; // 24 hours
    }

    /// <summary>
    /// Checks the settings against each other and against fixed bounds, adding one message per
    /// failed rule rather than stopping at the first.
    /// </summary>
    public List<string> Validate()
    {
        var errors = new List<string>();

        if (MinimumLength < 1)
        {
            errors.Add("Minimum length must be at least 1");
        }

        if (MaximumLength < MinimumLength)
        {
            errors.Add("Maximum length cannot be less than minimum length");
        }

        // A value of 0 or less passes here and also turns off the unique-character check in
        // ValidatePassword.
        if (MinimumUniqueCharacters > MinimumLength)
        {
            errors.Add("Minimum unique characters cannot exceed minimum length");
        }

        // Validate length requirements can accommodate character type requirements
        int requiredLengthForCharacterTypes = 0;
        // Each required class needs at least one character, so the number of enabled classes is a
        // floor for MinimumLength; with all four enabled and MinimumLength 3, the count is 4 and
        // the check below fails.
        if (RequireLowercase) requiredLengthForCharacterTypes++;
        if (RequireUppercase) requiredLengthForCharacterTypes++;
        if (RequireDigit) requiredLengthForCharacterTypes++;
        if (RequireNonLetterOrDigit) requiredLengthForCharacterTypes++;

        // The count > 0 guard skips this rule when no class is required; a MinimumLength below 1
        // is already reported above.
        if (requiredLengthForCharacterTypes > 0 && MinimumLength < requiredLengthForCharacterTypes)
        {
            errors.Add($"Minimum length must be at least {requiredLengthForCharacterTypes} when all character type requirements are enabled");
        }

        if (MaximumLength > 256)
        {
            errors.Add("Maximum length cannot exceed 256");
        }

        // A null BannedCharacters passes here, and ValidatePassword also treats null as no banned
        // characters.
        if (!string.IsNullOrEmpty(BannedCharacters) && BannedCharacters.Length > 256)
        {
            errors.Add("Banned characters string cannot exceed 256 characters");
        }

        // Validate hash algorithm
        if (HashAlgorithm != "Argon2id" && HashAlgorithm != "PBKDF2")
        {
            errors.Add("Hash algorithm must be either 'Argon2id' or 'PBKDF2'");
        }

        // Validate Argon2 parameters
        if (Argon2MemoryCost < 1024)
        {
            // These Argon2 checks run even when HashAlgorithm is PBKDF2, so out-of-range Argon2
            // values fail validation either way.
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

        // One bad value can yield several messages: MinimumLength 0 with the other defaults gives
        // the length, unique-characters and character-type errors.
        return errors;
    }

    public PasswordPolicySettings Clone()
    {
        // Strings are immutable, so copying the reference is enough; the banned-word list gets a
        // new List so edits to the copy's list don't reach this instance, and a null list becomes
        // empty.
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
            HashAlgorithm = this.HashAlgorithm,
            Argon2MemoryCost = this.Argon2MemoryCost,
            Argon2Iterations = this.Argon2Iterations,
            Argon2Parallelism = this.Argon2Parallelism,
            AutoRehashLegacyPasswords = this.AutoRehashLegacyPasswords,
            EnableSessionExpiration = this.EnableSessionExpiration,
            SessionExpirationMinutes = this.SessionExpirationMinutes
        };
    }

    /// <summary>
    /// Runs every rule against the password and collects a message for each one broken;
    /// operatorName and operatorUsername may be null, which skips their checks.
    /// </summary>
    public List<string> ValidatePassword(string password, string operatorName = null, string operatorUsername = null)
    {
        var errors = new List<string>();

        if (string.IsNullOrEmpty(password))
        {
            errors.Add("Password cannot be empty");
            // Null or empty returns this single message at once, skipping every other check.
            return errors;
        }

        // Length checks
        if (password.Length < MinimumLength)
        {
            errors.Add($"Password must be at least {MinimumLength} characters long");
        }

        if (password.Length > MaximumLength)
        {
            errors.Add($"Password must be no more than {MaximumLength} characters long");
        }

        // Character requirements
        if (RequireLowercase && !password.Any(char.IsLower))
        {
            // char.IsLower, IsUpper and IsDigit follow Unicode categories, so letters and digits
            // outside ASCII also satisfy these rules.
            errors.Add("Password must contain at least one lowercase letter");
        }

        if (RequireUppercase && !password.Any(char.IsUpper))
        {
            errors.Add("Password must contain at least one uppercase letter");
        }

        if (RequireDigit && !password.Any(char.IsDigit))
        {
            errors.Add("Password must contain at least one digit");
        }

        // Any character that is neither a letter nor a digit counts, including a space.
        if (RequireNonLetterOrDigit && !password.Any(c => !char.IsLetterOrDigit(c)))
        {
            errors.Add("Password must contain at least one special character");
        }

        // Unique characters check
        if (MinimumUniqueCharacters > 0)
        {
            // Distinct compares chars exactly, so case matters: aaAA has 2 unique characters.
            int uniqueCount = password.Distinct().Count();
            if (uniqueCount < MinimumUniqueCharacters)
            {
                errors.Add($"Password must contain at least {MinimumUniqueCharacters} unique characters");
            }
        }

        // Banned characters check
        if (!string.IsNullOrEmpty(BannedCharacters))
        {
            char[] bannedChars = BannedCharacters.ToCharArray();
            // Keeps every occurrence; Distinct below names each banned char once, so banned $#
            // against a$b$c# reports "$, #".
            var foundBannedChars = password.Where(c => bannedChars.Contains(c)).ToList();
            if (foundBannedChars.Any())
            {
                errors.Add($"Password contains banned characters: {string.Join(", ", foundBannedChars.Distinct())}");
            }
        }

        // Operator name check
        if (PreventOperatorNameInPassword && !string.IsNullOrEmpty(operatorName))
        {
            // Splits only on spaces and drops empty parts; parts shorter than 3 characters are
            // ignored, so for the name ab cdef only cdef is searched, case-insensitively.
            var nameParts = operatorName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var namePart in nameParts)
            {
                if (namePart.Length >= 3 && password.IndexOf(namePart, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    errors.Add("Password cannot contain operator's name");
                    // break keeps this to one message even when several name parts match.
                    break;
                }
            }
        }

        // Operator username check
        if (PreventOperatorUsernameInPassword && !string.IsNullOrEmpty(operatorUsername))
        {
            // The whole username is matched as one substring, not split into parts, and one under
            // 3 characters is never checked.
            if (operatorUsername.Length >= 3 && password.IndexOf(operatorUsername, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                errors.Add("Password cannot contain operator's username");
            }
        }

        // Banned words check
        if (PasswordBannedWordsList != null && PasswordBannedWordsList.Any())
        {
            // Entries are matched as case-insensitive substrings and empty entries are skipped;
            // the loop stops at the first hit, so only that word is named even if others also
            // appear.
            foreach (var bannedWord in PasswordBannedWordsList)
            {
                if (!string.IsNullOrEmpty(bannedWord) && 
                    password.IndexOf(bannedWord, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    errors.Add($"Password cannot contain the word '{bannedWord}'");
                    break;
                }
            }
        }

        // Messages appear in the order the checks run, and an empty list means the password meets
        // the policy.
        return errors;
    }
}
