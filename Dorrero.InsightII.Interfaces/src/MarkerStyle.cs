/*
 * Marker shapes; Point is an alias of Circle, and MARKER_NONE an alias of None.
 */
namespace Dorrero.InsightII.Interfaces
{
    public enum MarkerStyle
    {
        None,
        Square,
        Circle,
        Diamond,
        Triangle,
        Cross,

        // Spellings used by callers.
        MARKER_NONE = None,
        Point = Circle
    }
}
