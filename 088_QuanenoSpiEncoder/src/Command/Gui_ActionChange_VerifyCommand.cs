/*
 * Confirms the action-change dialog. CanExecute enables the command only when the window is
 * attached and at least one channel not marked for deletion is selected. Execute closes the window
 * that CanExecute last stored, with DialogResult true.
 */
using System.Windows;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class Gui_ActionChange_VerifyCommand : Abstract_MenuItemCommand
    {
        internal Window Window { get; private set; }

        public Gui_ActionChange_VerifyCommand( ViewModel viewModel ) : base( viewModel, MenuItemType.ActionChange_Verify ) { }

        public override void Execute( object parameter )
        {
            // Window comes from the most recent CanExecute call. If that call received no window,
            // Execute does nothing.
            if( this.Window != null )
            {
                this.Window.DialogResult = true;
                this.Window.Close();
            }
        }

        public override bool CanExecute( object parameter )
        {
            try
            {
                this.Window = parameter as Window;
                // A window no longer connected to a presentation source has its old events
                // cleared, and the command is disabled.
                if( this.Window != null && PresentationSource.FromVisual(this.Window) == null )
                {
                    this.ClearOldEvent();
                    return this.SetEnabled( false );
                }

                // A channel marked for deletion does not count even if it is selected. The loop
                // stops at the first channel that qualifies.
                var isChangeItem = false;
                foreach( var viewModel in this.ViewModel.ActionChangeViewModel.Channels )
                {
                    // 削除されるチャンネルを除外
                    if( viewModel.IsDelete )
                    {
                        continue;
                    }

                    // 一つでも選択されているならtrue
                    if( viewModel.Select )
                    {
                        isChangeItem = true;
                        break;
                    }
                }

                return this.SetEnabled( this.Window != null && isChangeItem );
            }
            catch
            {
                return this.SetEnabled( false );
            }
        }
    }
}
