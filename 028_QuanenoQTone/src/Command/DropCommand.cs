/*
 * Opens a project dropped on a window: only the first dropped path is used, and a file whose
 * extension is not .prj in any letter case is ignored. The path and the window's ViewModel go to
 * OpenProjectCommand, which receives the window.
 */
using System;
using System.IO;
using System.Windows;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Window에 Drop 이벤트 핸들러의 기능을 구현합니다. 
    /// </summary>
    internal class DropCommand : ICommands
    {
        public override void Execute( object parameter )
        {
            var e = parameter as Tuple<Window, DragEventArgs>;
            if( e != null )
            {
                var filePaths = e.Item2.Data.GetData( DataFormats.FileDrop, false ) as string[];

				if( filePaths == null || filePaths.Length < 1 ) return;

				var extendsion = Path.GetExtension( filePaths[0] );

				if( extendsion != null && extendsion.ToLower() != ".prj" ) return;

				new OpenProjectCommand( filePaths[0], e.Item1.DataContext as ViewModel ).Execute( e.Item1 );
            }
        }
    }
}
