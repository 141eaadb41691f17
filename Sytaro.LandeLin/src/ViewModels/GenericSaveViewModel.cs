using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// A save dialog that picks doors, door groups, users or user groups (as the model says):
    /// Initialize loads them, and SaveCommand hands back the picked ones.
    /// </summary>
    public class GenericSaveViewModel : ReactiveObject, IRoutableViewModel
    {
        private string _title;

        public GenericSaveViewModel(IScreen screen, GenericSaveModel model)
        {
            HostScreen = screen;
            Model = model;
        }

        public GenericSaveModel Model { get; }

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        /// <summary>
        /// The items to pick from, as key (id) and value (name).
        /// </summary>
        public ObservableCollection<SimpleKeyValuePair> Items { get; } = new ObservableCollection<SimpleKeyValuePair>();

        /// <summary>
        /// The picked items; the view adds and removes them.
        /// </summary>
        public ObservableCollection<SimpleKeyValuePair> SelectedItems { get; } = new ObservableCollection<SimpleKeyValuePair>();

        public void Initialize()
        {
            IEnumerable<SimpleKeyValuePair> items;
            switch (Model.ModalView)
            {
                case GenericSaveModalView.SelectCollectionDoors:
                    items = Locator.Current.GetService<IDoorProvider>().GetDoorAsKeyValuePair().Select(x => new SimpleKeyValuePair { Key = x.Key, Value = x.Value });
                    break;
                case GenericSaveModalView.SelectCollectionDoorGroups:
                    items = Locator.Current.GetService<IDoorGroupProvider>().GetDoorGroupsAsKeyValuePairAsync().Result.Select(x => new SimpleKeyValuePair { Key = x.Key, Value = x.Value });
                    break;
                case GenericSaveModalView.SelectCollectionUsers:
                    items = Locator.Current.GetService<IUserProvider>().GetUsersAsKeyValuePair();
                    break;
                default:
                    items = Locator.Current.GetService<IUserGroupProvider>().GetUserGroupsAsKeyValuePair();
                    break;
            }

            Items.Clear();
            SelectedItems.Clear();
            foreach (var item in items ?? Enumerable.Empty<SimpleKeyValuePair>())
            {
                Items.Add(item);
            }
        }

        /// <summary>
        /// The save of the dialog: its result carries the picked items.
        /// </summary>
        public Task<GenericSaveEventArgs> SaveCommand(object parameter)
        {
            return Task.FromResult(new GenericSaveEventArgs(SelectedItems.ToList(), Model.IsNew) { Status = GenericSaveStatus.SAVE_SUCCESS });
        }

        public IScreen HostScreen { get; }

        public string UrlPathSegment => "genericsave";
    }
}
