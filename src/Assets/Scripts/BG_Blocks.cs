using UnityEngine;
using System;

public class BG_Blocks : MonoBehaviour, IComparable<BG_Blocks> {
    public enum blockType
    {
        A,
        B,
        C,
        D,
        E,
        Empty,
    }

    public int x; //column, lines[y].blocks[x]
    public int y; //row, 0 is the ground
    public bool shouldBeCleared;
    blockType type = blockType.Empty;

    public blockType getType()
    {
        return type;
    }

    public void setType(blockType newType)
    {
        type = newType;
    }

    //highest row first, so the lowest gap comes last
    public int CompareTo(BG_Blocks other)
    {
        if (y != other.y)
            return other.y.CompareTo(y);
        return x.CompareTo(other.x);
    }
}
