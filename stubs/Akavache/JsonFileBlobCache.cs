// Stand-in for Akavache's persistent caches: the entries of one cache are kept as JSON text in one file, written
// through on every change; a secure cache encrypts that file for the current user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// A blob cache stored in a JSON file.
    /// </summary>
    public class JsonFileBlobCache : ISecureBlobCache
    {
        private readonly object _gate = new object();
        private readonly string _path;
        private readonly bool _encrypted;
        private Dictionary<string, string> _entries;

        public JsonFileBlobCache(string path, bool encrypted)
        {
            _path = path ?? throw new ArgumentNullException(nameof(path));
            _encrypted = encrypted;
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            lock (_gate)
            {
                return Observable.Return<IEnumerable<string>>(Load().Keys.ToList());
            }
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (_gate)
            {
                if (Load().Remove(key))
                {
                    Save();
                }

                return Observable.Return(Unit.Default);
            }
        }

        public IObservable<Unit> Insert(string key, string json)
        {
            lock (_gate)
            {
                Load()[key] = json;
                Save();
                return Observable.Return(Unit.Default);
            }
        }

        public IObservable<string> Get(string key)
        {
            lock (_gate)
            {
                return Load().TryGetValue(key, out var json)
                    ? Observable.Return(json)
                    : Observable.Throw<string>(new KeyNotFoundException($"The key {key} is not in the cache."));
            }
        }

        private Dictionary<string, string> Load()
        {
            if (_entries != null)
            {
                return _entries;
            }

            _entries = new Dictionary<string, string>();
            if (File.Exists(_path))
            {
                var bytes = File.ReadAllBytes(_path);
                if (_encrypted)
                {
                    bytes = ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
                }

                _entries = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(bytes)) ?? _entries;
            }

            return _entries;
        }

        private void Save()
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(_entries, Formatting.Indented));
            if (_encrypted)
            {
                bytes = ProtectedData.Protect(bytes, null, DataProtectionScope.CurrentUser);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var temporary = _path + ".tmp";
            File.WriteAllBytes(temporary, bytes);
            if (File.Exists(_path))
            {
                File.Replace(temporary, _path, null);
            }
            else
            {
                File.Move(temporary, _path);
            }
        }
    }
}
