/*
 * TypeName gives the enum member's name for Type, or null when the value is undefined.
 */
using System;

namespace Sytaro.Core.Common
{
    public class RemoteDoorBatch
    {
        public RemoteDoorBatchType Type { get; set; }
        public string TypeName => Enum.GetName(typeof(RemoteDoorBatchType), Type);
    }
}
