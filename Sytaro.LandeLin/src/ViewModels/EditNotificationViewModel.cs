/*
 * Routable page for editing one notification. The constructor builds a header with a localized
 * back label and keeps the notification it was given. It resolves a notification provider and
 * creates a tab list holding a single general tab built from that same notification and provider.
 * The tab at the given index becomes the selected one.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Splat;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Sytaro.Client.Proxies;
using ReactiveUI;
using System.Runtime.CompilerServices;
using SimpleKeyValuePair = Sytaro.Client.Entities.SimpleKeyValuePair;

namespace Sytaro.LandeLin.ViewModels
{
	public class EditNotificationViewModel : ReactiveObject, IRoutableViewModel, IEditNotificationViewModel, IContainsHeader
	{
		/// <summary>
		/// Read from resources on every get, so the title follows the current culture.
		/// </summary>
		public string Title => Resources.ResourceManager.GetString("NotificationEdit", TranslationSource.Instance.CurrentCulture);
		private Sytaro.LandeLin.Providers.INotificationProvider _notificationProvider;

		private HeaderViewModel _header;
		
		public HeaderViewModel Header
		{
			get { return _header; }
			set { this.RaiseAndSetIfChanged(ref _header, value); }
		}

		public User User { get; private set; }

		public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

		#region ITabHost
		private CustomObservableCollection<TabReactiveObject> _tabItems;

		public CustomObservableCollection<TabReactiveObject> TabItems
		{
			get { return _tabItems; }
			set
			{
				this.RaiseAndSetIfChanged(ref _tabItems, value);
			}
		}

		private TabReactiveObject _selectedItem;

		public TabReactiveObject SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				this.RaiseAndSetIfChanged(ref _selectedItem, value);
			}
		}
		#endregion
		private NotificationTrigger _notification;

		public NotificationTrigger Notification
		{
			get { return _notification; }
			set
			{
				this.RaiseAndSetIfChanged(ref _notification, value);
			}
		}

		public EditNotificationViewModel(IScreen screen, NotificationTrigger _notification, INotificationProvider notificationProvider, int selectedTabIndex = 0)
		{
			Header = new HeaderViewModel(screen);
			Header.BackText = Resources.ResourceManager.GetString("Notifications", TranslationSource.Instance.CurrentCulture);
			Notification = _notification;

			// A null provider falls back to the one registered with Splat's Locator. The general
			// tab below is given this same provider.
			_notificationProvider = notificationProvider ?? Locator.Current.GetService<INotificationProvider>();

			HostScreen = screen;
			
			// Assigned to the field directly, so no change notification is raised during
			// construction.
			_tabItems = new CustomObservableCollection<TabReactiveObject>();
			_tabItems.Add(new EditNotificationGeneralViewModel(screen, _notification, null, null, null, _notificationProvider));

			// selectedTabIndex must name an existing tab. Only one tab is added, so 0 is the only
			// index that works.
			SelectedItem = _tabItems[selectedTabIndex];
		}

		public IScreen HostScreen { get; protected set; }
		/// <summary>
		/// The segment ReactiveUI routing uses for this page.
		/// </summary>
		public string UrlPathSegment => "editnotification";
	}
}
