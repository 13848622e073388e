/*
 * Maps fixed message numbers to English user texts, filled once by the static constructor, and
 * returns them with optional arguments put into the {0} placeholder. Numbers 1 to 7 are plain
 * texts; 101 to 106 are templates.
 */
using System.Collections.Generic;

namespace Quaneno.NorriTec.Utility
{
    public static class MessageBook
    {
        static Dictionary<int, string> messageDic = new Dictionary<int, string>();
        static MessageBook()
        {
            messageDic.Add(1, "Please enter section name.");
            messageDic.Add(2, "Some nodes will be lost. Continue?");
            messageDic.Add(3, "Contents have been changed. Save?");
            messageDic.Add(4, "Please input code!");
            messageDic.Add(5, "Incorrect!");
            messageDic.Add(6, "The number of RGB doesn't equal three.");
            messageDic.Add(7, "The color setting of RGB must be independent.");
            // Codes from 101 on hold a {0} placeholder meant for the overload that takes
            // parameters.
            messageDic.Add(101, "{0} already exist! Please rename it.");
            messageDic.Add(102, "Rom Size exceeds maximum {0}H!");
            messageDic.Add(103, "Overwrite file {0}?");
            messageDic.Add(104, "Step count reaches maximum“{0}”.");
            messageDic.Add(105, "Sentence count reaches maximum“{0}”.");
            messageDic.Add(106, "{0} is modified, Save?");
        }
        public static string GetMessage(int number)
        {
            // Passes a null array, so templates come back with {0} left in place.
            return GetMessage(number, null);
        }

        public static string GetMessage(int number, params string[] parameters)
        {
            // An unknown number yields an empty string rather than an exception.
            string result = string.Empty;
            if (messageDic != null && messageDic.ContainsKey(number))
            {
                result = messageDic[number];
                if (parameters != null && parameters.Length > 0)
                {
                    // For example 103 with "a.txt" gives "Overwrite file a.txt?".
                    result = string.Format(result, parameters);
                }
            }
            return result;
        }
    }
}
