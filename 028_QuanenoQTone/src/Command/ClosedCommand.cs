using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Window에 Closed이벤트핸들러의 기능을 구현합니다. 
    /// </summary>
    internal class ClosedCommand : ICommands
    {
        /// <summary>
        /// This handler does nothing. Cleanup for editor windows is done in the Closed handler set
        /// up when the window opens.
        /// </summary>
        public override void Execute( object parameter )
        {
        }
    }
}
