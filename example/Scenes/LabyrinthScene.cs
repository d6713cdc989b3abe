/*
 * Builds the labyrinth scene: a Labyrinth manager that imports its audio from the Labyrinth XML,
 * with placeholders for its other clips. It adds the paint, generator, save and input components,
 * the walk, wall, music and ding sources, a looping fading guide panned right, a high-score text
 * and the number reader.
 */
using UnityEngine;

public static class LabyrinthScene
{
    public static void Build()
    {
        Scenes.MainCamera();

        Labyrinth game = Scenes.GameManager<Labyrinth>();
        game.XML = "Labyrinth";
        // The import runs before FillClips, which fills only AudioClip fields still null, so
        // imported single clips are kept; the arrays listed below are replaced either way.
        game.ImportAudioFile();
        game.footSteps = new AudioClip[4];
        for (int i = 0; i < game.footSteps.Length; i++)
        {
            game.footSteps[i] = Scenes.Clip("footSteps" + i, 0.5f);
        }
        Scenes.FillClips(game, ("wallBonk", 3), ("ambience", 3), ("doors", 3), ("spookySfx", 2), ("roomSounds", 3));

        // rooms are drawn 5 units apart
        game.paintScript = game.gameObject.AddComponent<LabyrinthPaintScript>();
        // A distance of 5 goes to the paint script.
        game.paintScript.distance = 5;
        game.genScript = game.gameObject.AddComponent<RandomGeneratorScript>();
        game.labyrinthSave = game.gameObject.AddComponent<LabyrinthSaveDungeon>();
        game.input = game.gameObject.AddComponent<LabyrinthInput>();

        game.walkSource = Scenes.Add<AudioSource>("WalkSource");
        game.wallSource = Scenes.Add<AudioSource>("WallSource");
        game.musicSource = Scenes.Add<AudioSource>("MusicSource");
        game.musicSource.clip = Scenes.Clip("exitMusic");
        game.musicSource.loop = true;
        game.dingSource = Scenes.Add<AudioSource>("DingSource");
        game.dingSource.clip = game.skipSound;

        // the guide sound comes from the east, where the tutorial's passage is
        AudioSource guide = Scenes.Add<AudioSource>("FadingGuide");
        // Reads index 42 of gameAudioClips, so the import must have produced at least 43 clips.
        guide.clip = game.gameAudioClips[42];
        guide.panStereo = 1;
        guide.loop = true;
        game.fadingGuide = guide.gameObject.AddComponent<FadingGuide>();

        game.highScoreObject = Scenes.Obj("HighScore");
        game.highScoreText = Scenes.Text("HighScoreText", game.highScoreObject.transform);

        HubScene.NumberReader();
    }
}
