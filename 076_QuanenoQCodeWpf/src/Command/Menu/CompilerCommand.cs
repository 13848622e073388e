/*
 * Menu commands that compile the current project. CompilerCommand keeps the debug, file and build
 * services for its subclasses. It allows a build only when the data service can build, no build is
 * running and the debugger is idle. IsReadyToBuild prepares the project in order: it closes the
 * current device, converts melody data when a database is named, and saves dirty editor content.
 * Any failed step returns false so the caller skips the build. CompilerCommand_Build runs that
 * preparation and then starts the build with its chip service.
 */
using GalaSoft.MvvmLight.Command;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    public class CompilerCommand : MenuCommand
    {
        public CompilerCommand(DataService service, DebugService debug, FileService file, BuildService builder) : base(service)
        {
            this.Debugger = debug;
            this.FileService = file;
            this.Builder = builder;
        }
        public DebugService Debugger { get; }
        public FileService FileService { get; }
        public BuildService Builder { get; }

        public override bool CanExecute(object parameter)
        {
            return Service.CanBuild && !Builder.IsBuilding && Debugger.Mode == DebugMode.None;
        }
        public bool IsReadyToBuild(Core.Project.IProject current)
        {
            
            // Closing the device comes first; if it fails, nothing is converted or saved.
            if (!this.Debugger.CloseCurrentDevice())
                return false;

            // Melody conversion runs only when MelodyDatabase has non-blank text.
            if (!string.IsNullOrWhiteSpace(current.MelodyDatabase))
            {
                if (!FileService.CovertMelodyData(Service))
                {
                    return false;
                }
            }

            // Saving here lets the build read what the editor shows instead of the last saved
            // file.
            if (Editor.LayoutManager.Content.IsDirty)
            {
                if (System.IO.File.Exists(Editor.LayoutManager.Content.FileName))
                {
                    return FileService.SaveFile(Editor.LayoutManager.Content.FileName, current);
                }
                else
                {
                    // Content with no file on disk goes through Save As. The debug info is saved
                    // only after that succeeds; a cancelled or failed Save As returns false.
                    if (FileService.SaveAs(current))
                    {
                        Debugger.SaveDBG();
                        return true;
                    }
                    return false;
                }
            }

            return true;
        }
        
    }
    public class CompilerCommand_Build : CompilerCommand
    {
        public CompilerCommand_Build(DataService service,DebugService debug,FileService file,BuildService build ,Core.Service.ChipService chips) : base(service,debug,file,build)
        {
            this.Chips = chips;
        }
        protected Core.Service.ChipService Chips { get; }
        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) ;
        }
        public override void Run(Core.Project.IProject current)
        {
            if(IsReadyToBuild(current))
            {
                this.Builder.Build(current,Chips);
            }
        }
    }

}
