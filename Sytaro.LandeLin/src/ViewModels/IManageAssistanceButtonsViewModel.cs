/*
 * Declares what an assistance button list exposes: all configurations and the selected subset as
 * read-only observable lists, an attached selector, a settable select-all flag and a loading flag.
 * Its commands refresh, create, edit and remove buttons and clear the selection. Create and edit
 * each yield an EditAssistanceButtonViewModel, so callers receive the editor view model. Removal
 * yields a string, and ConfirmRemove lets the implementation await a bool answer from the view.
 */
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Views;
using Sytaro.Security;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Core.UI;
using Splat;
using DynamicData;
using System.ServiceModel;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageAssistanceButtonsViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageAssistanceButtons.xaml)
    /// </summary>
    public interface IManageAssistanceButtonsViewModel : IDisposableRoutableViewModel
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Gets the breadcrumbs.
        /// </summary>
        IEnumerable<string> Breadcrumbs { get; }

        ReadOnlyObservableCollection<AssistanceButtonConfiguration> ButtonConfigurations { get; }
        /// <summary>
        /// Read-only to consumers; selection changes come through Selector, not by editing this
        /// list.
        /// </summary>
        ReadOnlyObservableCollection<AssistanceButtonConfiguration> SelectedButtons { get; }
        IAttachedSelector Selector { get; }
        #region Interaction Properties

        Interaction<string, bool> ConfirmRemove { get; }
        #endregion Interaction Properties

        /// <summary>
        /// Settable, unlike SelectedButtons, so it can be bound two ways.
        /// </summary>
        bool AllSelected { get; set; }
        bool IsLoadingList { get; }

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, EditAssistanceButtonViewModel> NewButtonCommand { get; }
        /// <summary>
        /// Takes the configuration to edit, while NewButtonCommand takes nothing; both emit the
        /// editor view model.
        /// </summary>
        ReactiveCommand<AssistanceButtonConfiguration, EditAssistanceButtonViewModel> EditButtonCommand { get; }
        /// <summary>
        /// Emits a string per run rather than Unit.
        /// </summary>
        ReactiveCommand<AssistanceButtonConfiguration, string> RemoveButtonCommand { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }

        #region IDE Suggested Properties and Methods

        bool EnableOrganizations { get; }
        bool HasManagementPermissions { get; }

        #endregion IDE Suggested Properties and Methods
    }
}
