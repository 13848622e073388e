/*
 * Starts the QWriter tool with a path taken from the current item's file. It shows message 46 if
 * no tool info is found and message 22 if the invoke returns false.
 */
using Quaneno.Tools;
using Quaneno.Tools.QWriter;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using System;
using System.IO;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class ToolCommand_QWriter : CommandBase
    {
        public ToolCommand_QWriter( DataService service )
            : base( service )
        {
        }

        public override void Run( DataItem item, Exception e )
        {
            var tool = ToolInfoManager.GetInfo( ToolId.QWriter );

            if( tool == null )
            {
                MessageService.Show( 46 );
                return;
            }

            // With no item, the tool receives an empty path.
            var folder = string.Empty;

            if( item != null )
            {
                // For dir\fan.prj it first tries dir\fan_Pack.bin and falls back to dir\fan.bin
                // when that file does not exist.
                folder = Path.Combine( Path.GetDirectoryName( item.FilePath ) ?? string.Empty, Path.GetFileNameWithoutExtension( item.FilePath ) + "_Pack.bin" );

                if( !File.Exists( folder ) )
                {
                    folder = Path.ChangeExtension( item.FilePath, ".bin" );
                }
            }

            if( !tool.Invoke( new QWriterInvokeParameter( folder ) { ShowDialog = true } ) )
            {
                MessageService.Show( 22 );
            }
        }
    }
}
