/*
 * A LockType value paired with display text, raising a change notification for each so bound views
 * refresh when either is set.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.ComponentModel;
    using ReactiveUI;

    public class LockTypeKeyValuePair : ReactiveUI.ReactiveObject
    {
        private Sytaro.Core.Enums.LockType _key;
        private string _description;
        public Sytaro.Core.Enums.LockType Key
        {
            get
            {
                return _key;
            }

            set
            {
                // Notifies only when the new value differs from the stored one.
                this.RaiseAndSetIfChanged(ref _key, value, nameof(Key));
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _description, value, nameof(Description));
            }
        }
    }
}
