/*
 * Gives derived responses SafeGet, which runs a getter and returns default(T) when dynamic binding
 * throws RuntimeBinderException.
 */
using System;
using Ignite.SharpNetSH;
using Microsoft.CSharp.RuntimeBinder;

namespace Sytaro.Certificates
{
    public abstract class ResponseBase
    {
        protected T SafeGet<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (RuntimeBinderException)
            {
                return default(T);
            }
        }
    }
}
