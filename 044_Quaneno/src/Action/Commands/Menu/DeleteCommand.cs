/*
 * Menu action that deletes marks. A preview bar deletes its own selected mark, while on a color
 * wheel the current point and then every selected point are removed from ColorPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.QColor;

namespace Quaneno.Action.Commands.Menu
{
    public class DeleteCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {
            if(Owner is ColorPreviewControl ) 
            {
                ColorPreviewControl control=(ColorPreviewControl)Owner;
                control.DeleteMark();
            }
            else if(Owner is QColorWheelControl) 
            {
                QColorWheelControl control=(QColorWheelControl)Owner;
				// Removal uses the current point's stored Index, so that index must match the
				// point's position in ColorPoints.
				if (control.CurrentColorPoint != null)
					control.ColorPoints.RemoveAt(control.CurrentColorPoint.Index);
				foreach (QColorWheelControlColorPoint point in control.SelectedColorPoints)
				{
					control.ColorPoints.Remove(point);
                }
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
                if (Owner is ColorPreviewControl)
                {
                    ColorPreviewControl control = (ColorPreviewControl)Owner;
                    return control.SelectedColorMarksCanRemoved;
                }
                else if (Owner is QColorWheelControl)
                {
                    QColorWheelControl control = (QColorWheelControl)Owner;
                    // On the wheel the item is enabled when there is a selection or a current
                    // point, which matches the two removal steps in Run.
                    return control.SelectedColorPoints.Count > 0 || control.CurrentColorPoint != null;
                }
                // Any other owner reports enabled, though Run then does nothing.
                return true;
            }
        }
        #endregion
    }
}
