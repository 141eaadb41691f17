using System;
using System.ComponentModel;
using System.Resources;

namespace Sytaro.Core.Localization
{
    /// <summary>
    /// A description read from the resource class in the current UI culture; the key itself when
    /// the resources hold no text for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly ResourceManager _resourceManager;
        private readonly string _resourceKey;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                var description = _resourceManager.GetString(_resourceKey);
                return string.IsNullOrWhiteSpace(description) ? _resourceKey : description;
            }
        }
    }
}
