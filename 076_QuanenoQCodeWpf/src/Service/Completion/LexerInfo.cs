
/*
 * Exposes one fixed integer table, AllSections, as a static array that all callers share. Its
 * values are not in numeric order.
 */
namespace Quaneno.QCode.Wpf.Service.Completion
{
    static class LexerInfo
    {
        public static int[] AllSections = new int[]
        {
            80, 78, 81, 82, 83, 84, 85, 129, 86, 90,
            95, 89, 87, 97, 98, 99, 100, 101, 102, 104,
            105, 106, 107, 112, 130, 116, 117, 118, 120, 119,
            122, 123, 124, 125, 126, 127, 128
        };
    }
}
