/*
 * Menu commands for opening, saving and exiting, plus the handler that runs when the main window
 * is closing. Opening and closing work on the project fetched by Service.GetData and go ahead only
 * when Close accepts closing the current project. A successful open loads the editor content and
 * the project, reparses, records the file and restores breakpoints from the debugger. Saving
 * writes in place when the file exists and otherwise falls back to Save As, which also saves debug
 * data. The closing handler disposes services when the close succeeds and cancels the window close
 * otherwise.
 */
using Microsoft.Win32;
using Quaneno.Bin.UpdateableResource;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.Resource.Convert;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    internal class FileCommand_Open : CloseFileCommand
    {
        public FileCommand_Open(DataService service, DebugService debug, FileService file, BuildService build) : base(service, debug, file, build)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !Builder.IsBuilding;
        }
        public override void Execute(object parameter)
        {
            // Multiselect is off, so files[0] is the only chosen file.
            if (ShowDialogService.OpenFileDialog(new OpenFileInfo() { Filter = FileService.FileFilters, Multiselect = false }, out string[] files))
            {
                Open(files[0]);
            }
        }
        public void Open(string fileName)
        {
            Service.GetData((project, e) =>
            {
                if (Close(project))
                {
                    if (OpenFile(fileName))
                    {
                        // Breakpoints are restored only after OpenFile succeeds, using what
                        // Debugger.OpenDBG returns for the same file name.
                        LayoutManager.Content.InitilizeBreakpoint(Debugger.OpenDBG(fileName));
                    }
                }
            });
        }
        bool OpenFile(string fileName)
        {
            try
            {
                // The parser thread is halted while the content and project are swapped, and the
                // finally block restarts it whether loading succeeded or threw.
                ParserService.StopParserThread();
                ApplicationSetting.QcFileDirectory = Path.GetDirectoryName(fileName);
                LayoutManager.LoadContent(fileName);
                Service.LoadProject(fileName);
                ParserService.Reparse();
                FileService.InsertRecentFile(fileName);
                FileService.RaiseFileNameChanged(fileName);
                new PKGTestModeCommand() { Service = Service }.Execute(Service);
                return true;
            }
            catch (Exception e)
            {
                // A failed load closes any partly loaded content, shows the exception message and
                // returns false, so no breakpoints are restored.
                LayoutManager.CloseContent();
                MessageService.ShowDialog(e.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                ParserService.StartParserThread();
            }
        }
    }
    internal class FileCommand_Save : FileCommand
    {

        public FileCommand_Save(DataService service, DebugService debug, FileService file) : base(service, debug, file)
        {

        }
        public override bool CanExecute(object parameter)
        {
            return LayoutManager.Content != null && !(Debugger.Mode == DebugMode.Debug);
        }
        public override void Run(IProject current)
        {
            // An existing file is saved in place and the method returns without calling SaveDBG;
            // only the Save As path below saves debug data.
            if (File.Exists(current.FileName))
            {
                FileService.SaveFile(current.FileName, current);
                return;
            }
          
            if (FileService.SaveAs(current))
            {
                Debugger.SaveDBG();
            }
        }
    }
    internal class FileCommand_SaveAs : FileCommand_Save
    {
        public FileCommand_SaveAs(DataService service, DebugService debug, FileService file) : base(service, debug, file)
        {

        }
        /// <summary>
        /// Always prompts through SaveAs, even when the file already exists; CanExecute is
        /// inherited from the save command.
        /// </summary>
        public override void Run(IProject current)
        {

            if (FileService.SaveAs(current))
            {
                Debugger.SaveDBG();
            }
        }
    }

    internal class FileCommand_Exit : CloseFileCommand
    {
        public FileCommand_Exit(DataService service, DebugService debug, FileService file, BuildService build) : base(service, debug, file, build)
        {
        }
        public override bool CanExecute(object parameter)
        {
            return true;
        }
        public override void Run(IProject current)
        {

            // The project, the content and the main window are closed only when Close allows it.
            if (Close(current))
            {
                Service.CloseProject();
                LayoutManager.CloseContent();
                Application.Current.MainWindow.Close();
            }
        }
    }

    internal class CloseFileCommand_Closing : CloseFileCommand

    {
        public CloseFileCommand_Closing(DataService service, DebugService debug, FileService file, BuildService build) : base(service, debug, file, build)
        {
        }

        public override void Execute(object parameter)
        {
            // Acts only when raised with window-closing CancelEventArgs; any other parameter does
            // nothing.
            if (parameter is CancelEventArgs args)
            {
                Service.GetData((project, ex) =>
                {
                    if (Close(project))
                    {
                        ViewModelLocator.Cleanup();
                        Builder.Dispose();
                        FileService.Dispose();
                        ParserService.StopParserThread();
                        DeviceService.Dispose();
                        Debugger.Dispose();
                        ApplicationSetting.Save();
                        return;
                    }
                    // Setting Cancel keeps the window open when closing the project was refused.
                    args.Cancel = true;
                });
            }
        }
    }

}
