/*
 * Maps an NY1P current-trim code to one of 16 percentage labels, from "+49%" at index 0 through
 * "0%" at index 8 to "-39%" at index 15. It uses the same code-to-index rule and list layout as
 * CurrentTrimTypesWords, with different percentages.
 */
namespace Quaneno.NorriTec.Core
{
    internal static class NY1PCurrentTrimTypesWords
    {
        private static readonly LookupTable words;

        static NY1PCurrentTrimTypesWords()
        {
            words = new LookupTable(false);
            // List order is part of the mapping. Entries 1 to 8 are reached only through the
            // mirrored branch, so code 1 gives "+5%" and code 7 gives "+42%", while code 12 reads
            // index 12 directly as "-23%".
            WordList = new[]
            {
                "+49%",
                "+42%",
                "+35%",
                "+29%",
                "+23%",
                "+16%",
                "+11%",
                "+5%",
                "0%",
                "-6%",
                "-12%",
                "-18%",
                "-23%",
                "-29%",
                "-34%",
                "-39%"
            };

            for (var i = 0; i < WordList.Length; ++i)
            {
                words[WordList[i]] = i;
            }
        }

        public static string[] WordList { get; }

        public static string GetString(NY1PCurrentTrimTypes type)
        {
            // Codes 9 to 15 index the list directly; lower codes are mirrored around 8, so 0
            // gives "0%" and 8 gives "+49%".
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
        /// Same mapping as the enum overload; values above 15 or below -7 throw.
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
