/*
 * Pairs a display title with a ReactiveUI command, both freely settable.
 */
using ReactiveUI;

public class TitledCommands
{
    public string Title { get; set; }
    public IReactiveCommand Command { get; set; }
}
