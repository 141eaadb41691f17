// Stand-in for ReactiveUI.WPF's BooleanToVisibilityHint: the conversion hint that OneWayBind hands to
// BooleanToVisibilityTypeConverter.
using System;

namespace ReactiveUI
{
    /// <summary>
    /// How a bool becomes a Visibility: None shows on true, Inverse shows on false; UseHidden hides
    /// with Hidden instead of Collapsed.
    /// </summary>
    [Flags]
    public enum BooleanToVisibilityHint
    {
        None = 0,
        Inverse = 1 << 1,
        UseHidden = 1 << 2,
    }
}
