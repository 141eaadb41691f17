using System.ComponentModel;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Base of the client entities whose server counterparts derive from EntityBase. It raises
    /// ReactiveUI change notifications as ReactiveObject does, and, like EntityBase, keeps shared and
    /// cyclic references on the wire (IsReference), which a ReactiveObject data contract cannot.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ReactiveEntityBase : IReactiveObject
    {
        private PropertyChangingEventHandler _propertyChanging;
        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangingEventHandler PropertyChanging
        {
            add { this.SubscribePropertyChangingEvents(); _propertyChanging += value; }
            remove { _propertyChanging -= value; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.SubscribePropertyChangedEvents(); _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => _propertyChanging?.Invoke(this, args);

        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => _propertyChanged?.Invoke(this, args);
    }
}
