/*
 * Numbers four scrolling-text unit types from 0 to 3.
 */
namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the ScrollingTextUnitType enumeration.
	/// </summary>
    public enum ScrollingTextUnitType {
        Type1 = 0,
        Type2 = 1,
        Type3 = 2,
        Type4 = 3,

        /// <summary>
        /// Text, StartFilm, ManyFilm and OneFilm alias Type1 to Type4, in that order.
        /// </summary>
        Text = Type1,
        StartFilm = Type2,
        ManyFilm = Type3,
        OneFilm = Type4,
    }
}
