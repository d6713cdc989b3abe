/// <summary>
/// A move between rooms, where None is the default and North to West are 1 to 4.
/// </summary>
public enum Direction
{
    None,
    North,
    East,
    South,
    West
}
