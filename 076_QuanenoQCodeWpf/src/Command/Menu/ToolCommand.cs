/*
 * Tools-menu commands that each launch one external program through ExternalToolService, exposed
 * as Tool. Each one overrides only Run, which receives the current project. The QMidi, QWriter,
 * QTouch and Vixen converter launchers pass that project on, while QuickIO and the Visio command
 * ignore it.
 */
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    public class ToolCommand_QMidi : ToolCommand
    {

        public ToolCommand_QMidi(Model.DataService service, ExternalToolService tool) : base(service, tool)
        {
        }

        public override void Run(Core.Project.IProject current)
        {
            Tool.InvokeQMidi(current);
        }
    }
    public class ToolCommand_QWriter : ToolCommand
    {

        public ToolCommand_QWriter(Model.DataService service, ExternalToolService tool) : base(service, tool)
        {
        }

        public override void Run(Core.Project.IProject current)
        {
            Tool.InvokeQWriter(current);
        }
    }
    public class ToolCommand_QuickIO : ToolCommand
    {

        public ToolCommand_QuickIO(Model.DataService service, ExternalToolService tool) : base(service, tool)
        {
        }

        public override void Run(Core.Project.IProject current)
        {
            // The project argument is not passed on; QuickIO is launched without it.
            Tool.InvokeQuickIO();
        }
    }

    public class ToolCommand_Visio : ToolCommand
    {

        public ToolCommand_Visio(Model.DataService service, ExternalToolService tool) : base(service, tool)
        {
        }

        public override void Run(Core.Project.IProject current)
        {
            
            // This command calls InvokeQVisio and, like QuickIO, does not pass the project.
            Tool.InvokeQVisio();
        }
    }


    public class ToolCommand_QTouch : ToolCommand
    {
        public ToolCommand_QTouch(Model.DataService service, ExternalToolService tool) : base(service, tool)
        {
        }

        public override void Run(Core.Project.IProject current)
        {
            Tool.InvokeQTouch(current);
        }
    }
    public class ToolCommand_VixenConverter : ToolCommand
    {
        public ToolCommand_VixenConverter(Model.DataService service, ExternalToolService tool) : base(service, tool)
        {
        }

        public override void Run(Core.Project.IProject current)
        {
            // The current project is handed to the converter launch, as it is for QMidi, QWriter
            // and QTouch.
            Tool.InvokeVixenConverter(current);
        }
    }
}
