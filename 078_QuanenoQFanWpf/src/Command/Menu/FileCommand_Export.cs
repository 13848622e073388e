/*
 * Menu command that writes the open project to another .qfp file picked in a save dialog. It is
 * enabled only when a data service exists and reports that it holds data, since a null service
 * makes the comparison false. Unsaved changes are saved first, and the export stops if that save
 * fails.
 */
using System;
using System.Windows.Input;
using System.IO;
using Microsoft.Win32;

using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    class FileCommand_Export : FileCommand
    {
        public FileCommand_Export(DataService service, RecentFileService recent)
            : base(service, recent) { }

        public override bool CanExecute(object parameter)
        {
            return (this.Service?.IsNullData == false);
        }

        public override void Run(DataItem item, Exception e)
        {
            if (item.ProjectChange)
            {
                if (!this.Save(item))
                {
                    return;
                }
            }

            var dialog = new SaveFileDialog()
            {
                Filter = "QFP File | *.qfp",
                InitialDirectory = ApplicationSetting.ProjectDirectory
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Exporting onto the project's own path, compared case-insensitively, is
                    // refused with a message; the finally block still restores the cursor after
                    // this return.
                    if (String.Equals(item.FilePath, dialog.FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        MessageService.Show(Id.Exception_Export);
                        return;
                    }

                    // The folder is stored before exporting, so the next dialog opens there even
                    // if the export throws.
                    ApplicationSetting.ProjectDirectory = Path.GetDirectoryName(dialog.FileName);
                    item.Export(dialog.FileName);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }
    }
}
