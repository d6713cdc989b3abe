using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HuntScene
{
    public static void Build()
    {
        Scenes.MainCamera();

        // source [1] plays the bow; the beep ticks on its own source
        Hunt game = Scenes.GameManager<Hunt>("Hunt");
        // both AudioSources are added before anything else so the game object has a source at
        // index [1]
        game.gameObject.AddComponent<AudioSource>();
        game.gameObject.AddComponent<AudioSource>();
        game.beep = Scenes.Add<AudioSource>("Beep");
        game.locationBeeps = new AudioClip[] { Scenes.Clip("locationBeeps0", 0.1f), Scenes.Clip("locationBeeps1", 0.1f) };
        game.soundFX = Named("SFX");
        Scenes.FillClips(game, ("arrowFly", 2));

        game.target = Scenes.Add<TargetController>("Target");
        game.target.gameObject.AddComponent<AudioSource>();
        game.target.hunt = game;
        game.target.speeds = new float[] { 1f, 0.8f, 1.2f, 1.4f, 1.6f, 1.4f, 1.8f, 2f, 1.6f, 2f };
        Scenes.FillClips(game.target, ("animalSounds", 10), ("killSounds", 10));

        // one marker per shot, from ShotLeft0 to ShotLeft2
        game.m_ShotsLeft = new SmoothColourChange[3];
        for (int i = 0; i < 3; i++)
        {
            game.m_ShotsLeft[i] = Scenes.Image("ShotLeft" + i).gameObject.AddComponent<SmoothColourChange>();
        }
        game.highScoreObject = Scenes.Obj("HighScore");
        game.highScoreText = Scenes.Text("HighScoreText", game.highScoreObject.transform);

        Scenes.Add<HuntSoundManager>("SoundManager", "SoundManager").gameAudioClips = Named("SOUNDS");
        HubScene.NumberReader();
    }

    // clips named and ordered as Hunt's own list of them
    static AudioClip[] Named(string list)
    {
        // Enum.GetNames lists names in value order, so clip i matches enum value i; MAX_COUNT
        // counts the entries and is not a clip. Throws if Hunt has no non-public nested type with
        // that name
        return Enum.GetNames(typeof(Hunt).GetNestedType(list, BindingFlags.NonPublic)).Where(name => name != "MAX_COUNT").Select(name => Scenes.Clip(name)).ToArray();
    }
}
