// Stand-in for ReactiveUI.WPF's bool/Visibility binding converter, registered by Registrations.
using System;
using System.Windows;

namespace ReactiveUI
{
    /// <summary>
    /// Converts bool to Visibility and back for the view bindings, honouring a
    /// <see cref="BooleanToVisibilityHint"/> given as the conversion hint.
    /// </summary>
    public class BooleanToVisibilityTypeConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            if ((fromType == typeof(bool) || fromType == typeof(bool?)) && toType == typeof(Visibility))
            {
                return 10;
            }

            if (fromType == typeof(Visibility) && (toType == typeof(bool) || toType == typeof(bool?)))
            {
                return 10;
            }

            return 0;
        }

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            var hint = conversionHint is BooleanToVisibilityHint h ? h : BooleanToVisibilityHint.None;
            var inverse = (hint & BooleanToVisibilityHint.Inverse) != 0;

            if (toType == typeof(Visibility))
            {
                var value = from is bool b && b;
                if (inverse)
                {
                    value = !value;
                }

                var hidden = (hint & BooleanToVisibilityHint.UseHidden) != 0 ? Visibility.Hidden : Visibility.Collapsed;
                result = value ? Visibility.Visible : hidden;
                return true;
            }

            if (from is Visibility visibility)
            {
                var visible = visibility == Visibility.Visible;
                result = inverse ? !visible : visible;
                return true;
            }

            result = null;
            return false;
        }
    }
}
