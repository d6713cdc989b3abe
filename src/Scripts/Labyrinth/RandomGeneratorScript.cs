/*
 * Builds the labyrinth as a list of linked Room objects. The list is either a fixed two-room
 * tutorial, a random layout grown from (0, 0), or one loaded through LabyrinthSaveDungeon. It sets
 * exit and gives each room its exit music volume, and on load it also sets the Labyrinth's current
 * room, easter room and clips.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomGeneratorScript : MonoBehaviour
{
    /// <summary>
    /// Generation ends with GenerationSteps + 1 rooms, so a value of 4 gives 5 rooms.
    /// </summary>
    public int GenerationSteps;
    public bool isTutorial;
    public List<Room> rooms = new List<Room>();
    public Room exit;

    Labyrinth labyrinth;

    void Awake()
    {
        labyrinth = GetComponent<Labyrinth>();
    }

    public void generateTutorialLabyrinth()
    {
        isTutorial = true;
        rooms = new List<Room>();
        // The tutorial joins (0, 0) East-West to (1, 0) and has no exit. setMusicVolumes is not
        // called, because it reads exit.Position.
        rooms.Add(new Room(new Vector2(0, 0)));
        addRoom(rooms[0], Direction.East);
        exit = null;
    }

    public Room getTutorialStartingRoom()
    {
        return rooms[0];
    }

    // each step adds a room beside one already there, so every room is reached and the last one is the exit
    public void generateLabyrinth()
    {
        isTutorial = false;
        rooms = new List<Room>();
        rooms.Add(new Room(new Vector2(0, 0)));
        // addRoom adds nothing when the chosen cell is taken, so the loop may run more times than
        // GenerationSteps. Random.Range with ints excludes its maximum, hence West + 1 so that
        // West can be picked.
        while (rooms.Count <= GenerationSteps)
        {
            addRoom(rooms[Random.Range(0, rooms.Count)], (Direction)Random.Range((int)Direction.North, (int)Direction.West + 1));
        }
        // The exit is the last room added, which is not necessarily the one farthest from the
        // start.
        exit = rooms[rooms.Count - 1];
        exit.isExit = true;
        setMusicVolumes();
    }

    public Room getRandomStartingRoom()
    {
        // Starting from exit makes the loop pick at least once. With a null exit, as in the
        // tutorial, any room is returned.
        Room room = exit;
        while (room == exit)
        {
            room = rooms[Random.Range(0, rooms.Count)];
        }
        return room;
    }

    public void SaveLabyrinth(int x, int y, Vector2 easterRoom)
    {
        labyrinth.labyrinthSave.Save(rooms, new Vector2(x, y), easterRoom);
    }

    public void LoadLabyrinth()
    {
        LabyrinthSaveDungeon save = labyrinth.labyrinthSave;
        save.Load();
        isTutorial = false;
        rooms = save.rooms;
        exit = rooms.Find(room => room.isExit);
        // This must follow the rooms assignment, since roomAt searches the loaded list.
        labyrinth.currentRoom = roomAt(save.playerRoom.x, save.playerRoom.y);
        labyrinth.easterEggRoom = save.easterRoom;
        labyrinth.ambience = save.ambiences;
        labyrinth.roomSounds = save.easterRooms;
        setMusicVolumes();
    }

    public void PaintStartRoom()
    {
        labyrinth.paintScript.paintRoomRed(labyrinth.currentRoom);
    }

    /// <summary>
    /// A passage is only made to a newly created room. Every room but the first therefore links to
    /// exactly one older room, and the map has no loops. For example, West from (0, 0) creates (-1,
    /// 0) and sets from.West and room.East.
    /// </summary>
    void addRoom(Room from, Direction direction)
    {
        Vector2 position = from.Position;
        if (direction == Direction.North) position.y++;
        if (direction == Direction.East) position.x++;
        if (direction == Direction.South) position.y--;
        if (direction == Direction.West) position.x--;
        if (roomAt(position.x, position.y) != null)
        {
            return;
        }
        Room room = new Room(position);
        if (direction == Direction.North) { from.North = room; room.South = from; }
        if (direction == Direction.East) { from.East = room; room.West = from; }
        if (direction == Direction.South) { from.South = room; room.North = from; }
        if (direction == Direction.West) { from.West = room; room.East = from; }
        rooms.Add(room);
    }

    Room roomAt(float x, float y)
    {
        return rooms.Find(room => room.Position.x == x && room.Position.y == y);
    }

    // the exit music is loudest in the exit and quieter the further a room is from it
    void setMusicVolumes()
    {
        foreach (Room room in rooms)
        {
            // This uses straight-line distance, not path length. A room at (3, 4) with the exit at
            // (0, 0) gets 1 / 6, about 0.17, and the exit itself gets 1.
            room.MusicVolumeInRoom = 1f / (1 + Vector2.Distance(room.Position, exit.Position));
        }
    }
}
