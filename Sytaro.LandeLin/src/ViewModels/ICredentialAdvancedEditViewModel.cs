/*
 * Exposes one advanced edit over credential properties. It holds the edit itself, a date, a list
 * of value options with one selection, and commands to remove the edit and to load users as
 * key-value pairs, plus a header.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedEdit;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ICredentialAdvancedEditViewModel: IRoutableViewModel, IContainsHeader
    {
        AdvancedEdit<CredentialEditableProperties, string> AdvancedEdit { get; set; }
        DateTime? SelectedDate { get; set; }
        /// <summary>
        /// Three settable flags pick the input the view shows: drop-down, text box or date picker.
        /// Nothing in the interface keeps them exclusive.
        /// </summary>
        bool ShowDropDown { get; set; }
        bool ShowTextBox { get; set; }
        bool ShowDatePicker { get; set; }
        CustomObservableCollection<SimpleKeyValuePair> SelectedPropertyValueOptions { get; set; }
        SimpleKeyValuePair SelectedPropertyValueOption { get; set; }
        ReactiveCommand<Unit, Unit> RemoveEdit { get; }
        ReactiveCommand<Unit, System.Collections.Generic.IEnumerable<SimpleKeyValuePair>> LoadUsersCommand { get; }
    }
}
