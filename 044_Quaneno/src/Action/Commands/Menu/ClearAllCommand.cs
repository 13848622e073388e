/*
 * Menu action that clears every custom color of an owning QColorDialog. It reports enabled even
 * for other owners, and with those Run does nothing.
 */
using System;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class ClearAllCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.ClearAllCustomColors();
            }
        }
        #endregion

        #region IMenuCommand Members
        public override bool IsEnabled => true;
        #endregion
    }
}
