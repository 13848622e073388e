using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Input-state editor command for VALRATRA; it sets only the state type.
    /// </summary>
    class NY7InputStateCommand : NY7IOStateCommand
    {
        public NY7InputStateCommand()
        {
            this.StateType = IOStateType.InputState;
            
        }

    }
}
