/*
 * Backs a tab that lists the credentials with access to one door and lets the user drill into one
 * credential or jump to its user. The constructor wires every command. LoadAssignedCredentials
 * fetches the list, and its subscriber refills AssignedCredentials. ShowNodeView and CloseNodeView
 * swap SelectedNodeViewVM and Breadcrumbs between the list and a detail view. The two navigate
 * commands look up the user and push an edit screen onto the host router, logging any failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reactive;
using System.ComponentModel.DataAnnotations;
using Splat;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using System.Reactive.Linq;
using MahApps.Metro.IconPacks;

namespace Sytaro.LandeLin.ViewModels
{
    public class ViewDoorAccessAuditViewModel : TabReactiveObject, IViewDoorAccessAuditViewModel
	{
		private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
		private IDoorProvider _doorProvider;
        private ICredentialProvider _credentialProvider;
        private IUserProvider _userProvider;

        private Core.Common.CustomObservableCollection<CredentialAccessAuditDTO> _assignedCredentials;
        public Core.Common.CustomObservableCollection<CredentialAccessAuditDTO> AssignedCredentials
        {
            get => _assignedCredentials;
            set => this.RaiseAndSetIfChanged(ref _assignedCredentials, value);
        }
        public ReactiveCommand<Unit, IEnumerable<CredentialAccessAuditDTO>> LoadAssignedCredentials { get; private set; }
        public ReactiveCommand<CredentialAccessAuditDTO, Unit> ShowNodeView { get; private set; }
        public ReactiveCommand<CredentialAccessAuditDTO, Unit> NavigateToUserCommand { get; private set; }
        public ReactiveCommand<CredentialAccessAuditDTO, Unit> NavigateToCredentialCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CloseNodeView { get; private set; }


        private ViewDoorAccessAuditNodeViewModel _selectedNodeViewVM;
        public ViewDoorAccessAuditNodeViewModel SelectedNodeViewVM
        {
            get => _selectedNodeViewVM;
            set => this.RaiseAndSetIfChanged(ref _selectedNodeViewVM, value);
        }


		/// <summary>
		/// A provider passed as null is resolved from the Splat locator instead, while the user
		/// provider always comes from the locator.
		/// </summary>
		public ViewDoorAccessAuditViewModel(IScreen screen, Door door, IDoorProvider doorProvider = null, ICredentialProvider credentialProvider = null)
		{
			HostScreen = screen;

			_doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
			_credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
			_userProvider = Splat.Locator.Current.GetService<IUserProvider>();


			_assignedCredentials = new Core.Common.CustomObservableCollection<CredentialAccessAuditDTO>();

			_title = Core.Properties.Resources.ResourceManager.GetString("DoorAccessAudit", Core.Localization.TranslationSource.Instance.CurrentCulture);

			// Kept in a local so CloseNodeView can put back this same list after a detail view has
			// replaced Breadcrumbs.
			var localBreadcrumbs = new List<string>(2) { door.Name, _title };
			Breadcrumbs = localBreadcrumbs;

			LoadAssignedCredentials = ReactiveCommand.CreateFromTask<IEnumerable<CredentialAccessAuditDTO>>(token => _credentialProvider.GetAllCredentialsForDoorAsync(door.DoorId));
			// Clears and refills the existing collection rather than assigning a new one, so views
			// bound to AssignedCredentials keep the same instance; a null result leaves it empty.
			LoadAssignedCredentials.Subscribe(credentials =>
			{
				AssignedCredentials.Clear();
				if (credentials != null)
				{
					foreach (var c in credentials)
					{
						AssignedCredentials.Add(c);
					}
				}
			});

			// Subscribing to ThrownExceptions keeps ReactiveUI from routing the error to its
			// default handler; the failure is only logged and the list keeps what it held.
			LoadAssignedCredentials.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error loading access audit users assigned to a door", ex);
			});

			ShowNodeView = ReactiveCommand.Create<CredentialAccessAuditDTO, Unit>(credentialDTOItem =>
			{
				// A new detail view model is built on each call, sharing this door and these
				// providers, and its breadcrumbs replace the list's.
				SelectedNodeViewVM = new ViewDoorAccessAuditNodeViewModel(screen, door, credentialDTOItem, _doorProvider, _credentialProvider);
				Breadcrumbs = SelectedNodeViewVM.Breadcrumbs;
				return Unit.Default;
			});
			ShowNodeView.Subscribe();
			ShowNodeView.ThrownExceptions.Subscribe(ex => { throw ex; });


			NavigateToUserCommand = ReactiveCommand.CreateFromTask<CredentialAccessAuditDTO, Unit>(async (auditItem) =>
			{
				// A null item or a UserId of zero or less does nothing, and the command still
				// completes with Unit.
				if (auditItem != null && auditItem.UserId > 0)
				{
					var user = await _userProvider.GetUserAsync(auditItem.UserId);
					if (user != null)
					{
						await HostScreen.Router.Navigate.Execute(new EditUserViewModel(HostScreen, user, _userProvider));
					}
				}
				return Unit.Default;
			});
			NavigateToUserCommand.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error navigating to user", ex);
			});

			NavigateToCredentialCommand = ReactiveCommand.CreateFromTask<CredentialAccessAuditDTO, Unit>(async (auditItem) =>
			{
				// Both ids must be positive; if either lookup returns null, no navigation happens.
				if (auditItem != null && auditItem.UserId > 0 && auditItem.CredentialId > 0)
				{
					var user = await _userProvider.GetUserAsync(auditItem.UserId);
					var credential = _credentialProvider.GetCredential(auditItem.CredentialId);
					if (user != null && credential != null)
					{
						//need to navigate to the user first, so the view is shown in the edit window
						var editUserVm = new EditUserViewModel(HostScreen, user, _userProvider, 1);
						// The cast assumes SelectedItem implements IManageUserCredentialsViewModel
						// after passing 1; otherwise an InvalidCastException reaches
						// ThrownExceptions and is logged.
						var manageUsrCredVm = (IManageUserCredentialsViewModel)editUserVm.SelectedItem;
						// Execute returns a cold observable, so Subscribe is what runs the edit;
						// it opens the credential editor inside the user view before that view is
						// routed to.
						manageUsrCredVm.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential)).Subscribe();
						await HostScreen.Router.Navigate.Execute(editUserVm);
					}
				}
				return Unit.Default;
			});
			NavigateToCredentialCommand.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error navigating to credential", ex);
			});

			// Drops the detail view and restores the breadcrumb list saved at construction.
			CloseNodeView = ReactiveCommand.Create(() =>
			{
				SelectedNodeViewVM = null;
				Breadcrumbs = localBreadcrumbs;
			});
			CloseNodeView.Subscribe();
		}

        #region IRoutableViewModel
        public IScreen HostScreen { get; protected set; }

		public string UrlPathSegment => "ViewDoorDirectUsers";
		#endregion
	}
}
