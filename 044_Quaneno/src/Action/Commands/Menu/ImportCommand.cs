/*
 * Menu action that forwards Import to an owning QColorDialog or GammaAdjustDialog. It always
 * reports enabled, and for any other owner Run does nothing.
 */
using System;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class ImportCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog ) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.Import();
            }
            else if(Owner is GammaAdjustDialog ) 
            {
                GammaAdjustDialog dialog=(GammaAdjustDialog)Owner;
                dialog.Import();
            }
        }
        #endregion

        #region IMenuCommand Members

        public override bool IsEnabled => true;
        #endregion
    }
}
