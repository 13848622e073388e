/*
 * Moves the selected action-change rows one place up and reselects them in the grid. CanExecute
 * collects the selected indices in ascending order, drops those packed against the top, and finds
 * the window's DataGrid. Execute relies on the ActionIndex and DataGrid that the last CanExecute
 * call stored, so that call must come first with the same window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class Gui_ActionChange_MoveUpCommand : Abstract_MenuItemCommand
    {
        protected internal List<int> ActionIndex { get; private set; }

        protected internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public Gui_ActionChange_MoveUpCommand( ViewModel viewModel ) : base( viewModel, MenuItemType.ActionChange_MoveUp ) { }

        public override void Execute( object parameter )
        {
            // Ascending order moves a contiguous block together. For rows A,B,C at 0,1,2 with 1
            // and 2 selected, swapping 1↔0 gives B,A,C and then 2↔1 gives B,C,A. Only IsDelete,
            // NewLabel and Time change places, and the row objects stay put.
            foreach( var index in this.ActionIndex )
            {
                var tDeleteBackup = this.ViewModel.ActionChangeViewModel.Channels[index].IsDelete;
                var tLabelBackup = this.ViewModel.ActionChangeViewModel.Channels[index].NewLabel;
                var tTimeBackup = this.ViewModel.ActionChangeViewModel.Channels[index].Time;
                this.ViewModel.ActionChangeViewModel.Channels[index].IsDelete = this.ViewModel.ActionChangeViewModel.Channels[index - 1].IsDelete;
                this.ViewModel.ActionChangeViewModel.Channels[index].NewLabel = this.ViewModel.ActionChangeViewModel.Channels[index - 1].NewLabel;
                this.ViewModel.ActionChangeViewModel.Channels[index].Time = this.ViewModel.ActionChangeViewModel.Channels[index - 1].Time;
                this.ViewModel.ActionChangeViewModel.Channels[index - 1].IsDelete = tDeleteBackup;
                this.ViewModel.ActionChangeViewModel.Channels[index - 1].NewLabel = tLabelBackup;
                this.ViewModel.ActionChangeViewModel.Channels[index - 1].Time = tTimeBackup;
            }

            // 結果を再選択する
            this.DataGrid.SelectedItems.Clear();
            foreach( var index in this.ActionIndex )
            {
                // The moved values now live in the row objects at index - 1, so those are the rows
                // selected.
                this.DataGrid.SelectedItems.Add( this.ViewModel.ActionChangeViewModel.Channels[index - 1] );
            }
        }

        public override bool CanExecute( object parameter )
        {
            try
            {
                this.Window = parameter as Window;
                if( this.Window != null && PresentationSource.FromVisual(this.Window) == null )
                {
                    this.ClearOldEvent();
                    return this.SetEnabled( false );
                }

                this.ActionIndex = new List<int>();
                foreach( var channel in this.ViewModel.ActionChangeViewModel.SelectedItems.OfType<ActionChangeChannelViewModel>() )
                {
                    if( channel.Index != -1 )
                    {
                        this.ActionIndex.Add( channel.Index );
                    }
                }

                // Rows with Index -1 are skipped. Ascending order puts the topmost selected row at
                // ActionIndex[0].
                this.ActionIndex.Sort();

                if( this.ActionIndex.Count == 0 )
                {
                    return false;
                }

                // Row 0 cannot move up, and neither can selected rows directly below it. With
                // selection [0,1,3], the loop removes 0 and 1 and stops at index 2, leaving [3].
                if( this.ActionIndex[0] == 0 )
                {
                    for( var index = 0; index < this.ViewModel?.ActionChangeViewModel?.Channels.Count; index++ )
                    {
                        if( this.ActionIndex.Count == 0 || this.ActionIndex[0] != index )
                            break;

                        this.ActionIndex.RemoveAt( 0 );
                    }
                }

                this.DataGrid = this.Window == null ? null : DependencyFactory.GetFirstChildOfTypes<DataGrid>( this.Window );
                // The command is enabled only when a movable row remains and both the window and a
                // DataGrid inside it were found.
                return this.SetEnabled( this.ActionIndex.Count != 0 && this.Window != null && this.DataGrid != null );
            }
            catch
            {
                return this.SetEnabled( false );
            }
        }
    }
}
