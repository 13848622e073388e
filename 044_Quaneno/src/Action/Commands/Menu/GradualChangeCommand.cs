/*
 * Menu action that selects the gradual-change mark type. On a preview bar it sets the bar's mark
 * type directly; on a color wheel it delegates to a QColorTakeTurnControl supplied through Tag.
 * IsEnabled and IsChecked read the owner's current selection, so the menu shows whether the mode
 * already applies.
 */
using System;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.QColor;
using QColorWheelControl = Quaneno.Action.Gui.QColor.QColorWheelControl;

namespace Quaneno.Action.Commands.Menu
{
    public class GradualChangeCommand : AbstractMenuCommand
    {
        #region ICommand Members

        public override void Run()
        {            
            if(Owner is ColorPreviewControl ) 
            {
                ColorPreviewControl control=(ColorPreviewControl)Owner;
                control.SetMarkType(ColorMarkType.GradualChange);
            }
            else if(Owner is QColorWheelControl) 
            {
                // With a wheel owner the wheel itself is not changed, and if Tag is not a
                // QColorTakeTurnControl nothing happens.
                QColorTakeTurnControl takeTurnControl=this.Tag as QColorTakeTurnControl;
                if(takeTurnControl!=null)
                {
                    takeTurnControl.SetSelectedMarkType(Quaneno.Action.Gui.QColor.ColorMode.GradualChange);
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
                // A preview-bar owner falls through to the final return, so it is always enabled.
                if(Owner is ColorPreviewControl ) 
                {
                }
                else if(Owner is QColorWheelControl) 
                {
                    QColorWheelControl control=(QColorWheelControl)Owner;
                    return control.SelectedColorPoints.Count>0;
                }
                return true;
            }
        }
        public override bool IsChecked 
        {
            get
            {
                if(Owner is ColorPreviewControl ) 
                {
                    ColorPreviewControl control=(ColorPreviewControl)Owner;
                    return control.Type==ColorMarkType.GradualChange;
                }
                else if(Owner is QColorWheelControl) 
                {
                    QColorWheelControl control=(QColorWheelControl)Owner;
                    // Only the last selected point decides the check mark. If three points are
                    // selected and the last uses another mode, the item shows unchecked even when
                    // the first two are GradualChange.
                    return control.SelectedColorPoints.Count>0 &&
                        control.SelectedColorPoints[control.SelectedColorPoints.Count-1].Mode==ColorMode.GradualChange;
                }
                return false;
            }
        }
        #endregion

        public Object Tag { get; set; }
    }
}
