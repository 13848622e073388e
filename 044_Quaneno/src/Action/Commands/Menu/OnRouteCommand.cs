/*
 * Switches color marks to the on-route mode and reports whether that mode is current. With a
 * ColorPreviewControl owner it sets the mark type on that control. With a QColorWheelControl owner
 * it reads the wheel's selected points but writes through the QColorTakeTurnControl placed in Tag,
 * so Tag has to be set before Run. With any other owner Run has no effect.
 */
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.QColor;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 航路点命令。
    /// </summary>
    public class OnRouteCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            // The preview-control test comes first, so the wheel branch runs only when Owner is
            // not a ColorPreviewControl.
            ColorPreviewControl ctrlPreview = Owner as ColorPreviewControl;
            if (null != ctrlPreview)
            {
                ColorPreviewControl ctrlPrewContainer = ctrlPreview as ColorPreviewControl;
                ctrlPrewContainer.SetMarkType(ColorMarkType.OnRoute);
            }
            else if (Owner is QColorWheelControl)
            {
                // The wheel is not changed directly here. The mode goes to the take-turn control
                // in Tag, and nothing happens if Tag holds something else.
                QColorTakeTurnControl qColorTakeTurn = Tag as QColorTakeTurnControl;
                if (null != qColorTakeTurn)
                {
                    QColorTakeTurnControl qColorTaskTurnContainer = qColorTakeTurn as QColorTakeTurnControl;
                    qColorTaskTurnContainer.SetSelectedMarkType(ColorMode.OnRoute);
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// 是否可用。
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                // Preview owners and unknown owners both end at true. A wheel owner is enabled
                // only while at least one point is selected.
                if (Owner is ColorPreviewControl)
                {
                }
                else if (Owner is QColorWheelControl)
                {
                    QColorWheelControl wheelContainer = Owner as QColorWheelControl;
                    if (null != wheelContainer)
                    {
                        return wheelContainer.SelectedColorPoints.Count > 0;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 是否选中。
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                ColorPreviewControl ctrlPreview = Owner as ColorPreviewControl;
                if (null != ctrlPreview)
                {
                    ColorPreviewControl ctrlPrewContainer = ctrlPreview as ColorPreviewControl;
                    return ctrlPrewContainer.Type == ColorMarkType.OnRoute;
                }
                else
                {
                    QColorWheelControl qColorWheel = Owner as QColorWheelControl;
                    if (null != qColorWheel)
                    {
                        QColorWheelControl qColorWheelContainer = qColorWheel as QColorWheelControl;
                        // The mode of the most recently selected point decides the result. With
                        // points selected in modes NoChange then OnRoute, the item shows checked;
                        // in the reverse order it does not.
                        return qColorWheelContainer.SelectedColorPoints.Count > 0 &&
                               (qColorWheelContainer.SelectedColorPoints[qColorWheelContainer.SelectedColorPoints.Count - 1].Mode == ColorMode.OnRoute);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 标志。
        /// </summary>
        public object Tag { get; set; }
    }
}
