/*
 * Base for the save commands. It gives them a file dialog filter that offers only the QIO type,
 * built by FileName as a display|pattern pair.
 */
using Quaneno.Core;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using System;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ファイル保存系コマンドパターンクラス
    /// </summary>
    abstract class SaveFileCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// Passes the menu type on unchanged; the base class's isActive default of false applies.
        /// </summary>
        protected SaveFileCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel, Quaneno.Quick_IO.Core.MenuItemType type) : base(viewModel, type)
        {

        }
        #region プロパティ
        /// <summary>
        /// ファイルフィルターの名前を取得する
        /// </summary>
        protected static string FilterName => FileName(FileType.QIO) ?? "";
        #endregion
        #region privateメゾット
        /// <summary>
        /// 指定された名前を取得する
        /// </summary>
        /// <param name="type">取得する名前のファイル形式</param>
        /// <returns>ダイアログフィルターのFile Format</returns>
        protected static string FileName(FileType type)
        {
            // The display part is the upper-cased extension, the localized File text and the
            // pattern in brackets; the pattern itself follows the bar.
            return $"{EnumEx.GetFileTypeExtension(type).ToUpper()} {Quaneno.Quick_IO.Factory.GuiFactory.GetXmlDataProviderString("File")}({Quaneno.Core.IOUtils.CombineExtension("*", type)})|{Quaneno.Core.IOUtils.CombineExtension("*", type)}";
        }
        #endregion
    }
}
