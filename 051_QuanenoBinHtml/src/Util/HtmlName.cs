/*
 * Turns display text into a tag-friendly name. It lowercases the text, turns spaces, slashes,
 * hyphens and parentheses into underscores, and removes asterisks and colons.
 */
using System;

namespace Quaneno.Bin.Html.Util
{
    class HtmlName
    {
        
        private static readonly char[] _replaceList = {' ', '/', '-', ')', '('};
        private static readonly string[] _ignoreList = {"*", ":"};

        public static string HtmlTagFilter(string text)
        {
            string filteStr = text;
            filteStr = filteStr.ToLower();
            foreach (char item in _replaceList)
            {
                // Example: "Pin (A)/B:" becomes "pin__a__b".
                filteStr = filteStr.Replace(item, '_');
            }

            foreach (string item in _ignoreList)
            {
                filteStr = filteStr.Replace(item, "");
            }
            return filteStr;
        }
    }
}
