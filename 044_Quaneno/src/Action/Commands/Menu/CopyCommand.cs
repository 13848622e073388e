/*
 * Menu action that calls Copy on an owning GammaAdjustDialog. It always reports enabled, so with
 * any other owner the item can be clicked but Run does nothing.
 */
using System;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class CopyCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is GammaAdjustDialog ) 
            {
                GammaAdjustDialog dialog=(GammaAdjustDialog)Owner;
                dialog.Copy();
            }
        }
        #endregion

        #region IMenuCommand Members

        public override bool IsEnabled => true;
        #endregion
    }
}
