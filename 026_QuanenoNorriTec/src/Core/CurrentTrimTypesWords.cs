/*
 * Maps a current-trim code to one of 16 percentage labels, from "+32%" at index 0 through "0%" at
 * index 8 to "-34%" at index 15. Codes 9 to 15 index the list directly and codes 0 to 8 are
 * mirrored around 8, so 0 gives "0%", 1 gives "+4%" and 8 gives "+32%". Both overloads use this
 * rule, so the rule and the list order must change together.
 */
namespace Quaneno.NorriTec.Core
{
    internal static class CurrentTrimTypesWords
    {
        private static readonly LookupTable words;

        static CurrentTrimTypesWords()
        {
            words = new LookupTable(false);
            WordList = new[]
            {
                "+32%",
                "+28%",
                "+25%",
                "+21%",
                "+17%",
                "+13%",
                "+8%",
                "+4%",
                "0%",
                "-5%",
                "-9%",
                "-14%",
                "-18%",
                "-24%",
                "-29%",
                "-34%"
            };
            for (var i = 0; i < WordList.Length; ++i)
            {
                words[WordList[i]] = i;
            }
        }

        public static string[] WordList { get; }

        public static string GetString(CurrentTrimTypes type)
        {
            if ((int)type >= 9)
            {
                return WordList[(int)type];
            }
            else
            {
                return WordList[System.Math.Abs((int)type - 8)];
            }
        }

        /// <summary>
        /// Accepts any int: -7 maps to index 15, while 16 or more and -8 or less fall outside the
        /// list and throw.
        /// </summary>
        public static string GetString(int value)
        {
            if (value >= 9)
            {
                return WordList[value];
            }
            else
            {
                return WordList[System.Math.Abs(value - 8)];
            }
        }
    }
}
