/*
 * Turns display text into a lowercase name for HTML use: spaces and the listed punctuation become
 * underscores, and asterisks and colons are dropped.
 */
using System;

namespace Quaneno.Bin.Html.Core.Util
{
    class HtmlName
    {
        // 修改需要跟 Ansi 部份同步
		//MINTEST-1064
        private static readonly char[] _replaceList = new char[] {' ', '/', '-', ')', '('};
        private static readonly string[] _ignoreList = new string[] { "*", ":"};
        /// <summary>
        /// For example, "Pin (A)/B: *" becomes "pin__a__b_". The text must not be null.
        /// </summary>
        public static string HtmlTagFilter(string text) 
        {
            var tmp = text;
            tmp = tmp.ToLower();
            foreach (var ch in _replaceList)
            {
                tmp = tmp.Replace(ch, '_');
            }

            foreach (var charr in _ignoreList)
            {
                tmp = tmp.Replace(charr, "");
            }
            return tmp;
        }
    }
}
