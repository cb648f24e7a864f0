/*
 * Declares an empty class with no modifier, so it is internal to this assembly.
 */
namespace Dorrero.InsightII.Interfaces
{
    class RegionTemplates
    {
    }
}
