// The level builders: each creates its level's objects and components in code and sets the
// references the inspector would hold, as the missing scene files would. Each part of the game
// adds its objects to the level in its own file.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Levels.Add("Menu", Menu);
        Levels.Add("PlayingMobile", PlayingMobile);
        Levels.Add("Exit", Exit);
    }

    public static void Menu()
    {
        new GameObject("LangSwitcher").AddComponent<LangSwitcher>();
    }

    public static void PlayingMobile()
    {
        new GameObject("LangSwitcher").AddComponent<LangSwitcher>();
    }

    public static void Exit()
    {
    }
}
