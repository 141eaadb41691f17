using System.Collections.Generic;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// A view model shown as a tab of an edit screen; the screen's header shows its breadcrumbs and commands.
    /// </summary>
    public interface ITabViewModel
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        IEnumerable<CommandWrapper> HeaderCommands { get; }
    }
}
