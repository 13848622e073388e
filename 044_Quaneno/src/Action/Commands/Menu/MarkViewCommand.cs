/*
 * Menu toggle for a QColorDialog's MarkView flag: Run inverts it and IsChecked reads it live from
 * the dialog. Enablement keeps the inherited default, and any other owner leaves the item
 * unchecked with Run doing nothing.
 */
using System;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class MarkViewCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog ) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.MarkView=!dialog.MarkView;
            }
            else
            {
            }
        }
        #endregion

        #region IMenuCommand Members

        public override bool IsChecked
        {
            get
            {
                if(Owner is QColorDialog ) 
                {
                    QColorDialog dialog=(QColorDialog)Owner;
                    return dialog.MarkView;
                }else
                    return false;
            }
        }
        #endregion
    }
}
