/*
 * Event data carrying an Operator entity and an IsNew flag, both set by the constructor and
 * writable afterwards.
 */
using System;

namespace Sytaro.LandeLin.Support
{
    public class OperatorEventArgs : EventArgs
    {
        public OperatorEventArgs(Sytaro.Client.Entities.Operator o, bool isNew)
        {
            Operator = o;
            IsNew = isNew;
        }

        public Sytaro.Client.Entities.Operator Operator { get; set; }

        public bool IsNew { get; set; }
    }
}
