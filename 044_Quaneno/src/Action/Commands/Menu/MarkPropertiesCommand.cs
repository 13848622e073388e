/*
 * Menu entry that always reports disabled; its Run performs no action.
 */
using System;

namespace Quaneno.Action.Commands.Menu
{
    public class MarkPropertiesCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
        }
        #endregion

        #region IMenuCommand Members

        public override bool IsEnabled => false;
        #endregion
    }
}
