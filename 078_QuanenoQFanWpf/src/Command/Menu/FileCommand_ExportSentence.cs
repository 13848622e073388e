/*
 * Menu command that asks for a CSV path and writes the item to it through CSV_Sentence_Writer; it
 * is enabled only while the data service holds data, and an exception from the write is shown in
 * an error dialog.
 */
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Microsoft.Win32;
using System;
using Quaneno.QFan.Wpf.Files.CSV;
using System.Windows;
using Quaneno.QFan.Wpf.Core;
using System.IO;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class FileCommand_ExportSentence : CommandBase
    {
        public FileCommand_ExportSentence( DataService service )
            : base( service )
        {
        }

        public override bool CanExecute(object parameter)
        {
            // A null Service gives null, which is not equal to false, so the command is disabled
            // in that case too.
            return Service?.IsNullData == false;
        }
        public override void Run( DataItem item, Exception e )
        {
            var csv = new SaveFileDialog
            {
                Filter = "CSV File | *.csv",
                InitialDirectory = ApplicationSetting.ImportDirectory,
            };

            if( csv.ShowDialog() == true )
            {
                try
                {
                    new CSV_Sentence_Writer().Write( csv.FileName, item );
                    // The folder is remembered only after a successful write, and it is stored in
                    // the same setting the import command uses.
                    ApplicationSetting.ImportDirectory = Path.GetDirectoryName( csv.FileName );
                }
                catch( System.Exception ex )
                {
                    MessageService.ShowDialog( ex.Message, MessageBoxButton.OK, MessageBoxImage.Error );
                }
            }
        }
    }
}
