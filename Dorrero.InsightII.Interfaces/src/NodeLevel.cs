/*
 * Four levels numbered 0 to 3; Level_1 is 0, and each LevelN alias equals Level_N.
 */
namespace Dorrero.InsightII.Interfaces
{
    public enum NodeLevel
    {
        Level_1,

        Level_2,

        Level_3,

        Level_4,

        // Spellings used by callers.
        Level1 = Level_1,
        Level2 = Level_2,
        Level3 = Level_3,
        Level4 = Level_4
    }
}
