// Stand-in for ReactiveUI.WPF's change notification for dependency properties, so that two-way view bindings
// (this.Bind) see edits made in WPF controls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace ReactiveUI
{
    /// <summary>
    /// Observes a dependency property of a DependencyObject through its property descriptor.
    /// </summary>
    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
        {
            if (beforeChanged || !typeof(DependencyObject).IsAssignableFrom(type))
            {
                return 0;
            }

            return FindDependencyProperty(type, propertyName) is null ? 0 : 4;
        }

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            if (sender is null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            var type = sender.GetType();
            var property = FindDependencyProperty(type, propertyName)
                ?? throw new ArgumentException($"{type.FullName} has no dependency property {propertyName}.");
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, type);

            return Observable.Create<IObservedChange<object, object>>(observer =>
            {
                EventHandler handler = (s, e) => observer.OnNext(new ObservedChange<object, object>(sender, expression, default));
                descriptor.AddValueChanged(sender, handler);
                return () => descriptor.RemoveValueChanged(sender, handler);
            });
        }

        private static DependencyProperty FindDependencyProperty(Type type, string propertyName)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var field = current.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                if (field?.GetValue(null) is DependencyProperty property)
                {
                    return property;
                }
            }

            return null;
        }
    }
}
