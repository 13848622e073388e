using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Window에 Closing이벤트핸들러의 기능을 구현합니다.
    /// </summary>
    internal class ClosingCommand : ICommands
    {
        /// <summary>
        /// Expects a KeyValuePair&lt;Window, CancelEventArgs&gt;. Any other type, or a window
        /// without a ViewModel, does nothing. Choosing No skips the save, and a save that leaves
        /// changes pending cancels the closing.
        /// </summary>
        public override void Execute( object parameter )
        {
            var e = ( parameter as KeyValuePair<Window, CancelEventArgs> ? ).GetValueOrDefault();
            var viewModel = e.Key?.DataContext as ViewModel;

            if( viewModel == null ) return;

            GuiFactory.CancelUiEdit( e.Key );

            if( !viewModel.ProjectStatus.HaveProject ) return;

            if( QToneProjectFactory.IsSave( viewModel ) )
            {
                // A project that has never been saved has an empty path, so the prompt shows the
                // default project name instead.
                var result = MessageBoxFactory.MessageBoxShow( e.Key, ErrorCode.W0004, MessageBoxButton.YesNo, viewModel.ProjectStatus.ProjectPath == string.Empty ? viewModel.ProjectStatus.DefaultProjectName : viewModel.ProjectStatus.ProjectPath );

                if( result == MessageBoxResult.Yes )
                {
                    new SaveCommand( viewModel ).Execute( new object[] {e.Key, viewModel.QToneProject} );
                    if( QToneProjectFactory.IsSave( viewModel ) )
                    {
                        e.Value.Cancel = true;
                        return;
                    }
                }
            }

            // Records the last project body and deletes the temp project whether or not the user
            // saved.
            GuiFactory.RecordLastBody( viewModel.QToneProject );
            viewModel.ProjectStatus.DeleTempProject();
        }
    }
}
