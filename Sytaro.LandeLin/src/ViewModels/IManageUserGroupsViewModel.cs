/*
 * Declares what a user group list screen offers its view: the groups, the current selection, a
 * selector object, a select-all flag, loading and permission flags, and commands to refresh,
 * create, edit, remove, import, export and clear the selection. The ConfirmRemove interaction lets
 * the implementation send the view a string and wait for a yes or no answer.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using Splat;
using ReactiveUI;
using Sytaro.Client.Proxies;
using System.Reactive;
using Sytaro.Client.Entities;
using DynamicData;
using System.Collections.ObjectModel;
using Sytaro.Core;
using Sytaro.LandeLin.Support;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Views;
using MahApps.Metro.IconPacks;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IManageUserGroupsViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        IEnumerable<string> Breadcrumbs { get; }
        ReadOnlyObservableCollection<UserGroup> UserGroups { get; }
        /// <summary>
        /// The selection is a separate read-only collection beside UserGroups, so the view cannot
        /// edit it directly.
        /// </summary>
        ReadOnlyObservableCollection<UserGroup> SelectedUserGroups { get; }
        IAttachedSelector Selector { get; }
        Interaction<string, bool> ConfirmRemove { get; }
        /// <summary>
        /// Unlike most members here this property has a setter, so a view can bind it two ways.
        /// </summary>
        bool AllSelected { get; set; }
        bool IsLoadingList { get; }
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> NewUserGroupCommand { get; }
        /// <summary>
        /// This command takes the group as its parameter and emits an EditUserGroupViewModel
        /// instead of Unit.
        /// </summary>
        ReactiveCommand<UserGroup, EditUserGroupViewModel> EditUserGroupCommand { get; }
        ReactiveCommand<UserGroup, string> RemoveUserGroupCommand { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }
        bool EnableOrganizations { get; }
        /// <summary>
        /// This command emits an IRoutableViewModel rather than Unit.
        /// </summary>
        ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        ReactiveCommand<Unit, Unit> ExportCommand { get; }
        bool HasManagementPermissions {  get; }
    }
}
