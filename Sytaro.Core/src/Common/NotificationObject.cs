/*
 * Base class for INotifyPropertyChanged that keeps at most one subscription per handler. The
 * custom add accessor checks a list of subscribers before combining the delegate, so a handler
 * added twice still runs once per change. Derived classes raise the event either by name or with a
 * lambda that names the property.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using Sytaro.Core.Utils;

namespace Sytaro.Core.Common
{
    public class NotificationObject : INotifyPropertyChanged
    {
        private event PropertyChangedEventHandler _PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Delegate equality treats the same method on the same target as a duplicate, so
                // adding it a second time does nothing.
                if (!this._PropertyChangedSubscribers.Contains(value))
                {
                    this._PropertyChangedEvent += value;
                    this._PropertyChangedSubscribers.Add(value);
                }
            }
            remove
            {
                // Removal runs unconditionally; removing a handler that was never added leaves
                // both the event and the list unchanged.
                this._PropertyChangedEvent -= value;
                this._PropertyChangedSubscribers.Remove(value);
            }
        }
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // The event is null while nobody is subscribed, so no event args are created in that
            // case.
            if (this._PropertyChangedEvent != null)
                this._PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            string propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Mirrors the handlers combined into _PropertyChangedEvent. The add accessor reads it to
        /// reject duplicates, so both must change together.
        /// </summary>
        protected List<PropertyChangedEventHandler> _PropertyChangedSubscribers
            = new List<PropertyChangedEventHandler>();

    }
}
