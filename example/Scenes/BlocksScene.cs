/*
 * Builds the blocks scene: ten lines of four BG_Blocks under a board, where each block knows its x
 * and y. It adds four looping warning sources spread across the stereo field, the block, echo,
 * drop and clear sources, score and level texts, a hidden high-score panel and a sound manager
 * with placeholder clips, then the shared number reader.
 */
using UnityEngine;

public static class BlocksScene
{
    public static void Build()
    {
        Camera camera = Scenes.MainCamera();

        BG_GameManager game = Scenes.GameManager<BG_GameManager>();
        game.gameObject.AddComponent<AudioSource>();
        game.audioListeningCamera = camera;
        // Starts at level 1, matching the Level 1 text set below.
        game.level = 1;
        game.levelIncrease = 0.1f;
        game.fastestFallingInterval = 0.3f;

        // 10 lines of 4 blocks, line 0 at the bottom
        GameObject board = Scenes.Obj("Board");
        game.lines = new BG_Lines[10];
        for (int y = 0; y < game.lines.Length; y++)
        {
            game.lines[y] = Scenes.Obj("Line" + y, null, board.transform).AddComponent<BG_Lines>();
            game.lines[y].blocks = new BG_Blocks[4];
            for (int x = 0; x < 4; x++)
            {
                BG_Blocks block = Scenes.Obj("Block" + y + "_" + x, null, game.lines[y].transform).AddComponent<BG_Blocks>();
                block.x = x;
                block.y = y;
                game.lines[y].blocks[x] = block;
            }
        }

        game.warningSounds = new AudioSource[4];
        for (int i = 0; i < 4; i++)
        {
            game.warningSounds[i] = Scenes.Add<AudioSource>("Warning" + i);
            game.warningSounds[i].clip = Scenes.Clip("warning");
            game.warningSounds[i].loop = true;
            // Pan runs -1, -0.34, 0.32 and 0.98 for indices 0 to 3, from left to right.
            game.warningSounds[i].panStereo = -1f + 0.66f * i;
        }
        game.blockSoundSource = Scenes.Add<AudioSource>("BlockSound");
        game.echoeSource = Scenes.Add<AudioSource>("EchoSound");
        game.blockDropSource = Scenes.Add<AudioSource>("BlockDrop");
        game.clearSource = Scenes.Add<AudioSource>("ClearSound");

        game.scoreText = Scenes.Text("Score");
        game.scoreText.text = "Score: 0";
        game.levelText = Scenes.Text("Level");
        game.levelText.text = "Level 1";
        // The board and the two texts make up the game's visible elements; the high-score panel is
        // kept apart.
        game.gameElements = new GameObject[] { board, game.scoreText.gameObject, game.levelText.gameObject };

        game.highScoreObject = Scenes.Obj("HighScore");
        game.highScoreText = Scenes.Text("HighScoreText", game.highScoreObject.transform);
        game.highScoreObject.SetActive(false);

        BG_SoundManager sounds = Scenes.Add<BG_SoundManager>("SoundManager", "SoundManager");
        Scenes.FillClips(sounds, ("blocks", 5), ("clearBlocks", 1), ("eggs", 3), ("info", 3), ("info_pc", 2), ("nextLevel", 2));

        HubScene.NumberReader();
    }
}
