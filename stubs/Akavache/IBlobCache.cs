// Stand-in for Akavache's IBlobCache: a persistent key-value store of serialized objects.
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Akavache
{
    /// <summary>
    /// A key-value store. Every call does its work at once; the observable it returns carries the outcome.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<IEnumerable<string>> GetAllKeys();

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> Insert(string key, string json);

        IObservable<string> Get(string key);
    }
}
