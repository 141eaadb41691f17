using System.Windows.Input;
using ReactiveUI;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// A command with the caption of the button that runs it, as shown in a header.
    /// </summary>
    public class CommandWrapper : ReactiveObject
    {
        private object _content;
        private ICommand _command;

        public object Content
        {
            get => _content;
            set => this.RaiseAndSetIfChanged(ref _content, value);
        }

        public ICommand Command
        {
            get => _command;
            set => this.RaiseAndSetIfChanged(ref _command, value);
        }
    }
}
