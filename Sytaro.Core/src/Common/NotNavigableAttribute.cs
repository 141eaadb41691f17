/*
 * Marker attribute with no members, usable only on properties.
 */
using System;

namespace Sytaro.Core.Common
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NotNavigableAttribute : Attribute
    {
    }
}
