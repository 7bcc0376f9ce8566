namespace Plugins.Collision
{
    /// <summary>
    /// The quadrant of a child node, in the slot order QuadNode keeps.
    /// </summary>
    public enum Direction
    {
        NW,
        NE,
        SW,
        SE,
    }
}
