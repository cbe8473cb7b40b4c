/*
 * Serves the game's localized strings through static properties. Each property passes its own key
 * to Get, which looks the key up for the current UI culture in one shared ResourceManager. That
 * manager is built the first time it is read and reused after that.
 */
namespace i18n
{
    using System.Globalization;
    using System.Resources;

    /// <summary>Class T. The game's strings, read from T.resx (English, the neutral set) and its translations (T.de.resx) for the current UI culture.</summary>
    public class T
    {
        private static ResourceManager resourceManager;

        /// <summary>The resource manager over the strings; GetString gives null for a key it lacks.</summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name "i18n.T" must match the name of the embedded T.resx resource
                    // in this assembly; if it does not, a lookup throws
                    // MissingManifestResourceException.
                    resourceManager = new ResourceManager("i18n.T", typeof(T).Assembly);
                }

                return resourceManager;
            }
        }

        private static string Get(string key)
        {
            // The culture is read again on every call, so a change of UI culture shows on the next
            // property read. Missing entries fall back along the culture chain: a de-AT UI tries
            // de-AT, then de, then the neutral English set.
            return ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Each property's key is spelled exactly as its name; a key that is absent from every set
        /// gives null.
        /// </summary>
        public static string WorldExist { get { return Get("WorldExist"); } }
        public static string Loading_Lable { get { return Get("Loading_Lable"); } }
        public static string Saving_Lable { get { return Get("Saving_Lable"); } }
        public static string Coal { get { return Get("Coal"); } }
        public static string Arrows { get { return Get("Arrows"); } }
        /// <summary>A format: {0} bullets, {1} gunpowder.</summary>
        public static string Bullets_Counts { get { return Get("Bullets_Counts"); } }
        public static string Mana_Warning_Lable { get { return Get("Mana_Warning_Lable"); } }
        public static string EarthQuake_Warning_Lable { get { return Get("EarthQuake_Warning_Lable"); } }
        public static string Level { get { return Get("Level"); } }
        public static string Experience { get { return Get("Experience"); } }
        public static string Health { get { return Get("Health"); } }
        public static string Breath { get { return Get("Breath"); } }
        public static string Mana { get { return Get("Mana"); } }
        public static string Fly_Speed { get { return Get("Fly_Speed"); } }
        public static string Sword_Damage { get { return Get("Sword_Damage"); } }
        public static string Magic_Damage { get { return Get("Magic_Damage"); } }
        public static string Arrow_Damage { get { return Get("Arrow_Damage"); } }
        public static string Skill_Points { get { return Get("Skill_Points"); } }
        public static string Loot_Distance { get { return Get("Loot_Distance"); } }
        public static string Walk_Speed { get { return Get("Walk_Speed"); } }
        public static string Bow_Shoot_Force { get { return Get("Bow_Shoot_Force"); } }
        public static string Days_Passed { get { return Get("Days_Passed"); } }
        public static string Click_For_Hint { get { return Get("Click_For_Hint"); } }
    }
}
