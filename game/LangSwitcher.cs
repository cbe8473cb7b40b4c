/*
 * Switches the i18n culture and tells every active GameObject to refresh. Language chooses either
 * the culture that matches the operating system language or one that matches a given English name.
 * It sets that culture through CultureManager, then broadcasts OnCultureChange so objects can
 * reload their text.
 */
using UnityEngine;
using System.Globalization;
using i18n;
using System.Threading;

public class LangSwitcher : MonoBehaviour
{

    CultureInfo GetNativeCulture()
    {
        string language = Application.systemLanguage.ToString();

        Debug.Log("The system language is " + Application.systemLanguage.ToString());
        return GetBestCulture(language);
    }

    CultureInfo GetBestCulture(string name)
    {
        foreach(CultureInfo culture in CultureManager.GetAvailableCultures())
        {
            Debug.Log("Available culture " + culture.EnglishName);
            // The match must be exact against EnglishName: SystemLanguage.German gives "German",
            // which matches the neutral German culture but not "German (Germany)".
            if(culture.EnglishName == name)
            {
                return culture;
            }
        }
        // With no match, the current UI culture is kept.
        return Thread.CurrentThread.CurrentUICulture;
    }

    void Language(string lang)
    {
        CultureInfo culture;
        if(lang == "Native")
        {
            culture = GetNativeCulture();
        }
        else
        {
            culture = GetBestCulture(lang);
        }
        Debug.Log("Using language " + culture.EnglishName);
        CultureManager.SetCulture(culture);

        RefreshObjects();
    }
    //not in use
    void LogAvailableCultures()
    {
        foreach(CultureInfo culture in CultureManager.GetAvailableCultures())
        {
            Debug.Log("Available culture " + culture.DisplayName);
        }
    }

    void RefreshObjects()
    {
        Debug.Log("refreshing game object");
        GameObject[] array = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (GameObject gameObject in array)
        {
            // DontRequireReceiver skips objects that have no OnCultureChange handler without
            // raising an error.
            gameObject.SendMessage("OnCultureChange",SendMessageOptions.DontRequireReceiver);
        }
    }
}
