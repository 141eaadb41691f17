using System.Collections.Generic;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a lock mode setting, offering only the lock modes given.
    /// </summary>
    public class LockModeWithDefaultViewModel : ReactiveObject
    {
        public LockModeWithDefaultViewModel(LockModeWithDefault item, List<LockMode> filteredLockModes)
        {
            Item = item;
            FilteredLockModes = filteredLockModes;
        }

        public LockModeWithDefault Item { get; }

        public List<LockMode> FilteredLockModes { get; }
    }
}
