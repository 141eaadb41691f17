/*
 * Change tracking: an own dirty flag, a broader check, collecting dirty objects, and clearing all
 * of them.
 */
using System.Collections.Generic;

namespace Sytaro.Core.Contracts
{
    public interface IDirtyCapable
    {
        bool IsDirty { get; }
        bool IsAnythingDirty();
        List<IDirtyCapable> GetDirtyObjects();
        void CleanAll();
    }
}
