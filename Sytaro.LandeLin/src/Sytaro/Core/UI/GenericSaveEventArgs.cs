using System;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// The result of a save: the saved object, whether it was new, whether the save went ahead, its status and
    /// any exception.
    /// </summary>
    public class GenericSaveEventArgs : EventArgs
    {
        public GenericSaveEventArgs()
        {
        }

        public GenericSaveEventArgs(object savedObject, bool isNew = false)
        {
            SavedObject = savedObject;
            IsNew = isNew;
        }

        public object SavedObject { get; set; }

        public bool IsNew { get; set; }

        public bool IsValid { get; set; } = true;

        public GenericSaveStatus Status { get; set; } = GenericSaveStatus.SAVE;

        public Exception Exception { get; set; }

        /// <summary>
        /// Why the object was not valid, where a save checks it.
        /// </summary>
        public object ValidationResult { get; set; }
    }
}
