/*
 * Turns an OptionTypes value into its display label. GetString uses the value's integer as an
 * index into wordList, so the enum order and the list order must line up. For example, a value
 * whose integer is 6 gets "LVR", and any integer outside 0 to 37 throws.
 */
namespace Quaneno.NorriTec.Core
{
    using System;

    internal static class NY1OptionTypesWords
    {
        private static readonly string[] wordList;
        private static readonly LookupTable words;

        static NY1OptionTypesWords()
        {
            wordList = new string[] { "VDD Voltage", "Power-On-Play", 
                "Power-On-Sentence", "Power-On-Loop", "Mode-Switch", "POP At Mode-Switch", "LVR", "Toggle On/Off",
                "Pause-Resume", "Noise Trigger", "Edge-Loop", "Loop On/Off", "Loop-End", "Level-Sequential",
                "Level-Stop", "As", "Trigger Mode", "Debounce", "Input Type", "Trigger Function", "Reset On/Off",
                "Output Current", "Connect Type", "Trigger Mode (2nd Mode)", "Debounce (2nd Mode)",
                "POL-Sequential", "Power-On-Interrupt", "Reset Strength", "LVR-Level", "Time-Base", "IO1 Noise-Trigger",
                "POL+Loop On/Off", "Current Trim", "Current Trim Option", "Current Trim Module", "POP+Toggle+Pause",
                "Light Dimming", "Constant Current"};
            // The static constructor also fills a reverse table from each label to its index. It
            // runs once, before the class is first used.
            words = new LookupTable(false);
            for (int i = 0; i < wordList.Length; i++)
            {
                words[wordList[i]] = i;
            }
        }

        public static string GetString(OptionTypes type)
        {
            return wordList[(int)type];
        }
    }
}
