/*
 * Builds the slot machine scene: an SM_GameManager with placeholder ambience and lever clips, slot
 * sounds, a voice and a win-rate manager, and the bet, spin, lever, win and stop sources. It adds
 * three reels of three SM_Slot images, where each reel's slots share that reel's AudioSource, the
 * slot sounds and a five-colour setting. Then it adds a sound manager over all eight sources, the
 * bet and money texts, the arrows, the high-score text, the winnings display prefab and the number
 * reader.
 */
using UnityEngine;
using UnityEngine.UI;

public static class SlotMachineScene
{
    public static void Build()
    {
        Scenes.MainCamera();

        SM_GameManager game = Scenes.GameManager<SM_GameManager>();
        Scenes.FillClips(game, ("ambiences", 1), ("leverAudios", 3));
        game.sounds = Scenes.Add<SM_SlotSounds>("SlotSounds");
        Scenes.FillClips(game.sounds, ("winSounds", 3));
        Scenes.FillClips(Scenes.Add<SM_VoiceManager>("Voice", "Voice"), ("changingBet", 6), ("milestones", 5), ("fallingCoins", 4), ("eggs", 1));
        Scenes.Add<SM_WinRate>("WinManager", "WinManager");

        game.betAudio = Scenes.Add<AudioSource>("BetAudio");
        game.spinAudio = Scenes.Add<AudioSource>("SpinAudio");
        game.spinAudio.loop = true;
        game.leverAudio = Scenes.Add<AudioSource>("LeverAudio");
        // FillClips has already made leverAudios, so index 0 exists here.
        game.leverAudio.clip = game.leverAudios[0];
        game.winAudio = Scenes.Add<AudioSource>("WinAudio");
        game.stopAudio = Scenes.Add<AudioSource>("StopAudio");

        // three reels of three symbols, [1] is the middle row
        SM_ColorSetting colours = Scenes.Add<SM_ColorSetting>("SlotColours");
        // The five colours A to E are red, yellow, green, blue and magenta.
        colours.A = new Color(1, 0, 0);
        colours.B = new Color(1, 1, 0);
        colours.C = new Color(0, 1, 0);
        colours.D = new Color(0, 0, 1);
        colours.E = new Color(1, 0, 1);
        GameObject reels = Scenes.Obj("Reels");
        string[] names = { "Left", "Middle", "Right" };
        SM_Slot[][] slots = new SM_Slot[3][];
        AudioSource[] reelAudios = new AudioSource[3];
        for (int r = 0; r < 3; r++)
        {
            GameObject reel = Scenes.Obj(names[r] + "Reel", null, reels.transform);
            // One AudioSource per reel, shared by that reel's three slots.
            reelAudios[r] = reel.AddComponent<AudioSource>();
            slots[r] = new SM_Slot[3];
            for (int i = 0; i < 3; i++)
            {
                Image image = Scenes.Image(names[r] + "Slot" + i, reel.transform);
                slots[r][i] = image.gameObject.AddComponent<SM_Slot>();
                slots[r][i].image = image;
                slots[r][i].source = reelAudios[r];
                slots[r][i].sounds = game.sounds;
                slots[r][i].colours = colours;
            }
        }
        game.leftSlots = slots[0];
        game.middleSlots = slots[1];
        game.rightSlots = slots[2];

        game.sfx = game.gameObject.AddComponent<SM_SoundManager>();
        // Eight sources in a fixed order: the five game sources, then the left, middle and right
        // reels.
        game.sfx.sources = new AudioSource[] { game.betAudio, game.spinAudio, game.leverAudio, game.winAudio, game.stopAudio,
            reelAudios[0], reelAudios[1], reelAudios[2] };

        game.betText = Scenes.Text("Bet");
        game.moneyText = Scenes.Text("Money");
        game.slotArrows = new Image[] { Scenes.Image("LeftArrow"), Scenes.Image("RightArrow") };
        game.gameElements = new GameObject[] { reels, game.betText.gameObject, game.moneyText.gameObject,
            game.slotArrows[0].gameObject, game.slotArrows[1].gameObject };

        game.highScoreObject = Scenes.Obj("HighScore");
        game.highScoreText = Scenes.Text("HighScoreText", game.highScoreObject.transform);

        game.m_Holder = Scenes.Obj("WinningsHolder").AddComponent<RectTransform>();
        Text winnings = Scenes.Text("WinningsDisplay");
        // The prefab is made from the WinningsDisplay object, and the SM_WinningsDisplay added to
        // it gets the winnings Text created above.
        game.m_WinningsDisplayPrefab = StandIn.Host.Prefab(winnings.gameObject);
        game.m_WinningsDisplayPrefab.AddComponent<SM_WinningsDisplay>().winningsText = winnings;

        HubScene.NumberReader();
    }
}
