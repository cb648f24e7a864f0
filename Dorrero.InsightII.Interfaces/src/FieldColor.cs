namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Line graph colours
    /// </summary>
    public enum FieldColor
    {
        /// <summary>
        /// Aqua colour.
        /// </summary>
        Aqua,
        /// <summary>
        /// Blue colour.
        /// </summary>
        Blue,
        /// <summary>
        /// Dark Blue colour.
        /// </summary>
        DarkBlue,
        /// <summary>
        /// Green colour.
        /// </summary>
        Green,
        /// <summary>
        /// Green-Yellow colour
        /// </summary>
        GreenYellow,
        /// <summary>
        /// Lemon colour
        /// </summary>
        LemonChiffon,
        /// <summary>
        /// Light Blue colour.
        /// </summary>
        LightBlue,
        /// <summary>
        /// Light Green colour.
        /// </summary>
        LightGreen,
        /// <summary>
        /// Lime green colour.
        /// </summary>
        Lime,
        /// <summary>
        /// Purple colour.
        /// </summary>
        Purple,
        /// <summary>
        /// Red colour.
        /// </summary>
        Red,
        /// <summary>
        /// Sky blue colour.
        /// </summary>
        SkyBlue,
        /// <summary>
        /// Teal colour.
        /// </summary>
        Teal,
        /// <summary>
        /// Violet colour.
        /// </summary>
        Violet,
        /// <summary>
        /// White colour.
        /// </summary>
        White,
        /// <summary>
        /// Yellow colour.
        /// </summary>
        Yellow
    }
}
