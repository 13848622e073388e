/*
 * Copies the selected range of each selected sync to the clipboard under the format name Quick-IO.
 * For each sync, in ascending index order, it clones the turning points inside the inclusive range
 * and adds boundary nodes where no point sits exactly on the start or end. It then rebases the
 * samples so they start at zero and pairs the nodes with the matching slice of SignalActionData.
 * Playback is stopped and dropping is off for the duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// コピーのコマンドクラス
    /// </summary>
    class CopyCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// コピーのコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public CopyCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, MenuItemType.Copy)
        {
        }
        #endregion
        #region メゾット
        /// <summary>
        /// コマンドを実行する時
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        public override void Execute(object parameter)
        {
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // サウンド停止
                ViewModel.Player?.Stop();

                #region チェック
                // 選択されたデータが1つでなければワーニングを出す
                if (ViewModel.SelectSyncIndexs.Value.Count != 1)
                {
                    // Execution continues after the warning; every selected sync is still copied.
                    MessageFactory.MessageBoxShow(ErrorCode.W0000, FormSingleton.MainForm, MessageBoxButton.OK);
                }
                #endregion

                // 順番通りにするために順序を調整
                var selectedIndexs = ViewModel.SelectSyncIndexs.Value.ToList();
                // Sorting makes the clipboard list follow sync index order; selections made as 3,
                // 0, 2 are copied as 0, 2, 3.
                selectedIndexs.Sort();

                List<ClipboardData> addShortcutList = new List<ClipboardData>();
                // シンクコピー
                foreach (var syncIndex in selectedIndexs)
                {
                    #region 範囲開始地点にデータがなければ遷移点を生成
                    TelrevanNode head = null;
                    if (ViewModel.TelrevanFile.Syncs[syncIndex].DataTurningPoints.All(point => point.Sample != ViewModel.Selected.StartAddress))
                    {
                        // The new node takes the value AlgorithmUtil.GetData gives for
                        // StartAddress from the existing points, cast to int.
                        head = new TelrevanNode(ViewModel.Selected.StartAddress, (int)AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[syncIndex].DataTurningPoints, ViewModel.Selected.StartAddress, true));
                    }
                    #endregion
                    #region 範囲終了地点にデータがなければ遷移点を生成
                    TelrevanNode tail = null;
                    if (ViewModel.TelrevanFile.Syncs[syncIndex].DataTurningPoints.All(point => point.Sample != ViewModel.Selected.EndAddress))
                    {
                        tail = new TelrevanNode(ViewModel.Selected.EndAddress, (int)AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[syncIndex].DataTurningPoints, ViewModel.Selected.EndAddress, true));
                    }
                    #endregion

                    #region 選択範囲のNyqNodeをコピー
                    // Both ends are inclusive, matching the boundary node tests, so a point at
                    // exactly StartAddress or EndAddress is copied and no extra node is made for
                    // it.
                    var dataTurningPoints = ViewModel.TelrevanFile.Syncs[syncIndex].DataTurningPoints.Where(point => point.Sample >= ViewModel.Selected.StartAddress && point.Sample <= ViewModel.Selected.EndAddress).Select(point => point.Clone()).ToList();
                    if (head != null)
                    {
                        dataTurningPoints.Add(head);
                    }

                    if (tail != null)
                    {
                        dataTurningPoints.Add(tail);
                    }
                    #endregion
                    #region サンプル再整理
                    // ArrangeNodes runs after head and tail have been appended to the end of the
                    // list, and before element 0 is taken as the offset base.
                    AlgorithmUtil.ArrangeNodes(dataTurningPoints);
                    #endregion
                    #region サンプルのオフセットを開始位置に調整
                    var position = dataTurningPoints[0].Sample;
                    foreach (var point in dataTurningPoints)
                    {
                        // With a base of 1000, samples 1000, 1200 and 1500 become 0, 200 and 500.
                        point.Sample -= position;
                    }
                    #endregion
                    // Length + 1 entries are taken because the range includes both ends;
                    // StartAddress 100 with Length 50 takes entries 100 to 150, 51 in all.
                    addShortcutList.Add(new ClipboardData(dataTurningPoints, ViewModel.TelrevanFile.Syncs[syncIndex].SignalActionData.GetRange(ViewModel.Selected.StartAddress, ViewModel.Selected.Length + 1)));
                }
                DataObject data = new DataObject();
                // The data is stored under the custom format name Quick-IO as a
                // List<ClipboardData>, so a reader must ask for that exact name.
                data.SetData("Quick-IO", addShortcutList);
                Clipboard.SetDataObject(data);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            return this.ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length > 0;
        }
        #endregion
    }
}
