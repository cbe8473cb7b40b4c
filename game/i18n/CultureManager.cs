namespace i18n
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Resources;
    using System.Threading;

    /// <summary>Class CultureManager. Provides functionality to support choosing the user interface culture.</summary>
    public class CultureManager
    {
        /// <summary>Returns a list of the available cultures (Cultures for which there are resource files available).</summary>
        public static List<CultureInfo> GetAvailableCultures()
        {
            var result = new List<CultureInfo>();

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                ResourceSet rs = T.ResourceManager.GetResourceSet(culture, true, false);
                if (rs != null && culture != CultureInfo.InvariantCulture)
                {
                    result.Add(culture);
                }
            }

            return result;
        }

        /// <summary>Sets the current culture to the specified culture (for all resources).</summary>
        public static void SetCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
