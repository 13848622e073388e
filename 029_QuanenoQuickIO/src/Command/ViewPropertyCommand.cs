/*
 * Shows the properties of the signal block under the caret in a modal PropertyWindow. Execute
 * takes the last entry of SelectSyncIndexs as the sync key. It returns without a window if that
 * key is missing from Syncs or the caret lies past the end of the sync's block list. Otherwise it
 * rebuilds ViewModel.Propertys from the block's PropertyTexts pairs before showing the window.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ViewPropertyCommand
    /// </summary>
    class ViewPropertyCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal ViewPropertyCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.ViewProperty)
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
            {
                try
                {
                    ViewModel.AllowDrop = false;
                    if (ViewModel.Player != null)
                        ViewModel.Player.Stop();

                    // InternalCanExecute guarantees at least one entry, so Count - 1 is a valid
                    // index.
                    int key = ViewModel.SelectSyncIndexs.Value[ViewModel.SelectSyncIndexs.Value.Count - 1];
                    // For example, a sync with 10 blocks and the caret at 10 returns here without
                    // a window.
                    if (!ViewModel.TelrevanFile.Syncs.ContainsKey(key) ||
                        ViewModel.TelrevanFile.Syncs[key].SignalActionData.Count <= ViewModel.Selected.StartAddress)
                        return;

                    //SyncPoint属性を更新
                    ViewModel.Propertys.Clear();
                    // Propertys was just cleared, so it ends up holding only this block's pairs,
                    // with each key becoming Task and each value Duration.
                    foreach (var propertyText in ViewModel.TelrevanFile.Syncs[key].SignalActionData[ViewModel.Selected.StartAddress]
                                 .PropertyTexts)
                    {
                        ViewModel.Propertys.Add(new Core.Property { Task = propertyText.Key, Duration = propertyText.Value });
                    }

                    Window windows = new PropertyWindow
                    {
                        Owner = Window,
                        Title = GuiFactory.GetXmlDataProviderString("ViewPropertyTitle"),
                        DataContext = ViewModel,
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize
                    };
                    windows.ShowDialog();
                    return;
                }
                finally
                {
                    ViewModel.AllowDrop = true;
                }
            }
        }

        /// <summary>
        /// 実行可能判断メソッド(InternalCanExecute)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // A caret of -1 or no selected sync disables the command; whether the key exists in
            // Syncs is checked only in Execute.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   ViewModel.Selected.StartAddress != -1 &&
                   ViewModel.SelectSyncIndexs.Value.Count > 0;
        }

        #endregion
    }
}
