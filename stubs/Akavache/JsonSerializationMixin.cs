// Stand-in for Akavache's object calls on a blob cache: objects are stored as their JSON.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Stores and reads objects in a blob cache.
    /// </summary>
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value) =>
            blobCache.Insert(key, JsonConvert.SerializeObject(value));

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key) =>
            blobCache.Get(key).Select(JsonConvert.DeserializeObject<T>);

        /// <summary>
        /// Returns the object stored under <paramref name="key"/>; when there is none, stores and returns the one
        /// that <paramref name="fetchFunc"/> makes.
        /// </summary>
        public static IObservable<T> GetOrCreateObject<T>(this IBlobCache blobCache, string key, Func<T> fetchFunc) =>
            blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ =>
            {
                var value = fetchFunc();
                return blobCache.InsertObject(key, value).Select(__ => value);
            });
    }
}
