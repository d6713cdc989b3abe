/*
 * Builds the archery scene: a camera, an ArcheryGameManager with its tuning values, a target that
 * holds the aim, the two bound marks and three hidden previous-shot markers, three shot
 * indicators, round and points texts, a hidden high-score panel, a looping crowd source, and a
 * sound manager filled with placeholder clips. It then adds the shared number reader.
 */
using UnityEngine;

public static class ArcheryScene
{
    public static void Build()
    {
        Scenes.MainCamera();

        ArcheryGameManager game = Scenes.GameManager<ArcheryGameManager>();
        // Nine entries, one points requirement per round, rising by 2 from 10 to 26.
        game.pointsRequirement = new int[] { 10, 12, 14, 16, 18, 20, 22, 24, 26 };
        game.baseSpeed = 3;
        game.timeToShake = 1.5f;
        game.shakeMultiplier = 2;
        game.shakeFrequency = 10;
        game.maxY = 40;
        game.maxPitchChange = 0.1f;

        // the reticle sweeps between the two marks; the previous shots stay where they hit
        GameObject target = Scenes.Obj("Target");
        game.aim = Scenes.Image("Aim", target.transform).GetComponent<RectTransform>();
        game.aim.gameObject.AddComponent<Archery_Aim>();
        game.minXTransform = Scenes.Image("MinX", target.transform).GetComponent<RectTransform>();
        // The bounds are symmetric about the target's centre, 700 units apart in its local space.
        game.minXTransform.localPosition = new Vector3(-350, 0, 0);
        game.maxXTransform = Scenes.Image("MaxX", target.transform).GetComponent<RectTransform>();
        game.maxXTransform.localPosition = new Vector3(350, 0, 0);
        game.previousShots = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            game.previousShots[i] = Scenes.Image("PreviousShot" + i, target.transform).gameObject;
            // Three markers, all hidden at the start.
            game.previousShots[i].SetActive(false);
        }

        game.m_ShotsLeft = new SmoothColourChange[3];
        for (int i = 0; i < 3; i++)
        {
            game.m_ShotsLeft[i] = Scenes.Image("ShotLeft" + i).gameObject.AddComponent<SmoothColourChange>();
        }
        game.roundText = Scenes.Text("Round");
        game.requiredPointText = Scenes.Text("Points");
        // These objects make up the game's visible elements; the high-score panel is kept apart
        // and starts hidden.
        game.gameElements = new GameObject[] { target, game.roundText.gameObject, game.requiredPointText.gameObject,
            game.m_ShotsLeft[0].gameObject, game.m_ShotsLeft[1].gameObject, game.m_ShotsLeft[2].gameObject };

        game.highScoreObject = Scenes.Obj("HighScore");
        game.scoreText = Scenes.Text("HighScoreText", game.highScoreObject.transform);
        game.highScoreObject.SetActive(false);

        AudioSource crowd = Scenes.Add<AudioSource>("Crowd");
        crowd.clip = Scenes.Clip("chatter", 10f);
        crowd.loop = true;
        game.chatter = crowd.gameObject.AddComponent<ArcheryChatter>();

        ArcherySoundManager sounds = Scenes.Add<ArcherySoundManager>("SoundManager", "SoundManager");
        // The named arrays get 2, 2, 3, 2 and 2 clips, and every other null AudioClip field gets
        // one placeholder.
        Scenes.FillClips(sounds, ("boo", 2), ("cheerEggs", 2), ("hits", 3), ("miss", 2), ("missEggs", 2));

        HubScene.NumberReader();
    }
}
