/*
 * Backs a set-password screen for an operator. As NewPassword and VerifyPassword change, it checks
 * the new password against a password policy fetched once in the constructor. It exposes one
 * boolean per rule, a strength label, a validation message and a fixed requirements text. Each
 * derived value is a ReactiveUI output property fed from WhenAnyValue: the per-rule flags update
 * first, and the strength, validity and message pipelines recompute from those flags. Rules the
 * policy leaves off report true, so they never block the ChangePassword command, which runs only
 * when the passwords match and every rule passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Sytaro.Core;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View model whose state is built entirely in the constructor; the public read-only properties
    /// are output properties, so their values change only through the pipelines wired there.
    /// </summary>
    public class SetOperatorPasswordViewModel : ReactiveObject, ISetOperatorPasswordViewModel
    {
        IOperatorProvider _operatorProvider;
        IPasswordPolicyProvider _passwordPolicyProvider;
        Operator _operator;
        /// <summary>
        /// Fetched once in the constructor and captured by every rule lambda, the requirements text
        /// and the Show* properties; nothing in this class fetches it again.
        /// </summary>
        PasswordPolicySettings _policySettings;

        bool _isNew;
        bool _requiresCurrentPassword;
        string _currentPassword;
        string _newPassword;
        string _verifyPassword;

        /// <summary>
        /// Backs HasValidPassword, which combines the ten rule flags.
        /// </summary>
        ObservableAsPropertyHelper<bool> _validPassword;
        readonly ObservableAsPropertyHelper<bool> _passwordsMatch;
        string _errorMessage;
        /// <summary>
        /// Lets the view show a message string and await its bool answer; the command and its error
        /// handler both raise it, and the answer is ignored.
        /// </summary>
        readonly Interaction<string, bool> _passwordChangeInteraction;

        /// <summary>
        /// Each of these rule helpers holds true when its rule is met or switched off in the
        /// policy, and false otherwise.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _meetsLengthRequirement;
        readonly ObservableAsPropertyHelper<bool> _containsLowercase;
        readonly ObservableAsPropertyHelper<bool> _containsUppercase;
        readonly ObservableAsPropertyHelper<bool> _containsDigit;
        readonly ObservableAsPropertyHelper<bool> _containsSpecialChar;
        readonly ObservableAsPropertyHelper<bool> _meetsUniqueCharRequirement;
        readonly ObservableAsPropertyHelper<bool> _noOperatorNameInPassword;
        readonly ObservableAsPropertyHelper<bool> _noOperatorUsernameInPassword;
        readonly ObservableAsPropertyHelper<bool> _noBannedWords;
        readonly ObservableAsPropertyHelper<bool> _noBannedCharacters;
        readonly ObservableAsPropertyHelper<string> _passwordStrength;
        readonly ObservableAsPropertyHelper<int> _characterCount;
        readonly ObservableAsPropertyHelper<string> _validationMessage;
        readonly ObservableAsPropertyHelper<string> _requirementsDescription;

        public bool IsNew
        {
            get { return _isNew; }
            set { this.RaiseAndSetIfChanged(ref _isNew, value); }
        }

        public bool RequiresCurrentPassword
        {
            get { return _requiresCurrentPassword; }
            set { this.RaiseAndSetIfChanged(ref _requiresCurrentPassword, value); }
        }
        /// <summary>
        /// Backs _currentPassword; the command reads it only when RequiresCurrentPassword is true.
        /// </summary>
        public string VerifyCurrentPassword
        {
            get { return _currentPassword; }
            set { this.RaiseAndSetIfChanged(ref _currentPassword, value); }
        }
        public string NewPassword
        {
            get { return _newPassword; }
            set { this.RaiseAndSetIfChanged(ref _newPassword, value); }
        }
        public string VerifyPassword
        {
            get { return _verifyPassword; }
            set { this.RaiseAndSetIfChanged(ref _verifyPassword, value); }
        }

        /// <summary>
        /// True only when all ten rule flags are true; disabled rules count as passed.
        /// </summary>
        public bool HasValidPassword
        {
            get => _validPassword.Value;
        }

        /// <summary>
        /// Feeds the command's can-execute condition together with HasValidPassword.
        /// </summary>
        public bool PasswordsMatch
        {
            get { return _passwordsMatch.Value; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { this.RaiseAndSetIfChanged(ref _errorMessage, value); }
        }

        /// <summary>
        /// The view must register a handler before the command runs on the admin path, since the
        /// command awaits Handle on this interaction.
        /// </summary>
        public Interaction<string, bool> PasswordChangeInteraction
        {
            get => _passwordChangeInteraction;
        }

        public bool MeetsLengthRequirement => _meetsLengthRequirement.Value;
        public bool ContainsLowercase => _containsLowercase.Value;
        public bool ContainsUppercase => _containsUppercase.Value;
        public bool ContainsDigit => _containsDigit.Value;
        public bool ContainsSpecialChar => _containsSpecialChar.Value;
        public bool MeetsUniqueCharRequirement => _meetsUniqueCharRequirement.Value;
        public bool NoOperatorNameInPassword => _noOperatorNameInPassword.Value;
        public bool NoOperatorUsernameInPassword => _noOperatorUsernameInPassword.Value;
        public bool NoBannedWords => _noBannedWords.Value;
        public bool NoBannedCharacters => _noBannedCharacters.Value;
        public string PasswordStrength => _passwordStrength.Value;
        public int CharacterCount => _characterCount.Value;
        public string ValidationMessage => _validationMessage.Value;
        public string RequirementsDescription => _requirementsDescription.Value;

        // XAML visibility properties
        public bool ShowLowercaseRequirement => _policySettings.RequireLowercase;
        /// <summary>
        /// Each Show* flag mirrors the condition the strength count and the requirements text use
        /// to decide whether a rule is enabled, so the view hides the rows that always read true.
        /// </summary>
        public bool ShowUppercaseRequirement => _policySettings.RequireUppercase;
        public bool ShowDigitRequirement => _policySettings.RequireDigit;
        public bool ShowSpecialCharRequirement => _policySettings.RequireNonLetterOrDigit;
        public bool ShowUniqueCharRequirement => _policySettings.MinimumUniqueCharacters > 0;
        public bool ShowOperatorNameRequirement => _policySettings.PreventOperatorNameInPassword;
        public bool ShowOperatorUsernameRequirement => _policySettings.PreventOperatorUsernameInPassword;
        /// <summary>
        /// A null list makes the lifted comparison null &gt; 0, which is false, so the row is
        /// hidden.
        /// </summary>
        public bool ShowBannedWordsRequirement => _policySettings.PasswordBannedWordsList?.Count > 0;
        public bool ShowBannedCharactersRequirement => !string.IsNullOrEmpty(_policySettings.BannedCharacters);

        /// <summary>
        /// Built in the constructor; returns the provider's GenericResult from whichever
        /// change-password call was made.
        /// </summary>
        public ReactiveCommand<Unit, GenericResult> ChangePassword { get; protected set; }

        /// <summary>
        /// The constructor reads o.IsNew, so o must not be null; omitted providers are resolved
        /// from the Splat locator.
        /// </summary>
        public SetOperatorPasswordViewModel(Operator o, IOperatorProvider operatorProvider = null, IPasswordPolicyProvider passwordPolicyProvider = null)
        {
            _operator = o;
            // Copied once; later changes to the operator's IsNew are not reflected.
            IsNew = o.IsNew;
            _errorMessage = "";
            // Defaults to the admin path in the command unless a caller sets this to true.
            RequiresCurrentPassword = false;

            _operatorProvider = operatorProvider ?? Locator.Current.GetService<IOperatorProvider>();
            _passwordPolicyProvider = passwordPolicyProvider ?? Locator.Current.GetService<IPasswordPolicyProvider>();

            // Get password policy settings
            _policySettings = _passwordPolicyProvider?.GetPasswordPolicy() ?? new PasswordPolicySettings();

            // Initialize character count
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => string.IsNullOrEmpty(n) ? 0 : n.Length)
                .ToProperty(this, x => x.CharacterCount, out _characterCount, false);

            // Configure validation for each requirement - with null checks
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !string.IsNullOrEmpty(n) && n.Length >= _policySettings.MinimumLength && n.Length <= _policySettings.MaximumLength)
                .ToProperty(this, x => x.MeetsLengthRequirement, out _meetsLengthRequirement);

            // [a-z] matches only ASCII lowercase letters, so a password whose only lowercase
            // letter is accented fails this rule.
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !_policySettings.RequireLowercase || (!string.IsNullOrEmpty(n) && Regex.IsMatch(n, @"[a-z]")))
                .ToProperty(this, x => x.ContainsLowercase, out _containsLowercase);

            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !_policySettings.RequireUppercase || (!string.IsNullOrEmpty(n) && Regex.IsMatch(n, @"[A-Z]")))
                .ToProperty(this, x => x.ContainsUppercase, out _containsUppercase);

            // In .NET, \d matches any Unicode decimal digit, not only 0-9.
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !_policySettings.RequireDigit || (!string.IsNullOrEmpty(n) && Regex.IsMatch(n, @"\d")))
                .ToProperty(this, x => x.ContainsDigit, out _containsDigit);

            // Any character other than an ASCII letter or digit counts here, including a space or
            // an accented letter.
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !_policySettings.RequireNonLetterOrDigit || (!string.IsNullOrEmpty(n) && Regex.IsMatch(n, @"[^a-zA-Z0-9]")))
                .ToProperty(this, x => x.ContainsSpecialChar, out _containsSpecialChar);

            // Distinct compares characters case-sensitively: "aAbb" has three unique characters
            // (a, A, b), so it passes a minimum of 3 and fails a minimum of 4.
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => _policySettings.MinimumUniqueCharacters <= 0 ||
                            (!string.IsNullOrEmpty(n) && n.Distinct().Count() >= _policySettings.MinimumUniqueCharacters))
                .ToProperty(this, x => x.MeetsUniqueCharRequirement, out _meetsUniqueCharRequirement);

            // Case-insensitive substring test against each non-empty name part. With FirstName
            // "Ann", "xANNx1" fails. If both parts are empty the rule passes, but an empty
            // password always fails while the rule is on.
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !_policySettings.PreventOperatorNameInPassword ||
                            (!string.IsNullOrEmpty(n) && ((string.IsNullOrEmpty(_operator?.FirstName)
                            && string.IsNullOrEmpty(_operator?.LastName)) ||
                            ((string.IsNullOrEmpty(_operator.FirstName) || !n.ToLower().Contains(_operator.FirstName.ToLower())) &&
                            (string.IsNullOrEmpty(_operator.LastName) || !n.ToLower().Contains(_operator.LastName.ToLower()))))))
                .ToProperty(this, x => x.NoOperatorNameInPassword, out _noOperatorNameInPassword);

            // Same case-insensitive substring test as the name rule; an operator with no user name
            // passes for any non-empty password.
            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => !_policySettings.PreventOperatorUsernameInPassword ||
                            (!string.IsNullOrEmpty(n) && (string.IsNullOrEmpty(_operator?.UserName) ||
                            !n.ToLower().Contains(_operator.UserName.ToLower()))))
                .ToProperty(this, x => x.NoOperatorUsernameInPassword, out _noOperatorUsernameInPassword);

            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => {
                    // No banned words configured means the rule passes, even for an empty
                    // password.
                    if (_policySettings.PasswordBannedWordsList == null || _policySettings.PasswordBannedWordsList.Count == 0)
                        return true;

                    // With words configured, an empty password fails this rule.
                    if (string.IsNullOrEmpty(n))
                        return false;

                    // Matching is a case-insensitive substring test that skips empty list entries:
                    // with "pass" banned, "MyPassword1" fails.
                    var lowerPassword = n.ToLower();
                    return !_policySettings.PasswordBannedWordsList.Any(word =>
                        !string.IsNullOrEmpty(word) && lowerPassword.Contains(word.ToLower()));
                })
                .ToProperty(this, x => x.NoBannedWords, out _noBannedWords);

            this.WhenAnyValue(x => x.NewPassword)
                .Select(n => {
                    // No banned characters configured means the rule passes.
                    if (string.IsNullOrEmpty(_policySettings.BannedCharacters))
                        return true;

                    if (string.IsNullOrEmpty(n))
                        return false;

                    // Character membership is exact and case-sensitive, so banning "a" does not
                    // ban "A".
                    return !n.Any(c => _policySettings.BannedCharacters.Contains(c));
                })
                .ToProperty(this, x => x.NoBannedCharacters, out _noBannedCharacters);

            // Calculate password strength
            this.WhenAnyValue(
                    x => x.MeetsLengthRequirement,
                    x => x.ContainsLowercase,
                    x => x.ContainsUppercase,
                    x => x.ContainsDigit,
                    x => x.ContainsSpecialChar,
                    x => x.MeetsUniqueCharRequirement,
                    x => x.NoOperatorNameInPassword,
                    x => x.NoOperatorUsernameInPassword,
                    x => x.NoBannedWords,
                    x => x.NoBannedCharacters,
                    (length, lower, upper, digit, special, unique, noName, noUsername, noBanned, noChars) => {
                        // NewPassword is read from the property, not from the lambda arguments, to
                        // tell an empty password apart from a failing one.
                        if (string.IsNullOrEmpty(NewPassword))
                            return "None";

                        // Length always counts as one requirement; each other rule counts only
                        // when the policy enables it, using the same conditions as the Show*
                        // properties.
                        int requirementsMet = 0;
                        int totalRequirements = 0;

                        // Count all requirements
                        // Always count length requirement
                        totalRequirements++;
                        // Only enabled rules add to both counters, so a rule the policy switches
                        // off can neither raise nor lower the grade.
                        if (length) requirementsMet++;

                        // Only count enabled requirements
                        if (_policySettings.RequireLowercase)
                        {
                            totalRequirements++;
                            if (lower) requirementsMet++;
                        }

                        if (_policySettings.RequireUppercase)
                        {
                            totalRequirements++;
                            if (upper) requirementsMet++;
                        }

                        if (_policySettings.RequireDigit)
                        {
                            totalRequirements++;
                            if (digit) requirementsMet++;
                        }

                        if (_policySettings.RequireNonLetterOrDigit)
                        {
                            totalRequirements++;
                            if (special) requirementsMet++;
                        }

                        if (_policySettings.MinimumUniqueCharacters > 0)
                        {
                            totalRequirements++;
                            if (unique) requirementsMet++;
                        }

                        if (_policySettings.PreventOperatorNameInPassword)
                        {
                            totalRequirements++;
                            if (noName) requirementsMet++;
                        }

                        if (_policySettings.PreventOperatorUsernameInPassword)
                        {
                            totalRequirements++;
                            if (noUsername) requirementsMet++;
                        }

                        if (_policySettings.PasswordBannedWordsList?.Count > 0)
                        {
                            totalRequirements++;
                            if (noBanned) requirementsMet++;
                        }

                        if (!string.IsNullOrEmpty(_policySettings.BannedCharacters))
                        {
                            totalRequirements++;
                            if (noChars) requirementsMet++;
                        }

                        // Calculate the strength based on requirements met
                        if (requirementsMet == totalRequirements)
                            return "Strong";
                        else if (requirementsMet >= totalRequirements * 0.7)
                            return "Fair";
                        else
                            return "Weak";
                    })
                .ToProperty(this, x => x.PasswordStrength, out _passwordStrength, false);

            // Disabled rules already report true, so a plain AND of all ten flags applies only the
            // enabled rules.
            this.WhenAnyValue(
                x => x.MeetsLengthRequirement,
                x => x.ContainsLowercase,
                x => x.ContainsUppercase,
                x => x.ContainsDigit,
                x => x.ContainsSpecialChar,
                x => x.MeetsUniqueCharRequirement,
                x => x.NoOperatorNameInPassword,
                x => x.NoOperatorUsernameInPassword,
                x => x.NoBannedWords,
                x => x.NoBannedCharacters,
                (length, lower, upper, digit, special, unique, noName, noUsername, noBanned, noChars) =>
                    length && lower && upper && digit && special && unique && noName && noUsername && noBanned && noChars)
                .ToProperty(this, x => x.HasValidPassword, out _validPassword);

            var passwordsMatch =
                this.WhenAnyValue(
                        np => np.NewPassword,
                        vp => vp.VerifyPassword,
                        (np, vp) => !string.IsNullOrWhiteSpace(np)
                                    && !string.IsNullOrWhiteSpace(np)
                                    && np == vp);

            passwordsMatch.ToProperty(this, x => x.PasswordsMatch, out _passwordsMatch);

            // Built once from the policy; the bullet lines appear in the same order as the rule
            // checks.
            var requirementsList = new List<string>();

            // Always add length requirement (always enforced)
            requirementsList.Add($"• {_policySettings.MinimumLength}-{_policySettings.MaximumLength} characters");

            // Only add enabled requirements
            if (_policySettings.RequireLowercase)
                requirementsList.Add("• At least one lowercase letter");

            if (_policySettings.RequireUppercase)
                requirementsList.Add("• At least one uppercase letter");

            if (_policySettings.RequireDigit)
                requirementsList.Add("• At least one number");

            if (_policySettings.RequireNonLetterOrDigit)
                requirementsList.Add("• At least one special character");

            if (_policySettings.MinimumUniqueCharacters > 0)
                requirementsList.Add($"• At least {_policySettings.MinimumUniqueCharacters} unique characters");

            if (_policySettings.PreventOperatorNameInPassword)
                requirementsList.Add("• Must not contain your name");

            if (_policySettings.PreventOperatorUsernameInPassword)
                requirementsList.Add("• Must not contain your username");

            if (_policySettings.PasswordBannedWordsList != null && _policySettings.PasswordBannedWordsList.Count > 0)
                requirementsList.Add($"• Must not contain banned words ({_policySettings.PasswordBannedWordsList.Count} words)");

            if (!string.IsNullOrEmpty(_policySettings.BannedCharacters))
                requirementsList.Add($"• Must not contain: {_policySettings.BannedCharacters}");

            // Observable.Return emits this single value, so RequirementsDescription is fixed for
            // the life of the instance.
            var requirementsObservable = Observable.Return(string.Join(Environment.NewLine, requirementsList));
            requirementsObservable.ToProperty(this, x => x.RequirementsDescription, out _requirementsDescription, false);

            this.WhenAnyValue(
                 x => x.NewPassword,
                 x => x.VerifyPassword,
                 (password, verifyPassword) => !string.IsNullOrEmpty(verifyPassword) && password == verifyPassword)
                .ToProperty(this, x => x.PasswordsMatch, out _passwordsMatch);

            // Recomputes whenever the password, any rule flag or the match flag changes, and joins
            // all failure texts with ", ".
            var validationMessageObservable =
                this.WhenAnyValue(
                        x => x.NewPassword,
                        x => x.MeetsLengthRequirement,
                        x => x.ContainsLowercase,
                        x => x.ContainsUppercase,
                        x => x.ContainsDigit,
                        x => x.ContainsSpecialChar,
                        x => x.MeetsUniqueCharRequirement,
                        x => x.NoOperatorNameInPassword,
                        x => x.NoOperatorUsernameInPassword,
                        x => x.NoBannedWords,
                        x => x.NoBannedCharacters,
                        x => x.PasswordsMatch,
                        (password, length, lower, upper, digit, special, unique, noName, noUsername, noBanned, noChars, passwordsMatch) => {
                            // An empty password shows no message at all, rather than a list of
                            // every failed rule.
                            if (string.IsNullOrEmpty(password))
                            {
                                return string.Empty;
                            }

                            var messages = new List<string>();

                            // While VerifyPassword is empty this message is included, so a user
                            // typing a first password sees it alongside any rule failures.
                            if (!passwordsMatch)
                                messages.Add("Passwords do not match");

                            if (!length)
                                messages.Add($"Password must be at least {_policySettings.MinimumLength} characters long");

                            // Each text is added only when its rule is enabled, which keeps the
                            // messages in step with the requirements list.
                            if (!lower && _policySettings.RequireLowercase)
                                messages.Add("Password must contain at least one lowercase letter");

                            if (!upper && _policySettings.RequireUppercase)
                                messages.Add("Password must contain at least one uppercase letter");

                            if (!digit && _policySettings.RequireDigit)
                                messages.Add("Password must contain at least one digit");

                            if (!special && _policySettings.RequireNonLetterOrDigit)
                                messages.Add("Password must contain at least one special character");

                            if (!unique && _policySettings.MinimumUniqueCharacters > 0)
                                messages.Add($"Password must contain at least {_policySettings.MinimumUniqueCharacters} unique characters");

                            if (!noName && _policySettings.PreventOperatorNameInPassword)
                                messages.Add("Password cannot contain operator's name");

                            if (!noUsername && _policySettings.PreventOperatorUsernameInPassword)
                                messages.Add("Password cannot contain operator's username");

                            if (!noBanned && _policySettings.PasswordBannedWordsList?.Count > 0)
                            {
                                // Find which banned word was used
                                var lowerPassword = password.ToLower();
                                // Only the first banned word in list order is named. Empty entries
                                // are skipped, as they are in NoBannedWords.
                                var bannedWord = _policySettings.PasswordBannedWordsList
                                    .FirstOrDefault(word => !string.IsNullOrEmpty(word) &&
                                                           lowerPassword.Contains(word.ToLower()));

                                if (bannedWord != null)
                                {
                                    messages.Add($"Password cannot contain the word '{bannedWord}'");
                                }
                            }

                            if (!noChars && !string.IsNullOrEmpty(_policySettings.BannedCharacters))
                            {
                                // Lists each offending character once, in the order it first
                                // appears in the password.
                                var bannedCharsInPassword = password
                                    .Where(c => _policySettings.BannedCharacters.Contains(c))
                                    .Distinct()
                                    .ToList();

                                if (bannedCharsInPassword.Any())
                                {
                                    // A space is shown as <space> so it is visible in the message.
                                    var displayChars = string.Join(", ",
                                        bannedCharsInPassword.Select(c => c == ' ' ? "<space>" : c.ToString()));
                                    messages.Add($"Password contains banned characters: {displayChars}");
                                }
                            }

                            // Reached only when the password is non-empty, matches its
                            // confirmation and passes every enabled rule.
                            if (messages.Count == 0)
                            {
                                return "Password meets all requirements";
                            }

                            return string.Join(", ", messages);
                        });

            // Create a property from the observable
            validationMessageObservable.ToProperty(this, x => x.ValidationMessage, out _validationMessage, false);

            // Created before the command below, whose body and error handler both use it.
            _passwordChangeInteraction = new Interaction<string, bool>();

            // Only enable the change password command if passwords match and password is valid
            var canChangePassword = this.WhenAnyValue(
                x => x.PasswordsMatch,
                v => v.HasValidPassword,
                (x, v) => x && v);

            // Exceptions from this body go to ThrownExceptions rather than to the result stream,
            // and the command runs only while canChangePassword is true.
            ChangePassword = ReactiveCommand.CreateFromTask(async () =>
                {
                    GenericResult response;
                    // The self-service path sends the current password and shows no message; the
                    // fields are not cleared.
                    if (RequiresCurrentPassword)
                        response = await _operatorProvider.ChangePasswordAsync(_operator.OperatorUserId,
                            VerifyCurrentPassword, NewPassword);
                    else
                    {
                        var sb = new StringBuilder();
                        var result = await _operatorProvider.AdminChangePasswordAsync(_operator.OperatorUserId,
                            NewPassword);
                        // Only a non-null result with Succeeded false takes the failure branch;
                        // any other result, null included, takes the success branch.
                        if (result != null && result.Succeeded == false)
                        {
                            if (result.Errors.Count() > 0)
                            {
                                // Each provider error goes on its own bullet line.
                                foreach (var e in result.Errors)
                                    sb.AppendFormat("• {0}{1}", e, Environment.NewLine);
                            }
                            else
                                sb.AppendFormat(Resources.ResourceManager.GetString("Password_ErrorUnknown", TranslationSource.Instance.CurrentCulture));
                        }
                        else
                        {
                            sb.AppendFormat(Resources.ResourceManager.GetString("Password_SuccessMessage", TranslationSource.Instance.CurrentCulture));
                            // Clearing both fields turns the length and match flags false, which
                            // disables the command until a new password is entered.
                            NewPassword = string.Empty;
                            VerifyPassword = string.Empty;
                        }

                        // Awaited, so the command completes only after the view's handler has
                        // finished with the message.
                        await _passwordChangeInteraction.Handle(sb.ToString());

                        response = result;
                    }

                    return response;
                }, canChangePassword);

            ChangePassword.Subscribe(result =>
            {
            });

            // Logs the failure and tries to show it through the same interaction. The message
            // includes the full exception text, stack trace included.
            ChangePassword.ThrownExceptions.Subscribe(async ex =>
            {
                this.Log().ErrorException("Error changing password", ex);
                // Handle can throw, for example when no handler is registered, so that failure is
                // logged instead of escaping the subscription.
                try
                {
                    await _passwordChangeInteraction.Handle($"Unexpected error changing password. Details:{ex}");
                }
                catch (Exception handleEx)
                {
                    this.Log().ErrorException("Error showing password change message", handleEx);
                }
            });
        }

    }
}
