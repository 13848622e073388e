/*
 * Extension lookups that turn a MenuItemType into what a menu or toolbar entry needs: its command,
 * icon resource name, tooltip texts, key gesture and visibility. Each lookup is a switch over the
 * type with a fallback for any type it does not list. Every command is built around the given view
 * model taken as an AudioFilterSettingViewModel.
 */
using Quaneno.Audio.Gui.Command;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// MenuItemTypeのクラス。
    /// </summary>
    internal static class MenuItemWords
    {
        /// <summary>
        /// T is unconstrained; each command gets viewModel through an as cast, so a view model of
        /// any other type reaches the command as null.
        /// </summary>
        public static ICommand GetCommand<T>(this MenuItemType type, T viewModel)
        {
            switch (type)
            {
                // 新規プロジェクト
                case MenuItemType.NewFilterSection:
                    // A new command object is created on every call; nothing is cached.
                    return new NewFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // プロジェクトを開く
                case MenuItemType.OpenFilterSection:
                    return new OpenFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // プロジェクトを上書き保存
                case MenuItemType.SaveFilterSection:
                    return new SaveFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // プロジェクトに名前を付けて保存
                case MenuItemType.SaveAsFilterSection:
                    return new SaveAsFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // セクションを追加
                case MenuItemType.AddFilterSection:
                    return new AddFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // セクションを挿入
                case MenuItemType.InsertFilterSection:
                    return new InsertFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // セクションを削除
                case MenuItemType.RemoveFilterSection:
                    return new RemoveFilterSectionCommand(viewModel as AudioFilterSettingViewModel);

                // フィルタ文を追加
                case MenuItemType.AddFilterSentence:
                    return new AddFilterSentenceCommand(viewModel as AudioFilterSettingViewModel);

                // フィルタ文を挿入
                case MenuItemType.InsertFilterSentence:
                    return new InsertFilterSentenceCommand(viewModel as AudioFilterSettingViewModel);

                // フィルタ文を削除
                case MenuItemType.RemoveFilterSentence:
                    return new RemoveFilterSentenceCommand(viewModel as AudioFilterSettingViewModel);

                // フィルタ文をクリア
                case MenuItemType.RemoveAllFilterSentence:
                    return new RemoveAllFilterSentenceCommand(viewModel as AudioFilterSettingViewModel);

                // 上に移動
                case MenuItemType.UpFilterSentence:
                    return new UpFilterSentenceCommand(viewModel as AudioFilterSettingViewModel);

                // 下に移動
                case MenuItemType.DownFilterSentence:
                    return new DownFilterSentenceCommand(viewModel as AudioFilterSettingViewModel);

                // OK and Cancel have commands here but no icon name or key gesture below.
                case MenuItemType.FilterOK:
                    return new FilterOKCommand(viewModel as AudioFilterSettingViewModel);

                case MenuItemType.FilterCancel:
                    return new FilterCancelCommand(viewModel as AudioFilterSettingViewModel);
            }

            // A menu type with no case here gets no command.
            return null;
        }

        // ツールチップ用のテキストを返す
        public static string GetToolTip(this MenuItemType type)
        {
            // Returns an empty string for every type.
            return string.Empty;
        }

        // ツールチップ用のテキストを返す. ※設定に従って変化するものは, ここに登録しないのが望ましい.
        // ツールバーのボタンにマウスポインタを合わせた時に表示させるテキスト
        public static string GetToolBarToolTip(this MenuItemType type)
        {
            // Also returns an empty string for every type.
            return string.Empty;
        }

        /// <summary>
        /// Unlike the other lookups this is not an extension method, so the type is passed as an
        /// ordinary argument.
        /// </summary>
        public static string GetResourceIconName(MenuItemType type)
        {
            switch (type)
            {
                // 新規プロジェクト
                case MenuItemType.NewFilterSection:
                    return "New";

                // プロジェクトを開く
                case MenuItemType.OpenFilterSection:
                    return "Open";

                // プロジェクトを上書き保存
                case MenuItemType.SaveFilterSection:
                    return "Save";

                // プロジェクトに名前を付けて保存
                case MenuItemType.SaveAsFilterSection:
                    return "SaveAs";

                // セクションを追加
                case MenuItemType.AddFilterSection:
                    // Section and sentence commands share icon names, so Add, Insert and Delete
                    // each serve two menu types.
                    return "Add";

                // セクションを挿入
                case MenuItemType.InsertFilterSection:
                    return "Insert";

                // セクションを削除
                case MenuItemType.RemoveFilterSection:
                    return "Delete";

                // フィルタ文を追加
                case MenuItemType.AddFilterSentence:
                    return "Add";

                // フィルタ文を挿入
                case MenuItemType.InsertFilterSentence:
                    return "Insert";

                // フィルタ文を削除
                case MenuItemType.RemoveFilterSentence:
                    return "Delete";

                // フィルタ文をクリア
                case MenuItemType.RemoveAllFilterSentence:
                    // Only the clear-all entry uses this icon name.
                    return "RemoveAll";

                // 上に移動
                case MenuItemType.UpFilterSentence:
                    return "Up";

                // 下に移動
                case MenuItemType.DownFilterSentence:
                    return "Down";
            }

            // FilterOK, FilterCancel and any other unlisted type get an empty icon name.
            return string.Empty;
        }

        /// <summary>
        /// Only New, Open and Save get Ctrl shortcuts; every other type returns null.
        /// </summary>
        public static KeyGesture GetInputGesture(this MenuItemType type)
        {
            switch (type)
            {
                // 新規プロジェクト
                case MenuItemType.NewFilterSection:
                    return new KeyGesture(Key.N, ModifierKeys.Control);

                // プロジェクトを開く
                case MenuItemType.OpenFilterSection:
                    return new KeyGesture(Key.O, ModifierKeys.Control);

                // プロジェクトを上書き保存
                case MenuItemType.SaveFilterSection:
                    return new KeyGesture(Key.S, ModifierKeys.Control);
            }

            return null;
        }

        public static Visibility GetVisibility(this MenuItemType type)
        {
            // Every type is visible.
            return Visibility.Visible;
        }
    }
}
