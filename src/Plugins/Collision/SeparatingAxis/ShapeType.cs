/*
 * Lists two shape kinds, circle and polygon, numbered 0 and 1.
 */
namespace Plugins.Collision.SeparatingAxis
{
    public enum ShapeType
    {
        Circle,
        Polygon,
    }
}
