/*
 * Declares what one advanced edit entry for mobile credentials offers its view: the edit being
 * made, a nullable date, three flags that choose which input control is shown, drop-down options
 * with a selected option, and a command to remove the entry.
 */
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedEdit;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using UserEntity = Sytaro.Client.Entities.User;
using DynamicData;
using System.Reactive.Linq;
using Sytaro.LandeLin.Views;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IMobileCredentialAdvancedEditViewModel : IRoutableViewModel, IContainsHeader
    {
        AdvancedEdit<CredentialEditableProperties, string> AdvancedEdit { get; set; }

        /// <summary>
        /// The date is nullable, so having no date chosen is a valid state.
        /// </summary>
        DateTime? SelectedDate { get; set; }

        bool ShowDropDown { get; set; }
        bool ShowTextBox { get; set; }
        bool ShowDatePicker { get; set; }

        CustomObservableCollection<SimpleKeyValuePair> SelectedPropertyValueOptions { get; set; }
        /// <summary>
        /// This command emits SimpleKeyValuePair items, the same element type that
        /// SelectedPropertyValueOptions holds.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadUsersCommand { get; }
        SimpleKeyValuePair SelectedPropertyValueOption { get; set; }

        ReactiveCommand<Unit, Unit> RemoveEdit { get; }
    }
}
