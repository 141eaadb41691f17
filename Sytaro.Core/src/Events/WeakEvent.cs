using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sytaro.Core.Events
{
    /// <summary>
    /// A list of event handlers that does not keep their owners alive: a handler whose owner has
    /// been collected is dropped at the next Raise.
    /// </summary>
    public class WeakEvent<THandler> where THandler : class
    {
        private class Entry
        {
            public WeakReference Target;
            public MethodInfo Method;
            public bool IsStatic;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void Add(THandler handler)
        {
            if (!(handler is Delegate d))
                return;
            lock (_entries)
            {
                foreach (var single in d.GetInvocationList())
                    _entries.Add(new Entry { Target = new WeakReference(single.Target), Method = single.Method, IsStatic = single.Target == null });
            }
        }

        public void Remove(THandler handler)
        {
            if (!(handler is Delegate d))
                return;
            lock (_entries)
            {
                foreach (var single in d.GetInvocationList())
                {
                    var index = _entries.FindIndex(e => e.Method == single.Method && (e.IsStatic || ReferenceEquals(e.Target.Target, single.Target)));
                    if (index >= 0)
                        _entries.RemoveAt(index);
                }
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            List<KeyValuePair<object, MethodInfo>> live;
            lock (_entries)
            {
                _entries.RemoveAll(x => !x.IsStatic && !x.Target.IsAlive);
                live = _entries.Select(x => new KeyValuePair<object, MethodInfo>(x.Target.Target, x.Method)).ToList();
            }
            foreach (var handler in live)
            {
                if (handler.Key == null && !handler.Value.IsStatic)
                    continue;
                handler.Value.Invoke(handler.Key, new object[] { sender, e });
            }
        }
    }
}
