/*
 * A cell of the labyrinth grid, holding links to its open neighbours (null where walled), its grid
 * position, its exit flag and its exit music volume. OpenPassages counts the links, from 0 to 4.
 */
using UnityEngine;

public class Room
{
    public Room North;
    public Room East;
    public Room South;
    public Room West;
    public Vector2 Position;
    public float MusicVolumeInRoom;
    public bool isExit;

    public Room(Vector2 position)
    {
        Position = position;
    }

    public int OpenPassages
    {
        get
        {
            return (North != null ? 1 : 0) + (East != null ? 1 : 0) + (South != null ? 1 : 0) + (West != null ? 1 : 0);
        }
    }
}
