/*
 * Drives the localization through the Menu and play levels. A language request, sent to the
 * switcher or made through a settings popup, changes the current thread's UI culture. The
 * generated string properties then follow that culture, and objects in the scene get an
 * OnCultureChange message. The constructor and Dispose both set English, so each test starts and
 * ends in the same culture.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using i18n;
using UnityEngine;
using Xunit;

public class StringsTests : Play
{
    /// <summary>
    /// Counts the OnCultureChange messages it gets; it is created after the level loads, so it
    /// shows that the notice reaches objects added at run time.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public int changes;

        void OnCultureChange()
        {
            changes++;
        }
    }

    public StringsTests()
    {
        CultureManager.SetCulture(new CultureInfo("en"));
    }

    public override void Dispose()
    {
        CultureManager.SetCulture(new CultureInfo("en"));
        base.Dispose();
    }

    [Fact]
    public void LanguageSwitchesTheStringsAndTellsEveryObject()
    {
        Load("Menu");
        Frames(1);
        var listener = new GameObject("Label").AddComponent<Listener>();
        Assert.Equal("Coal", T.Coal);
        // A missing key gives null rather than an exception.
        Assert.Null(T.ResourceManager.GetString("No such key"));

        GameObject.Find("LangSwitcher").SendMessage("Language", "German");
        Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
        Assert.Equal("Kohle", T.Coal);
        Assert.Equal("Kugeln: 3  Schießpulver: 4", string.Format(T.Bullets_Counts, 3, 4));
        Assert.Equal(1, listener.changes);

        GameObject.Find("LangSwitcher").SendMessage("Language", "Klingon");
        // An unknown language name leaves the culture as it was.
        Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);

        Application.systemLanguage = SystemLanguage.English;
        GameObject.Find("LangSwitcher").SendMessage("Language", "Native");
        Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
        Assert.Equal("Coal", T.Coal);
        // The count rises by two over the Klingon and Native requests together, though only the
        // Native one changes the culture.
        Assert.Equal(3, listener.changes);
    }

    static string Text(string path)
    {
        return UI(path).GetComponent<UILabel>().text;
    }

    static UIPopupList Language(string page)
    {
        return UI(page + "/Language/Widget").GetComponent<UIPopupList>();
    }

    [Fact]
    public void LanguageChosenInEitherLevelHoldsInTheOtherAndAfterReopening()
    {
        Load("Menu");
        Frames(1);
        Assert.Equal("200 meters", Text("Settings Panel/View Distance/Value"));
        // Setting the popup's selection switches the culture at once and relabels the value in the
        // new language.
        Language("Settings Panel").selection = "German";
        Assert.Equal("200 Meter", Text("Settings Panel/View Distance/Value"));
        Load("PlayingMobile");
        Frames(1);
        Assert.Equal("German", Language("Misc Page").selection);
        Assert.Equal("100 Meter", Text("Graphics Page/Horizontal Distance/Value"));
        Language("Misc Page").selection = "English";
        Assert.Equal("100 meters", Text("Graphics Page/Horizontal Distance/Value"));
        Load("Menu");
        Frames(1);
        Assert.Equal("English", Language("Settings Panel").selection);
        Assert.Equal("200 meters", Text("Settings Panel/View Distance/Value"));
    }

    [Fact]
    public void AvailableCulturesAreThoseWithStrings()
    {
        // Sorted, so the comparison does not depend on the order the manager returns.
        Assert.Equal(new[] { "de", "en" }, CultureManager.GetAvailableCultures().Select(c => c.Name).OrderBy(n => n));
    }
}
