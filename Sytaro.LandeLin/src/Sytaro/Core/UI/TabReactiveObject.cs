using System.Collections.Generic;
using System.Reactive.Disposables;
using ReactiveUI;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// Base of the tab view models: a title, the breadcrumbs and header commands shown while the tab is selected,
    /// the screen that hosts it, and whether it is shown.
    /// </summary>
    public class TabReactiveObject : ReactiveObject, ITabViewModel
    {
        protected string _title;
        private IEnumerable<string> _breadcrumbs;
        private IEnumerable<CommandWrapper> _headerCommands;
        private bool _isTabVisible = true;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public IEnumerable<string> Breadcrumbs
        {
            get => _breadcrumbs;
            set => this.RaiseAndSetIfChanged(ref _breadcrumbs, value);
        }

        public IEnumerable<CommandWrapper> HeaderCommands
        {
            get => _headerCommands;
            set => this.RaiseAndSetIfChanged(ref _headerCommands, value);
        }

        public bool IsTabVisible
        {
            get => _isTabVisible;
            set => this.RaiseAndSetIfChanged(ref _isTabVisible, value);
        }

        public IScreen HostScreen { get; protected set; }

        protected CompositeDisposable Disposables { get; } = new CompositeDisposable();
    }
}
