/*
 * Sets the culture for both the resource lookups and the current UI culture through the one shared
 * Current instance. A name that is not a predefined culture changes nothing and returns false.
 */
using System.Globalization;

namespace Launcher
{
    /// <summary>
    /// Properties.Resources が読むカルチャを切り替える
    /// </summary>
    public class ResourceService
    {
        public static ResourceService Current { get; } = new ResourceService();

        public bool ChangeCulture(string name)
        {
            CultureInfo culture;
            try
            {
                // With predefinedOnly set, an unknown name throws CultureNotFoundException instead
                // of producing a custom culture.
                culture = CultureInfo.GetCultureInfo(name, predefinedOnly: true);
            }
            catch (CultureNotFoundException)
            {
                return false;
            }

            Properties.Resources.Culture = culture;
            CultureInfo.CurrentUICulture = culture;
            return true;
        }

        public string GetCurrentCultureName()
        {
            return CultureInfo.CurrentUICulture.Name;
        }
    }
}
