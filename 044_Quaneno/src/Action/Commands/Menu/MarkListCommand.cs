/*
 * Menu entry that always reports enabled; its Run performs no action.
 */
using System;

namespace Quaneno.Action.Commands.Menu
{
    public class MarkListCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
        }
        #endregion

        #region IMenuCommand Members

        public override bool IsEnabled => true;
        #endregion
    }
}
