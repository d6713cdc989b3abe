/*
 * Saves the labyrinth to an XML file under the persistent data path and reads it back. Save writes
 * the player and easter positions, the names of the ambience and easter-room clips in array order,
 * and one element per room with its whole-number position, open sides and exit flag. Load fills
 * the public rooms, playerRoom, easterRoom and clip fields. It matches clip names against the
 * clips on the Labyrinth component and relinks rooms by position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LabyrinthSaveDungeon : MonoBehaviour
{
    public AudioClip[] ambiences;
    public AudioClip[] easterRooms;
    public string saveFileName = "AudioHubLabyrinth.xml";

    public List<Room> rooms = new List<Room>();
    public Vector2 playerRoom;
    public Vector2 easterRoom;

    public void Save(List<Room> labyrinthRooms, Vector2 player, Vector2 easter)
    {
        // XmlWriter.Create replaces any existing file, and disposing the writer at the end of the
        // using block flushes it.
        using (XmlWriter writer = XmlWriter.Create(Application.persistentDataPath + "/" + saveFileName))
        {
            writer.WriteStartElement("Labyrinth");
            writePosition(writer, "Player", player);
            writePosition(writer, "Easter", easter);
            foreach (AudioClip clip in ambiences)
            {
                writer.WriteElementString("Ambience", clip.name);
            }
            foreach (AudioClip clip in easterRooms)
            {
                writer.WriteElementString("EasterRoom", clip.name);
            }
            foreach (Room room in labyrinthRooms)
            {
                writer.WriteStartElement("Room");
                // The (int) cast truncates toward zero. The generator's positions are whole steps
                // from (0, 0), so nothing is lost.
                writer.WriteAttributeString("x", "" + (int)room.Position.x);
                writer.WriteAttributeString("y", "" + (int)room.Position.y);
                // Only which sides are open is stored, as letters in N, E, S, W order, so a room
                // open to the north and west gets "NW". Neighbours are found again by position
                // when loading.
                writer.WriteAttributeString("passages", (room.North != null ? "N" : "") + (room.East != null ? "E" : "") +
                    (room.South != null ? "S" : "") + (room.West != null ? "W" : ""));
                writer.WriteAttributeString("exit", XmlConvert.ToString(room.isExit));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    public void Load()
    {
        XmlDocument save = new XmlDocument();
        // XmlDocument.Load throws if the file is missing or not well-formed, so Load needs a file
        // written by Save.
        save.Load(Application.persistentDataPath + "/" + saveFileName);
        playerRoom = readPosition((XmlElement)save.GetElementsByTagName("Player")[0]);
        easterRoom = readPosition((XmlElement)save.GetElementsByTagName("Easter")[0]);
        Labyrinth labyrinth = GetComponent<Labyrinth>();
        // A saved name with no clip of that name in the Labyrinth's array becomes a null entry.
        ambiences = readClips(save.GetElementsByTagName("Ambience"), labyrinth.ambience);
        easterRooms = readClips(save.GetElementsByTagName("EasterRoom"), labyrinth.roomSounds);

        rooms = new List<Room>();
        XmlNodeList nodes = save.GetElementsByTagName("Room");
        // The first pass creates every room with its position and exit flag. Passages wait until
        // all rooms exist.
        foreach (XmlElement node in nodes)
        {
            Room room = new Room(readPosition(node));
            room.isExit = XmlConvert.ToBoolean(node.GetAttribute("exit"));
            rooms.Add(room);
        }
        // nodes[i] matches rooms[i] because both follow document order. Room (2, 3) with "ES" gets
        // East as the room at (3, 3) and South as the room at (2, 2). A letter whose neighbour is
        // absent leaves null.
        for (int i = 0; i < rooms.Count; i++)
        {
            string passages = ((XmlElement)nodes[i]).GetAttribute("passages");
            float x = rooms[i].Position.x;
            float y = rooms[i].Position.y;
            rooms[i].North = passages.Contains("N") ? rooms.Find(room => room.Position.x == x && room.Position.y == y + 1) : null;
            rooms[i].East = passages.Contains("E") ? rooms.Find(room => room.Position.x == x + 1 && room.Position.y == y) : null;
            rooms[i].South = passages.Contains("S") ? rooms.Find(room => room.Position.x == x && room.Position.y == y - 1) : null;
            rooms[i].West = passages.Contains("W") ? rooms.Find(room => room.Position.x == x - 1 && room.Position.y == y) : null;
        }
    }

    void writePosition(XmlWriter writer, string name, Vector2 position)
    {
        writer.WriteStartElement(name);
        writer.WriteAttributeString("x", "" + (int)position.x);
        writer.WriteAttributeString("y", "" + (int)position.y);
        writer.WriteEndElement();
    }

    Vector2 readPosition(XmlElement node)
    {
        // int.Parse throws on a missing attribute, since GetAttribute then returns an empty
        // string.
        return new Vector2(int.Parse(node.GetAttribute("x")), int.Parse(node.GetAttribute("y")));
    }

    // the clips of the scene in the saved order
    AudioClip[] readClips(XmlNodeList names, AudioClip[] clips)
    {
        // The result has one entry per saved name, in saved order, whatever the length of the
        // scene's array.
        AudioClip[] ordered = new AudioClip[names.Count];
        for (int i = 0; i < names.Count; i++)
        {
            ordered[i] = System.Array.Find(clips, clip => clip.name == names[i].InnerText);
        }
        return ordered;
    }
}
