/*
 * Serves localized strings from the project's resource manager through one shared instance, looked
 * up by key in a selectable culture. Changing the culture raises PropertyChanged with an empty
 * property name, so bound listeners re-read every indexed string. A culture can be set from the
 * language enum, from a raw code, or from any CultureInfo. A CultureInfo is mapped onto the enum
 * by exact name, then by language part alone, and falls back to en_US.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

using Sytaro.Core.Enums;
using Resx = Sytaro.Core.Properties.Resources;

namespace Sytaro.Core.Localization
{
    public class TranslationSource : INotifyPropertyChanged
    {
        private readonly System.Resources.ResourceManager resManager = Resx.ResourceManager;
        private static readonly TranslationSource instance = new TranslationSource();
#pragma warning disable S1450 // Private fields only used as local variables in methods should become local variables
        private CultureInfo _cultureInfo = null;
#pragma warning restore S1450 // Private fields only used as local variables in methods should become local variables

        public static TranslationSource Instance
        {
            get { return instance; }
        }

        public string this[string key]
        {
            // Until a culture is set this passes null, so the resource manager uses the thread's
            // current UI culture.
            get { return resManager.GetString(key, CurrentCulture); }
        }

        public virtual CultureInfo CurrentCulture
        {
            get { return _cultureInfo; }
            set
            {
                if (_cultureInfo != value)
                {
                    _cultureInfo = value;
                    var handlers = PropertyChanged;
                    if (handlers != null)
                        handlers(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }

        public void SetCultureInfo(AvailableLanguages language)
        {
            // Enum names use underscores where culture names use hyphens, so en_US becomes en-US.
            CurrentCulture = CultureInfo.GetCultureInfo(Enum.GetName(typeof(AvailableLanguages), language).Replace("_", "-"));
        }

        public void SetCultureInfoByCode(string languageCode)
        {
            CurrentCulture = CultureInfo.GetCultureInfo(languageCode);
        }

        public void SetCultureInfo(CultureInfo ci)
        {
            string originalCode = ci.Name.Replace("-", "_");

            if (Enum.TryParse(originalCode, true, out AvailableLanguages language))
            {
                SetCultureInfo(language);
            }
            else
            {
                bool success = false;

                foreach (AvailableLanguages lang in (AvailableLanguages[])Enum.GetValues(typeof(AvailableLanguages)))
                {
                    string[] test = lang.ToString().Split('_');

                    // Only the language part is compared, so de_AT picks the first enum member, in
                    // value order, whose name starts with de.
                    if (test[0] == originalCode.Split('_')[0])
                    {
                        success = true;
                        SetCultureInfo(lang);
                        break;
                    }
                }

                if (!success)
                    SetCultureInfo(AvailableLanguages.en_US);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
