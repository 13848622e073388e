/*
 * Moves the selected action-change rows one place down and reselects them in the grid. CanExecute
 * does the preparation: it collects the selected row indices in descending order, drops any rows
 * already packed against the bottom, and finds the window's DataGrid. Execute then works only from
 * the ActionIndex and DataGrid that the last CanExecute call stored, so it must follow a
 * CanExecute call made with the same window.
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
    internal class Gui_ActionChange_MoveDownCommand : Abstract_MenuItemCommand
    {
        protected internal List<int> ActionIndex { get; private set; }

        protected internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public Gui_ActionChange_MoveDownCommand( ViewModel viewModel ) : base( viewModel, MenuItemType.ActionChange_MoveDown ) { }

        public override void Execute( object parameter )
        {
            // Indices run from highest to lowest so that a contiguous block moves as one. For rows
            // A,B,C at 1,2,3 with 1 and 2 selected, swapping 2↔3 gives A,C,B and then 1↔2 gives
            // C,A,B; ascending order would carry A two rows down. Only IsDelete, NewLabel and Time
            // are exchanged, and the row objects stay where they are.
            foreach( var index in this.ActionIndex )
            {
                var tDeleteBackup = this.ViewModel.ActionChangeViewModel.Channels[index].IsDelete;
                var tLabelBackup = this.ViewModel.ActionChangeViewModel.Channels[index].NewLabel;
                var tTimeBackup = this.ViewModel.ActionChangeViewModel.Channels[index].Time;
                this.ViewModel.ActionChangeViewModel.Channels[index].IsDelete = this.ViewModel.ActionChangeViewModel.Channels[index + 1].IsDelete;
                this.ViewModel.ActionChangeViewModel.Channels[index].NewLabel = this.ViewModel.ActionChangeViewModel.Channels[index + 1].NewLabel;
                this.ViewModel.ActionChangeViewModel.Channels[index].Time = this.ViewModel.ActionChangeViewModel.Channels[index + 1].Time;
                this.ViewModel.ActionChangeViewModel.Channels[index + 1].IsDelete = tDeleteBackup;
                this.ViewModel.ActionChangeViewModel.Channels[index + 1].NewLabel = tLabelBackup;
                this.ViewModel.ActionChangeViewModel.Channels[index + 1].Time = tTimeBackup;
            }

            // 結果を再選択する
            this.DataGrid.SelectedItems.Clear();
            foreach( var index in this.ActionIndex )
            {
                // Values were swapped rather than row objects, so the rows now holding the moved
                // data sit at index + 1.
                this.DataGrid.SelectedItems.Add( this.ViewModel.ActionChangeViewModel.Channels[index + 1] );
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

                // Rows whose Index is -1 are skipped. Sort followed by Reverse puts the highest
                // index first.
                this.ActionIndex = new List<int>();
                foreach( var channel in this.ViewModel.ActionChangeViewModel.SelectedItems.OfType<ActionChangeChannelViewModel>() )
                {
                    if( channel.Index != -1 )
                    {
                        this.ActionIndex.Add( channel.Index );
                    }
                }

                this.ActionIndex.Sort();
                this.ActionIndex.Reverse();

                // An empty selection returns false directly, without going through SetEnabled.
                if( this.ActionIndex.Count == 0 )
                {
                    return false;
                }

                var firstActionIndex = this.ActionIndex[0];
                // A selected last row cannot move down, and neither can selected rows directly
                // above it, so they are trimmed from the front. With 5 channels and selection
                // [4,3,1], the code removes 4 and 3 and stops at index 2, leaving [1].
                if( firstActionIndex == this.ViewModel?.ActionChangeViewModel?.Channels.Count - 1 )
                {
                    for( var index = this.ViewModel.ActionChangeViewModel.Channels.Count - 1; index >= 0; index-- )
                    {
                        if( this.ActionIndex.Count == 0 || this.ActionIndex[0] != index )
                            break;

                        this.ActionIndex.RemoveAt( 0 );
                    }
                }

                this.DataGrid = this.Window == null ? null : DependencyFactory.GetFirstChildOfTypes<DataGrid>( this.Window );
                // Any exception in this method disables the command.
                return this.SetEnabled( this.ActionIndex.Count != 0 && this.Window != null && this.DataGrid != null );
            }
            catch
            {
                return this.SetEnabled( false );
            }
        }
    }
}
