using System;
using System.Collections.Generic;
using System.Reactive;
using ReactiveUI;
using Sytaro.Core.Common;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The header of a section: the back button with its caption, the breadcrumbs and the section's commands.
    /// Back navigates back on the host screen's router unless a section replaces the command. Disposing it
    /// releases the section's commands.
    /// </summary>
    public class HeaderViewModel : ReactiveObject, IDisposable
    {
        private string _backText;
        private IEnumerable<string> _breadcrumbs;
        private CustomObservableCollection<CommandWrapper> _headerCommands = new CustomObservableCollection<CommandWrapper>();
        private ReactiveCommand<Unit, IRoutableViewModel> _backCommand;

        public HeaderViewModel(IScreen screen)
        {
            HostScreen = screen;
            BackCommandDefault = screen?.Router.NavigateBack;
            _backCommand = BackCommandDefault;
        }

        public IScreen HostScreen { get; }

        /// <summary>
        /// The router's own back command, for sections that replace <see cref="BackCommand"/> for a while.
        /// </summary>
        public ReactiveCommand<Unit, IRoutableViewModel> BackCommandDefault { get; }

        public ReactiveCommand<Unit, IRoutableViewModel> BackCommand
        {
            get => _backCommand;
            set => this.RaiseAndSetIfChanged(ref _backCommand, value);
        }

        public string BackText
        {
            get => _backText;
            set => this.RaiseAndSetIfChanged(ref _backText, value);
        }

        public IEnumerable<string> Breadcrumbs
        {
            get => _breadcrumbs;
            set => this.RaiseAndSetIfChanged(ref _breadcrumbs, value);
        }

        public CustomObservableCollection<CommandWrapper> HeaderCommands
        {
            get => _headerCommands;
            set => this.RaiseAndSetIfChanged(ref _headerCommands, value);
        }

        public void Dispose() => HeaderCommands?.Clear();
    }
}
