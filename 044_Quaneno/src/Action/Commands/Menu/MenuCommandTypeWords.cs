/*
 * Translates between MenuCommandType values and their display captions. It relies on each
 * caption's position in wordList equalling the integer value of its type. GetString indexes the
 * array by that value, and GetType goes the other way through a LookupTable. The static
 * constructor fills that table once, before either method runs. Repeated captions make the reverse
 * lookup ambiguous, and the constructor's loop order decides which index is assigned last.
 */
using Quaneno.Action.Core;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 菜单命令类型。
    /// </summary>
    public static class MenuCommandTypeWords
    {
        /// <summary>
        /// 单词列表。
        /// </summary>
        private static readonly string[] wordList = { 
                                                    "Add",
                                                    "Add Custom Color",
                                                    "Clear",
                                                    "Clear All",
                                                    "Clear All",
                                                    "Pick Color Mode",
                                                    "Copy",
                                                    "Delete",
                                                    "Equal Interval",
                                                    "Export",
                                                    "Gradual Change",
                                                    "Import",
                                                    "Insert Mark",
                                                    "Loop",
                                                    "Mark List",
                                                    "Properties...",
                                                    "View",
                                                    "No Change",
                                                    "On Route",
                                                    "Paste",
                                                    "Properties",
                                                    "RGB Switch",
                                                    "Redo",
                                                    "Remove Mark",
                                                    "Remove Mark",                                                    
                                                    "Reset",
                                                    "Reverse",
                                                    "Undo",
                                                    "Zoom In",
                                                    "Zoom Out"
                                                };

        /// <summary>
        /// 单词映射。
        /// </summary>
        private static readonly LookupTable words = new LookupTable(false);

        /// <summary>
        /// 静态构造。
        /// </summary>
        static MenuCommandTypeWords()
        {
            // The loop walks from the last index down, so a repeated caption has its lower index
            // assigned last. "Clear All" sits at 3 and 4: 4 is written first, then 3. "Remove
            // Mark" at 23 and 24 works the same way.
            for (int i = wordList.Length - 1; i >= 0; --i)
            {
                words[wordList[i]] = i;
            }
        }

        /// <summary>
        /// 获取菜单命令类型。
        /// </summary>
        /// <param name="word">字符串</param>
        /// <returns>菜单命令类型</returns>
        public static MenuCommandType GetType(string word)
        {
            // The stored index is cast straight to the enum, so a caption maps back to the type
            // whose value equals its position in wordList.
            return (MenuCommandType)words[word];
        }

        /// <summary>
        /// 获取字符串。
        /// </summary>
        /// <param name="type">菜单命令类型</param>
        /// <returns>字符串</returns>
        public static string GetString(MenuCommandType type)
        {
            // A value outside 0 to wordList.Length - 1 throws IndexOutOfRangeException. With the
            // 30 captions listed, valid values run from 0 to 29.
            return wordList[(int)type];
        }
    }
}
