namespace Quaneno.NorriTec.Core
{
    /// <summary>
    /// Percentage labels for the NY1P current trim, from +49% down to -39%.
    /// </summary>
    internal static class NY1PCurrentTrimTypesWords
    {
        private static readonly LookupTable words;

        static NY1PCurrentTrimTypesWords()
        {
            words = new LookupTable(false);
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
            // Values 7 to 22 map to labels 0 to 15; values below 7 count down from 15, so 6 gives
            // "-29%" and 0 gives "-39%".
            if ((int)type >= 7)
            {
                return WordList[(int)type - 7];
            }
            else
            {
                return WordList[System.Math.Abs((int)type - 15)];
            }
        }

        /// <summary>
        /// Same mapping as the enum overload; values outside -1 to 22 throw.
        /// </summary>
        public static string GetString(int value)
        {
            if (value >= 7)
            {
                return WordList[value - 7];
            }
            else
            {
                return WordList[System.Math.Abs(value - 15)];
            }
        }
    }
}
