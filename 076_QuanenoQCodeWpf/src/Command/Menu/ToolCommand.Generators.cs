/*
 * Tools menu commands. A tag generator, enabled by the project's QFID setting, picks a generator
 * by chip family, and an IO-expander bin generator opens its dialog. ToolCommand holds an external
 * tool service for subclasses.
 */
namespace Quaneno.QCode.Wpf.Command.Menu
{
    using Quaneno.QCode.Wpf.Model;
    using Quaneno.QCode.Wpf.Service;

    public class ToolCommand : MenuCommand
    {
        public ToolCommand(DataService service, ExternalToolService tool) : base(service)
        {
            Tool = tool;
        }

        public ExternalToolService Tool { get; }
    }

    public class ToolCommand_TagGenerator : MenuCommand
    {
        public ToolCommand_TagGenerator(DataService service) : base(service) { }

        /// <summary>
        /// Stays false when no project is loaded; otherwise it takes the project's QFID.Enabled
        /// flag, set inside the GetData callback.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            bool result = false;
            if (!this.Service.IsNull)
            {
                this.Service.GetData((project, e) =>
                {
                    result = project.QFID.Enabled;
                });
            }
            return result;
        }

        public override void Run(Core.Project.IProject current)
        {
            // The NY7Plus family gets the VALRATRA generator and every other family falls to NX1.
            // CurrentChip must not be null here.
            if (current.CurrentChip.Family == Quaneno.Core.ChipFamily.NY7Plus)
                new NY7TagGenerateCommand { Service = this.Service }.Execute(this.Service);
            else new NX1TagGenerateCommand { Service = this.Service }.Execute(this.Service);
        }
    }

    public class ToolCommand_IOExpanderBinGenerator : MenuCommand
    {
        public ToolCommand_IOExpanderBinGenerator(DataService service) : base(service) { }

        public override void Run(Core.Project.IProject current)
        {
            // Opens the bin generator dialog with a fresh view model; the current project is not
            // passed to it.
            ShowDialogService.ShowDialog<View.IOExpander.Generate.BinGeneratorWindow>(new ViewModel.IOExpander.Generate.BinGeneratorViewModel());
        }
    }
}
