/*
 * Menu action that forwards Export to its owner when that owner is a QColorDialog or a
 * GammaAdjustDialog. It always reports enabled, so with other owners clicking does nothing.
 */
using System;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class ExportCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog ) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.Export();
            }else if(Owner is GammaAdjustDialog ) 
            {
                GammaAdjustDialog dialog=(GammaAdjustDialog)Owner;
                dialog.Export();
            }
        }
        #endregion

        #region IMenuCommand Members
        public override bool IsEnabled => true;
        #endregion
    }
}
