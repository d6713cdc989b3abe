/*
 * Builds the memory scene: a MemoryGameManager, and a sound manager that imports its audio from
 * the Memory XML with placeholders for the rest. It adds six levels of boxes, each a
 * Memory_BoxManager with a grid layout, column counts, cell sizes and boxes linked back to the
 * game manager with their ids, then the number reader.
 */
using UnityEngine;
using UnityEngine.UI;

public static class MemoryScene
{
    public static void Build()
    {
        Scenes.MainCamera();
        MemoryGameManager game = Scenes.GameManager<MemoryGameManager>();

        MemorySoundManager sounds = Scenes.Add<MemorySoundManager>("SoundManager", "SoundManager");
        sounds.XML = "Memory";
        sounds.ImportAudioFile();
        Scenes.FillClips(sounds);

        // one grid of boxes for each level; the boxes of the level being played are Box0, Box1...
        int[] amounts = { 6, 8, 12, 16, 20, 24 };
        int[] pcColumns = { 3, 4, 4, 4, 5, 6 };
        int[] mobileColumns = { 2, 2, 3, 4, 4, 4 };
        int[] cellSizes = { 200, 200, 160, 160, 130, 110 };
        game.boxManagers = new Memory_BoxManager[amounts.Length];
        for (int level = 0; level < amounts.Length; level++)
        {
            Memory_BoxManager boxManager = Scenes.Add<Memory_BoxManager>("Level" + (level + 1));
            boxManager.gameObject.AddComponent<GridLayoutGroup>();
            boxManager.pcNumCol = pcColumns[level];
            boxManager.mobileNumCol = mobileColumns[level];
            boxManager.pcCellSize = cellSizes[level];
            boxManager.mobileCellSize = cellSizes[level];
            boxManager.boxes = new Memory_Box[amounts[level]];
            for (int i = 0; i < amounts[level]; i++)
            {
                GameObject box = Scenes.Image("Box" + i, boxManager.transform).gameObject;
                box.AddComponent<SmoothColourChange>();
                boxManager.boxes[i] = box.AddComponent<Memory_Box>();
                boxManager.boxes[i].manager = game;
                // Ids restart at 0 in every level and equal the box's index in boxes.
                boxManager.boxes[i].id = i;
            }
            game.boxManagers[level] = boxManager;
        }

        HubScene.NumberReader();
    }
}
