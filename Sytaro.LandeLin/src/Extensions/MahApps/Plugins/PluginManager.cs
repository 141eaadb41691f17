/*
 * Keeps one static, process-wide list of named plugins, each carrying its own ResourceDictionary.
 * AddPlugin registers a plugin under a name unique without regard to case. ActivatePlugin and
 * DeactivatePlugin only flip IsActive flags. ApplyPluginChanges then adds or removes each plugin's
 * dictionary in the application's merged dictionaries to match those flags, so flag changes have
 * no visible effect until it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Sytaro.LandeLin.Extensions.MahApps.Plugins
{
    public static class PluginManager
    {
        /// <summary>
        /// Created on first read of AllPlugins; within this class only AddPlugin adds to it.
        /// </summary>
        private static IList<Plugin> _allPlugins;

        public static IEnumerable<Plugin> AllPlugins
        {
            get
            {
                if (_allPlugins == null)
                    _allPlugins = new List<Plugin>();

                return _allPlugins;
            }
        }
        /// <summary>
        /// Lazy queries over the live list, so they reflect flag changes made after they were
        /// obtained.
        /// </summary>
        public static IEnumerable<Plugin> ActivePlugins { get { return AllPlugins.Where(p => p.IsActive); } }
        public static IEnumerable<Plugin> DeactivedPlugins { get { return AllPlugins.Where(p => !p.IsActive); } }

        public static bool AddPlugin(string name, Uri resourceAddress, bool isActive)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (resourceAddress == null) throw new ArgumentNullException("resourceAddress");
            // GetPlugin reads AllPlugins, which creates the list, so _allPlugins is non-null for
            // the Add below. Names match ignoring case under the invariant culture: with "Dark"
            // present, adding "dark" returns false.
            bool isNameExists = GetPlugin(name) != null;
            if (isNameExists)
            {
                return false;
            }
            _allPlugins.Add(new Plugin(name, resourceAddress, isActive));

            return true;
        }

        public static Plugin GetPlugin(string pluginName)
        {
            if (pluginName == null)
                throw new ArgumentNullException("pluginName");
            if (AllPlugins != null)
                return AllPlugins.FirstOrDefault(x => x.Name.Equals(pluginName, StringComparison.InvariantCultureIgnoreCase));
            return null;
        }

        /// <summary>
        /// Update Application resources (based on isActive flag)
        /// </summary>
        public static void ApplyPluginChanges(Application app)
        {
            if (AllPlugins == null)
                throw new Exception("No added plugins to apply");
            foreach (var plg in AllPlugins)
            {
                // Contains looks for this plugin's own dictionary instance, so an equal dictionary
                // merged by other code is not recognised.
                bool isApplied = app.Resources.MergedDictionaries.Contains(plg.Resources);
                // Only the two mismatched cases change anything; an applied active plugin or an
                // unapplied inactive one is left as it is.
                if (isApplied && !plg.IsActive)
                {
                    app.Resources.MergedDictionaries.Remove(plg.Resources);
                }
                if (!isApplied && plg.IsActive)
                    app.Resources.MergedDictionaries.Add(plg.Resources);
            }
        }

        /// <summary>
        /// Copies every entry of newRd into oldRd, replacing the value under any key already
        /// present, with the edits wrapped in BeginInit and EndInit.
        /// </summary>
        private static void ApplyResourceDictionary(ResourceDictionary newRd, ResourceDictionary oldRd)
        {
            oldRd.BeginInit();
            foreach (DictionaryEntry d in newRd)
            {
                if (oldRd.Contains(d.Key))
                    oldRd.Remove(d.Key);
                oldRd.Add(d.Key, d.Value);
            }
            oldRd.EndInit();
        }

        public static bool DeactivatePlugin(string pluginName)
        {
            if (pluginName == null)
                throw new ArgumentNullException("pluginName");
            if (AllPlugins != null)
            {
                var plgs = AllPlugins.Where(p => p.Name.Equals(pluginName, StringComparison.InvariantCultureIgnoreCase));
                // Count() runs the query and the foreach runs it again; since AddPlugin rejects
                // names already present, at most one plugin matches.
                if (plgs.Count() == 0)
                    return false;
                foreach (var plg in plgs)
                {
                    // Only the flag changes here; application resources follow on the next
                    // ApplyPluginChanges.
                    plg.IsActive = false;
                }
                return true;
            }
            return false;
        }

        public static bool ActivatePlugin(string pluginName)
        {
            if (pluginName == null)
                throw new ArgumentNullException("pluginName");
            if (AllPlugins != null)
            {
                var plgs = AllPlugins.Where(p => p.Name.Equals(pluginName, StringComparison.InvariantCultureIgnoreCase));
                if (plgs.Count() == 0)
                    return false;
                foreach (var plg in plgs)
                {
                    plg.IsActive = true;
                }
                return true;
            }
            return false;
        }
    }
}
