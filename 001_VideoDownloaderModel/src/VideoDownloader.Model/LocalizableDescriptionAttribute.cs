/*
 * Description attribute reading its text by key from the static ResourceManager, which must be set
 * before any instance is built.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace VideoDownloader.Model
{
    [Serializable]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public static ResourceManager ResourceManager { get; set; }

        public LocalizableDescriptionAttribute(string resourceKey)
            : base(ResourceManager.GetString(resourceKey)) { }
    }
}
