/*
 * Menu action that calls EqualInterval on an owning QColorDialog. The dialog's CanEqualInterval
 * decides whether the item is enabled; any other owner leaves it disabled, and Run then does
 * nothing.
 */
using System;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using QColorWheelControl = Quaneno.Action.Gui.QColor.QColorWheelControl;

namespace Quaneno.Action.Commands.Menu
{
    public class EqualIntervalCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog ) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.EqualInterval();
            }
            else
            {
            }
        }
        #endregion

        #region IMenuCommand Members

        public override bool IsEnabled
        {
            get
            {
                if(Owner is QColorDialog ) 
                {
                    QColorDialog dialog=(QColorDialog)Owner;
                    return dialog.CanEqualInterval;
                }
                return false;
            }
        }
        #endregion
    }
}
