/*
 * Menu toggle for a QColorDialog's Loop flag: Run inverts it and IsChecked reads it back, so the
 * check mark tracks the dialog after each status refresh. Other owners leave the item unchecked,
 * and Run does nothing for them.
 */
using System;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class LoopCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog ) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.Loop=!dialog.Loop;
            }
            else
            {
            }
        }
        #endregion

        #region IMenuCommand Members
        public override bool IsEnabled => true;
        public override bool IsChecked
        {
            get
            {
                if(Owner is QColorDialog ) 
                {
                    QColorDialog dialog=(QColorDialog)Owner;
                    return dialog.Loop;
                }else
                    return false;
            }
        }
        #endregion
    }
}
