/*
 * Menu command base for editing actions; it holds a build service and an optional debugger, and
 * passes null as its data service.
 */
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    public class EditCommand:MenuCommand
    {
        public EditCommand(BuildService builder, DebugService debug = null) : base(null)
        {
            this.Builder = builder;
            this.Debugger = debug;
        }
        public BuildService Builder { get; }
        public DebugService Debugger { get; }
    }
}
