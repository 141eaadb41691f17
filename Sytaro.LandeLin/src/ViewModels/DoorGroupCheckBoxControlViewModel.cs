/*
 * Backs one checkbox of the door-to-door-group grid. Setting a nonzero DoorId asks the door group
 * provider for that door's group ids, and IsChecked becomes true when DoorGroupId is among them.
 * The two names feed a tooltip that is rebuilt whenever either name changes. Both results are
 * delivered on the main thread scheduler.
 */
using Splat;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using System.Reactive;
using System.Reactive.Subjects;
using System.Linq;
using Sytaro.Core.Enums;
using System.Reactive.Linq;
namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// One cell of the door-to-door-group grid. IsChecked shows whether the door is already in the
    /// group.
    /// </summary>
    public class DoorGroupCheckBoxControlViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Taken from the service locator at construction; the membership lookup calls it for each
        /// nonzero DoorId.
        /// </summary>
        private IDoorGroupProvider _doorGroupProvider;

        private int _doorId;
        private string _doorName;
        private int _doorGroupId;
        private string _doorGroupName;
        private bool _isChecked;

        /// <summary>
        /// Filled by the CombineLatest pipeline. With door "A" and group "G" it holds two indented
        /// lines, with the group line first.
        /// </summary>
        private readonly ObservableAsPropertyHelper<string> _checkboxTooltip;

        public int DoorId
        {
            get => _doorId;
            set => this.RaiseAndSetIfChanged(ref _doorId, value);
        }

        public string DoorName
        {
            get => _doorName;
            set => this.RaiseAndSetIfChanged(ref _doorName, value);
        }

        public int DoorGroupId
        {
            get => _doorGroupId;
            set => this.RaiseAndSetIfChanged(ref _doorGroupId, value);
        }

        public string DoorGroupName
        {
            get => _doorGroupName;
            set => this.RaiseAndSetIfChanged(ref _doorGroupName, value);
        }

        /// <summary>
        /// Only the lookup subscription in the constructor assigns it; nothing here sends a changed
        /// value to the provider.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set => this.RaiseAndSetIfChanged(ref _isChecked, value);
        }

        public string CheckboxTooltip => _checkboxTooltip.Value;

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "doorgroupmatrix";

        public DoorGroupCheckBoxControlViewModel()
        {
            _doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();

            // CombineLatest emits as soon as both names have their initial value. Each later
            // change to either name rebuilds the tooltip.
            this.WhenAnyValue(x => x.DoorName)
                .CombineLatest(this.WhenAnyValue(x => x.DoorGroupName), (doorName, doorGroupName) => $"  Door Group: {doorGroupName} \n  Door: {doorName}")
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, x => x.CheckboxTooltip, out _checkboxTooltip);

            //Hook into the door
            this.WhenAnyValue(x => x.DoorId)  //hook into the door id
                .Where(doorId => doorId != 0)
                .SelectMany(doorId => _doorGroupProvider.GetDoorsDoorGroupIdsAsync(doorId, true))
                .Select(groupids => groupids.Any(g => g == DoorGroupId))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(isChecked =>
                {

                    // DoorGroupId is read when the lookup returns, not when DoorId changed, and a
                    // later change to DoorGroupId alone does not rerun the lookup. For example,
                    // ids [3, 7] with DoorGroupId 7 give true.
                    IsChecked = isChecked;

                });

        }
    }

}
