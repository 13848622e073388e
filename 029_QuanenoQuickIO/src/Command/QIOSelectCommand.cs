/*
 * Widens the selection to the run of neighbouring signal blocks that match the block under the
 * caret, in the sync listed last in SelectSyncIndexs. Execute scans forward from the caret to set
 * EndAddress, then backward to set StartAddress, and each scan stops at the first block that does
 * not match. A block matches when it Equals the caret block, equals one already accepted in this
 * scan, or returns true from Compare with the caret block. For blocks A,B,B,B,C with the caret at
 * 2, the forward scan stops at C and sets the end to 3, and the backward scan stops at A and sets
 * the start to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// QIOSelectCommand
    /// </summary>
    class QIOSelectCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QIOSelectCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.QIOSelect)
        {
        }

        #endregion

        #region Override Command Methods

        /// <summary>
        /// 実行メソッド
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                if (ViewModel.Player != null)
                    ViewModel.Player.Stop();

                // The key is the last entry of SelectSyncIndexs; InternalCanExecute confirms it
                // exists in Syncs.
                TelrevanSync value = ViewModel.TelrevanFile.Syncs[ViewModel.SelectSyncIndexs.Value[ViewModel.SelectSyncIndexs.Value.Count-1]];
                int beforeAddress = ViewModel.Selected.StartAddress;
                ISignalActionBlock checkingData = value.SignalActionData[beforeAddress];
                // Sets the end to the caret first. If the caret is on the last block, the forward
                // loop never runs and the end stays there.
                ViewModel.Selected.Change(0, beforeAddress);

                // Holds blocks accepted by Compare, so equal blocks later in the scan match
                // without calling Compare again.
                List<ISignalActionBlock> checkedBlocks = new List<ISignalActionBlock>();
                for (int i = beforeAddress + 1; i < value.SignalActionData.Count; i++)
                {
                    bool isSelectSameBlock = false;
                    if (value.SignalActionData[i].Equals(checkingData))
                        isSelectSameBlock = true;

                    if (!isSelectSameBlock && checkedBlocks.Contains(value.SignalActionData[i]))
                        isSelectSameBlock = true;

                    if (!isSelectSameBlock && value.SignalActionData[i].Compare(checkingData))
                    {
                        isSelectSameBlock = true;
                        checkedBlocks.Add(value.SignalActionData[i]);
                    }

                    if (!isSelectSameBlock)
                    {
                        // The block before i was the last match.
                        ViewModel.Selected.EndAddress = i - 1;
                        break;
                    }

                    // Reaching the final block without a mismatch makes it the end.
                    if (i == value.SignalActionData.Count - 1)
                        ViewModel.Selected.EndAddress = i;
                }

                // Restored before the backward scan. If the caret is at 0, the loop is skipped and
                // the start remains the caret.
                ViewModel.Selected.StartAddress = beforeAddress;
                // A fresh list, so the backward scan does not reuse blocks accepted going forward.
                checkedBlocks = new List<ISignalActionBlock>();
                for (int i = beforeAddress - 1; i >= 0; i--)
                {
                    bool isSelectSameBlock = false;
                    if (value.SignalActionData[i].Equals(checkingData))
                        isSelectSameBlock = true;

                    if (!isSelectSameBlock && checkedBlocks.Contains(value.SignalActionData[i]))
                        isSelectSameBlock = true;

                    if (!isSelectSameBlock && value.SignalActionData[i].Compare(checkingData))
                    {
                        isSelectSameBlock = true;
                        checkedBlocks.Add(value.SignalActionData[i]);
                    }

                    if (!isSelectSameBlock)
                    {
                        ViewModel.Selected.StartAddress = i + 1;
                        break;
                    }

                    if (i == 0)
                        ViewModel.Selected.StartAddress = i;
                }
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// 実行可能判断メソッド(InternalCanExecute)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Requires at least one selected sync and that the last one exists in Syncs, the same
            // key Execute reads.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   ViewModel.SelectSyncIndexs.Value.Count != 0 &&
                   ViewModel.TelrevanFile.Syncs.ContainsKey(ViewModel.SelectSyncIndexs.Value[ViewModel.SelectSyncIndexs.Value.Count - 1]);
        }

        #endregion
    }
}
