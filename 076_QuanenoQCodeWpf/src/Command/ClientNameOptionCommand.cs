/*
 * Lets the user edit the project's client name in a dialog filled from the current options, and on
 * confirmation replaces the Client assignment in the option section.
 */
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.ClientName;
using Quaneno.QCode.Wpf.ViewModel.Option.ClientName;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Client name option  command.
    /// </summary>
    class ClientNameOptionCommand : SectionCommand
    {
        /// <summary>
        /// Run client name option command.
        /// </summary>
        public override void Run()
        {
            ClientViewModel viewModel = new ClientViewModel()
            {
                Text = CurrentProject.Options.ClientName
            };
            // Comparing with true means a false or null dialog result writes nothing.
            if (ShowDialog<ClientWindow>(viewModel, true) == true)
            {
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent("Client", viewModel.Text)
                );
            }
        }
    }
}
