/*
 * Base for View menu commands that holds the debug service and enables them only while the data
 * service has a current project.
 */
namespace Quaneno.QCode.Wpf.Command.Menu
{
    using Quaneno.QCode.Wpf.Model;
    using Quaneno.QCode.Wpf.Service;

    internal class ViewCommand : MenuCommand
    {
        public ViewCommand(DataService service, DebugService debug) : base(service)
        {
            Debugger = debug;
        }

        public DebugService Debugger { get; }

        public override bool CanExecute(object parameter) => this.Service?.CurrentProject != null;
    }
}
