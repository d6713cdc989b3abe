/*
 * Draws the labyrinth map as UI Image objects: one per room, kept in roomParts and recoloured on
 * demand, plus a single door marker that is replaced each time a door is shown. A grid position p
 * is placed at p times distance. It also chooses the easter room and puts the egg position and the
 * exit's music source on that same grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LabyrinthPaintScript : MonoBehaviour
{
    public float distance;

    Labyrinth labyrinth;
    /// <summary>
    /// A room whose object has been destroyed compares equal to null, so paintRoom gives it a fresh
    /// one.
    /// </summary>
    Dictionary<Room, GameObject> roomParts = new Dictionary<Room, GameObject>();
    GameObject door;

    void Awake()
    {
        labyrinth = GetComponent<Labyrinth>();
    }

    public void paintRoomRed(Room room)
    {
        paintRoom(room, new Color(1, 0, 0));
    }

    // the easter room, as the player leaves it
    public void paintRoomBlue()
    {
        paintRoom(labyrinth.currentRoom, new Color(0, 0, 1));
    }

    public void paintRoomStandard(Room room)
    {
        paintRoom(room, Color.white);
    }

    /// <summary>
    /// Draws rooms at random until one is neither the start nor the exit, so the labyrinth needs at
    /// least one such room for the loop to end.
    /// </summary>
    public void SetUpEasterRoom(Room startRoom)
    {
        List<Room> rooms = labyrinth.genScript.rooms;
        Room room = startRoom;
        while (room == startRoom || room.isExit)
        {
            room = rooms[Random.Range(0, rooms.Count)];
        }
        labyrinth.easterEggRoom = room.Position;
        SetUpEasterRoom(room.Position);
    }

    // places the easter room and the exit's music
    public void SetUpEasterRoom(Vector2 room)
    {
        // With distance 100, room (2, 3) puts the egg at (200, 300, 0).
        labyrinth.eggPosition = new Vector3(room.x * distance, room.y * distance, 0);
        Room exit = labyrinth.genScript.exit;
        // The music source keeps its own z.
        labyrinth.musicSource.transform.position = new Vector3(exit.Position.x * distance, exit.Position.y * distance,
            labyrinth.musicSource.transform.position.z);
    }

    public void createWalkThroughDoorAt(Room room, Direction direction)
    {
        // resetRoom first removes the previous door and repaints this room red.
        resetRoom(room);
        float x = room.Position.x;
        float y = room.Position.y;
        // The door sits halfway to the neighbour: room (2, 1) facing East puts it at x 2.5, which
        // is 2.5 times distance. Direction.None leaves it at the room's centre.
        if (direction == Direction.North) y += 0.5f;
        if (direction == Direction.East) x += 0.5f;
        if (direction == Direction.South) y -= 0.5f;
        if (direction == Direction.West) x -= 0.5f;
        door = createPart("Door", x, y);
        door.GetComponent<Image>().color = Color.black;
    }

    // takes away the door shown
    public void resetRoom(Room room)
    {
        if (door != null)
        {
            Destroy(door);
        }
        paintRoomRed(room);
    }

    /// <summary>
    /// cameFrom is not used, so this does the same as the one-argument overload.
    /// </summary>
    public void resetRoom(Room room, Direction cameFrom)
    {
        resetRoom(room);
    }

    void paintRoom(Room room, Color colour)
    {
        if (!roomParts.ContainsKey(room) || roomParts[room] == null)
        {
            roomParts[room] = createPart("Room", room.Position.x, room.Position.y);
        }
        roomParts[room].GetComponent<Image>().color = colour;
    }

    GameObject createPart(string name, float x, float y)
    {
        GameObject part = new GameObject(name);
        // Every room and door shares this tag, and no part gets a parent here.
        part.tag = "LabyrinthPart";
        part.transform.position = new Vector3(x * distance, y * distance, 0);
        part.AddComponent<Image>();
        return part;
    }
}
