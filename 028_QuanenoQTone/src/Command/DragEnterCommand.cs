/*
 * Offers a copy effect only for drags that carry files, so other data shows the no-drop cursor;
 * parameters that are not a window/arguments tuple are ignored.
 */
using System;
using System.Windows;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Window에 DragEnter 이벤트핸들러의 기능을 구현합니다.
    /// </summary>
    internal class DragEnterCommand : ICommands
    {
        public override void Execute( object parameter )
        {
            var e = parameter as Tuple<Window, DragEventArgs>;
            if( e != null )
            {
                e.Item2.Effects = e.Item2.Data.GetDataPresent( DataFormats.FileDrop ) ? DragDropEffects.Copy : DragDropEffects.None;
            }
        }
    }
}
