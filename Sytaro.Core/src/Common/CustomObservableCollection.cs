/*
 * Thin subclasses that add no behavior: a mutable observable collection that starts empty or
 * copies a sequence, and a read-only view over an ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sytaro.Core.Common
{
    /// <summary>
    /// Wraps the observablecollection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Default constructor for the CustomObservableCollection
        /// </summary>
        public CustomObservableCollection() 
        { 
        }

        public CustomObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }
    }

    public class SytaroReadOnlyReactiveListTemp<T> : ReadOnlyObservableCollection<T>
    {
        /// <summary>
        /// The view wraps the given list instead of copying it, so later changes to that list show
        /// through the view and raise its change notifications.
        /// </summary>
        public SytaroReadOnlyReactiveListTemp(ObservableCollection<T> list)
            : base(list)
        {
            
        }
    }
}
