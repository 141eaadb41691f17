/*
 * Declares what a password change form offers its view: three password inputs, a match flag, a
 * change command, flags for new operators and for whether the current password is required, and an
 * error message. Indicators for each rule, a visibility flag for each optional rule, a strength
 * label, a character count and text messages let the view show every requirement separately.
 * PasswordChangeInteraction sends the view a string and waits for a yes or no answer.
 */
using ReactiveUI;
using Sytaro.Core;
using Sytaro.Core.UI;
using System.Reactive;
using Sytaro.Client.Proxies;
using Sytaro.Client.Entities;
using System.Reactive.Linq;
using Splat;
using System.Reactive.Disposables;
using Serilog;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ISetOperatorPasswordViewModel
    {
        string VerifyCurrentPassword { get; set; }
        string NewPassword { get; set; }
        string VerifyPassword { get; set; }
        bool PasswordsMatch { get; }
        /// <summary>
        /// This command emits a GenericResult, so the caller gets an outcome object rather than
        /// only completion.
        /// </summary>
        ReactiveCommand<Unit, GenericResult> ChangePassword { get; }
        bool IsNew { get; set; }
        /// <summary>
        /// This flag has a setter, so a caller can choose whether the current password field
        /// applies.
        /// </summary>
        bool RequiresCurrentPassword { get; set; }
        string ErrorMessage { get; set; }

        bool HasValidPassword { get; }
        Interaction<string, bool> PasswordChangeInteraction { get; }
        
        // Password strength indicators
        bool MeetsLengthRequirement { get; }
        bool ContainsLowercase { get; }
        bool ContainsUppercase { get; }
        bool ContainsDigit { get; }
        bool ContainsSpecialChar { get; }
        bool MeetsUniqueCharRequirement { get; }
        bool NoOperatorNameInPassword { get; }
        bool NoOperatorUsernameInPassword { get; }
        bool NoBannedWords { get; }
        bool NoBannedCharacters { get; }
        
        /// <summary>
        /// The strength is a text label, while each rule above is a bool.
        /// </summary>
        string PasswordStrength { get; }
        /// <summary>
        /// The count is an integer, so the view can show it beside the requirements.
        /// </summary>
        int CharacterCount { get; }
        
        // Validation message
        string ValidationMessage { get; }
        
        // Password requirements description
        string RequirementsDescription { get; }
        
        // Requirement visibility properties
        bool ShowLowercaseRequirement { get; }
        /// <summary>
        /// Each Show flag matches one indicator above by name, for example ShowUppercaseRequirement
        /// with ContainsUppercase; MeetsLengthRequirement is the only indicator with no matching
        /// flag.
        /// </summary>
        bool ShowUppercaseRequirement { get; }
        bool ShowDigitRequirement { get; }
        bool ShowSpecialCharRequirement { get; }
        bool ShowUniqueCharRequirement { get; }
        bool ShowOperatorNameRequirement { get; }
        bool ShowOperatorUsernameRequirement { get; }
        bool ShowBannedWordsRequirement { get; }
        bool ShowBannedCharactersRequirement { get; }
    }
}
