/*
 * Backs a dialog that asks for one line of text, prefilled from the constructor, and returns it
 * through Close. Each InputText change re-raises the two derived validation properties and
 * re-evaluates whether OK can run. OK passes the current text to Close and is enabled only for
 * text that is non-blank, differs from the prefilled value after trimming, passes the custom-field
 * name format check and matches no forbidden string. Cancel passes null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using ReactiveUI;
using Splat;
using Sytaro.Core.Custom;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Extensions.Dialogs;

namespace Sytaro.LandeLin.ViewModels
{
    public class TextInputDialogViewModel : CustomDialogViewModel<string>, IRoutableViewModel, IEnableLogger
    {
        /// <summary>
        /// Gets the okay command
        /// </summary>
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command
        /// </summary>
        public ReactiveCommand<Unit, Unit> CancelCommand;

        string _title;
        public string Title
        {
            get { return _title; }
            set { this.RaiseAndSetIfChanged(ref _title, value); }
        }

        string _descriptionText;
        public string DescriptionText
        {
            get { return _descriptionText; }
            set { this.RaiseAndSetIfChanged(ref _descriptionText, value); }
        }

        string _inputText;
        public string InputText
        {
            get { return _inputText; }
            set { this.RaiseAndSetIfChanged(ref _inputText, value); }
        }

        /// <summary>
        /// Blank input is not reported as an error, so no message shows for an empty box, though OK
        /// stays disabled for it.
        /// </summary>
        public bool HasInputValidationError => !string.IsNullOrWhiteSpace(InputText) && !inputHasValidFormat(InputText);

        public string InputValidationMessage
        {
            get
            {
                if (!HasInputValidationError)
                    return null;
                // The message is looked up in TranslationSource's current culture on each read, so
                // it follows the active language.
                return Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_PropertyName_Validation_InvalidFormat", TranslationSource.Instance.CurrentCulture);
            }
        }

        /// <summary>
        /// Null means no string is forbidden.
        /// </summary>
        private IEnumerable<string> _forbiddenStrings { get; set; }

        public TextInputDialogViewModel(IScreen screen, string title = "", string descriptionText = "",
            string prepopulatedText = "", IEnumerable<string> forbiddenStrings = null)
        {
            HostScreen = screen;
            _title = title;
            _descriptionText = descriptionText;
            _inputText = prepopulatedText;
            _forbiddenStrings = forbiddenStrings;

            // The two validation properties have no backing fields, so bindings learn of changes
            // only through these manual notifications.
            this.WhenAnyValue(x => x.InputText).Subscribe(_ =>
            {
                this.RaisePropertyChanged(nameof(HasInputValidationError));
                this.RaisePropertyChanged(nameof(InputValidationMessage));
            });

            // Example: prefilled "Name" and input " Name " trim to the same string, so OK stays
            // disabled; the comparison is ordinal, so "name" can enable it.
            var okIsEnabled = this.WhenAny<TextInputDialogViewModel, bool, string>(x => x.InputText,
                x => !string.IsNullOrWhiteSpace(x.Value) &&
                    string.Equals((x.Value ?? "").Trim(), (prepopulatedText ?? "").Trim(), StringComparison.Ordinal) == false &&
                    inputHasValidFormat(x.Value) && inputNotForbidden(x.Value));

            OkCommand = ReactiveCommand.Create(() =>
            {
                Close(InputText);
            }, okIsEnabled);
            OkCommand.Subscribe();

            CancelCommand = ReactiveCommand.Create(() =>
            {
                // OK cannot run on null or blank text, so a null result from Cancel is
                // distinguishable from accepted input.
                Close(null);
            });
            CancelCommand.Subscribe();
            CancelCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Cancel Error", ex);
                throw ex;
            });

        }

        bool inputNotForbidden(string input)
        {
            if (_forbiddenStrings == null)
                return true;

            // Trimmed and case-insensitive, so "Total" is rejected when the list holds " total ";
            // null entries compare as empty strings.
            var match = _forbiddenStrings.FirstOrDefault(x => string.Equals((x ?? "").Trim(), (input ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            return match == null;
        }
        
        static bool inputHasValidFormat(string input)
        {
            return CustomFieldPropertyNameValidator.IsValidFormat(input);
        }

        #region IRoutableViewModel
        /// <summary>
        /// Gets the screen controlling the navigation
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Gets a unique path segment for this <see cref="IRoutableViewModel" />
        /// </summary>
        public string UrlPathSegment => "textinputdialog";
        #endregion
    }
}
