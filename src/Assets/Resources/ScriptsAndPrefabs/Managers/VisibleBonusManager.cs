public static class VisibleBonusManager
{
    //true while a game may still earn its double score (played without the visual aids)
    public static bool[] VisibleBonusFlag
    {
        get { return SaveLoadManager._instance.visibleBonusFlag; }
    }

    public static void ResetBonus(SaveLoadManager.Games game)
    {
        VisibleBonusFlag[(int)game] = true;
    }

    //turning the visual aids on during a game loses its bonus
    public static void ManageBonus()
    {
        ScreenManager screens = ScreenManager.Instance();
        if (SettingsManager.settings.visible && screens.inGame)
        {
            VisibleBonusFlag[System.Array.IndexOf(screens.games, screens.currentScreen)] = false;
        }
    }
}
