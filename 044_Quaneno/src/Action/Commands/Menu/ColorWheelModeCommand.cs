/*
 * Menu toggle for a QColorDialog's color-wheel mode: Run flips the flag, IsChecked mirrors it for
 * the check mark, and IsEnabled follows the dialog's CanPickColorMode.
 */
using System;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    public class ColorWheelModeCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is QColorDialog ) 
            {
                QColorDialog dialog=(QColorDialog)Owner;
                dialog.ColorWheelMode=!dialog.ColorWheelMode;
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
                // The value is read live from the dialog rather than stored, so the menu shows the
                // current mode after each status refresh; other owners report unchecked.
                if(Owner is QColorDialog ) 
                {
                    QColorDialog dialog=(QColorDialog)Owner;
                    return dialog.ColorWheelMode;
                }else
                    return false;
            }
        }
        public override bool IsEnabled
        {
            get
            {
                // Disabled for any owner other than a QColorDialog.
                if(Owner is QColorDialog ) 
                {
                    QColorDialog dialog=(QColorDialog)Owner;
                    return dialog.CanPickColorMode;
                }
                return false;
            }
        }
        #endregion
    }
}
