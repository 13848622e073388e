/*
 * Opens a modal dialog for editing a list of action names against a list of channels. When the
 * dialog is confirmed, it reports which names were added, removed or renamed. Before calling
 * Excuse, the caller sets Values[0] to a List<Tuple<int, string>> of numbered names and passes a
 * List<IChannel> as the first argument. The names are ordered by their number before they seed
 * ActionChangeViewModel. After the dialog closes, the edited entries in that view model are sorted
 * into three lists. Result receives them as an object array only when ShowDialog returned true,
 * and otherwise stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.Action.Core;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 活動變更
    /// </summary>
    internal class ActionChangeAction : IAction
    {
        #region SpecialProPertys

        /// <summary>
        /// 結果傳值
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// 輸入參數
        /// </summary>
        public object[] Values { get; set; }

        /// <summary>
        /// GUI父類
        /// </summary>
        internal Window Window { get; set; }

        /// <summary>
        /// 視圖模型
        /// </summary>
        internal ViewModel ViewModel { get; }

        #endregion

        #region Constructor

        /// <summary>
        ///建立此類的新實例：活動變更
        /// </summary>
        internal ActionChangeAction(ViewModel viewModel)
        {
            // Keeps the view model whose ActionChangeViewModel is filled before the dialog opens
            // and read after it closes.
            ViewModel = viewModel;
        }

        #endregion

        /// <summary>
        /// 動作執行
        /// </summary>
        public void Excuse(params object[] values)
        {
            // 清除結果傳值
            Result = null;
            // 遊標
            var cursors = System.Windows.Input.Mouse.OverrideCursor;
            // The cursor is forced to an arrow while the dialog is up, and the prior override,
            // possibly null, is put back in finally even on an early return or an exception. Both
            // inputs are checked by exact runtime type, so a subclass of List is rejected and
            // Result stays null.
            try
            {
                // 游標還原
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                // 防呆
                if (values.Length < 1 || values[0].GetType() != typeof(List<IChannel>) || Values == null || Values.Length < 1 || Values[0].GetType() != typeof(List<Tuple<int, string>>))
                    // 終止程式
                    return;
                // 出口線陣列名稱列表
                var channels = values[0] as List<IChannel>;
                // 活動陣列名稱列表
                var lists = (Values[0] as List<Tuple<int, string>>).Select(list => Tuple.Create(list.Item1, list.Item2)).ToList();
                // 依序號排序
                lists.Sort((x, y) => x.Item1.CompareTo(y.Item1));
                // 活動切換：活動樂器列表初始化
                ViewModel.ActionChangeViewModel.Iinitialization(lists.Select(list => list.Item2).ToList(), channels);

                // 變更活動陣列名稱
                bool? dialog = new ActionChangeWindow
                {
                    // 所屬顯示：試窗
                    Owner = Window,
                    // 標題名稱
                    Title = GuiFactory.GetXmlDataProviderString("EditActionSection"),
                    // 額外資訊
                    DataContext = ViewModel,
                    // 顯示在工作列
                    ShowInTaskbar = false,
                    // 啟動位置
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    // 尺寸變化
                    ResizeMode = ResizeMode.NoResize

                }.ShowDialog();

                // 更新列表
                var newChannels = new List<string>();
                // Labels of entries that existed before the dialog and are now to be removed.
                // Result holds the lists in the order new, old, update.
                var oldChannels = new List<string>();
                // Pairs of old label and new label for pre-existing entries kept under a new name.
                var updateChannels = new List<Tuple<string, string>>();
                // Each entry lands in at most one list. Added then deleted is dropped, and deleted
                // goes to removals. Selected and added goes to additions under its new label,
                // while selected and pre-existing is a rename. Unselected and pre-existing is a
                // removal, and unselected and added is dropped. For example, an original entry
                // left unselected ends up in oldChannels.
                foreach (var channel in ViewModel.ActionChangeViewModel.Channels)
                {
                    // 有增刪
                    if (channel.IsDelete && channel.IsAdd)
                        continue;
                    // 刪除
                    if (channel.IsDelete)
                    {
                        // Deletion is checked before selection, so a deleted original entry is
                        // reported by its old label even if it was also given a new one.
                        oldChannels.Add(channel.Label);
                        continue;
                    }
                    // 或是只有名稱異動
                    if (channel.Select)
                    {
                        // 是否是新增
                        if (channel.IsAdd)
                        {
                            // 加入新增清單
                            newChannels.Add(channel.NewLabel);
                            // 不進行異動
                            continue;
                        }
                        // 加入異動陣列名稱
                        updateChannels.Add(Tuple.Create(channel.Label, channel.NewLabel));
                        // 不進行異動
                        continue;
                    }
                    // 是否為原本就有的陣列名稱
                    if (!channel.IsAdd)
                        // 加入刪除清單
                        oldChannels.Add(channel.Label);
                }

                // 監聽中
                Result = dialog == true ? new object[] { newChannels, oldChannels, updateChannels } : null;

            }
            finally
            {
                // 游標回來
                System.Windows.Input.Mouse.OverrideCursor = cursors;
            }
        }
    }
}
