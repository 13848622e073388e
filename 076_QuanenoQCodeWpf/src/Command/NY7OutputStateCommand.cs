using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Output-state editor command for VALRATRA; it sets only the state type, and the view model comes
    /// from NY7IOStateCommand.
    /// </summary>
    class NY7OutputStateCommand : NY7IOStateCommand
    {
        public NY7OutputStateCommand()
        {
            this.StateType = IOStateType.OutputState;
            
        }
    }
}
