/*
 * A named, switchable bundle of resources loaded from a URI into a ResourceDictionary.
 */
using System;
using System.Windows;

namespace Sytaro.LandeLin.Extensions.MahApps.Plugins
{
    public class Plugin
    {
        public ResourceDictionary Resources { get; private set; }
        public string Name { get; private set; }
        public bool IsActive { get; set; }

        public Plugin(string name, Uri resourceAddress, bool isActive)
        {
            if (name == null) throw new ArgumentException("name");
            if (resourceAddress == null) throw new ArgumentNullException("resourceAddress");
            Name = name;
            // Setting Source loads the dictionary at once, so a bad address fails here in the
            // constructor.
            Resources = new ResourceDictionary { Source = resourceAddress };
            IsActive = isActive;
        }
    }
}
