/*
 * Rebuild command that keeps the build command's dependencies and inherited readiness check but
 * replaces Run so that the builder's Rebuild is called with the current project and chip service.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Gui;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Core.Service;

 namespace Quaneno.QCode.Wpf.Command.Menu
{

    public class CompilerCommand_Rebuild : CompilerCommand_Build
    {
        public CompilerCommand_Rebuild(DataService service, DebugService debug, FileService file, BuildService build, ChipService chips):base(service,debug,file,build, chips)
        {
        }

        public override void Run(IProject current)
        {
            // When the inherited check says the project isn't ready, Run does nothing.
            if(IsReadyToBuild(current))
                Builder.Rebuild(current, Chips);
        }
    }
}
