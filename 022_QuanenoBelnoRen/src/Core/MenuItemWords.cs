/*
 * Maps each menu item type to the pieces a menu entry needs: a newly created command object, an
 * optional function-key gesture, and an icon resource name.
 */
using Quaneno.BelnoRen.Commands;
using System.Windows.Input;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MenuItemWords 功能表目錄格式化文字類別
    /// </summary>
    static class MenuItemWords
    {
        #region 類別方法
        /// <summary>
        /// Each call creates a new command instance, so two calls for the same type return
        /// different objects. A type with no case returns null, which leaves the menu entry without
        /// a command.
        /// </summary>
        internal static ICommand GetCommand(MenuItemType type, NotifyData viewModel)
        {
            switch (type)
            {
                // 檔案
                case MenuItemType.History:
                    return new HistoryCommand();
                case MenuItemType.About:
                    return new AboutCommand();
                case MenuItemType.CheckUpdates:
                    return new CheckUpdatesCommand();
                case MenuItemType.Open:
                    return new OpenCommand();
                case MenuItemType.Exit:
                    return new ExitCommand();
                // 轉換
                case MenuItemType.ConvertFile:
                    return new ConverterCommand();
                case MenuItemType.ConvertFileAs:
                    return new ConverterAsCommand();
                // 工具
                case MenuItemType.QWriter:
                    return new QWriterCommand();
                // 功能
                case MenuItemType.AddressMmappingList:
                    return new AddressMmappingListCommand();
                case MenuItemType.CodeChecksum:
                    return new CodeChecksumCommand();
                // 語系
                case MenuItemType.English:
                    return new EnglishCommand();
                case MenuItemType.TraditionalChinese:
                    return new TraditionalChineseCommand();
                case MenuItemType.SimplifiedChinese:
                    return new SimplifiedChineseCommand();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Only five types have shortcuts: Open F2, About F1, ConvertFile F3, ConvertFileAs F4 and
        /// QWriter F9. The rest return null, so ContextMenuItem.InputGestureText shows an empty
        /// string for them.
        /// </summary>
        internal static InputGesture GetInputGesture(MenuItemType type)
        {
            switch (type)
            {
                case MenuItemType.Open:
                    return new KeyGesture(Key.F2);
                case MenuItemType.About:
                    return new KeyGesture(Key.F1);
                case MenuItemType.ConvertFile:
                    return new KeyGesture(Key.F3);
                case MenuItemType.ConvertFileAs:
                    return new KeyGesture(Key.F4);
                case MenuItemType.QWriter:
                    return new KeyGesture(Key.F9);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The same result is returned for every type, and StringToIconConverter uses it as the
        /// resource lookup key.
        /// </summary>
        internal static string GetResourceIconName(MenuItemType type)
        {
            return string.Empty;
        }
        #endregion
    }
}
