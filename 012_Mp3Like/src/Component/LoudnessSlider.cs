/*
 * Moves the automatic value tooltip of a WPF Slider while the thumb is dragged: it sits to the
 * right of the thumb, and flips to the left once the value reaches Maximum. Both drag handlers run
 * the base Slider logic first, then take the tooltip from the dragged Thumb and swap in one of the
 * placement callbacks below. Each callback returns a single CustomPopupPlacement offset relative
 * to the thumb, which the tooltip popup uses in place of its own positioning. Two reflection
 * helpers reach non-public members of Popup and Slider.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Mp3Like.Component
{
    class LoudnessSlider : Slider
    {
        public LoudnessSlider()
        {
        }

        /// <summary>
        /// The base handler runs first because the base Slider handler is where the automatic
        /// tooltip is attached to the thumb, so the tooltip is only read after that.
        /// </summary>
        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            var thumb = e.OriginalSource as Thumb;

            var autoToolTip = thumb.ToolTip as ToolTip;
            LoudnessSlider ls = e.Source as LoudnessSlider;
            // The test is exact equality, so the tooltip moves to the left only when the value
            // sits exactly at Maximum; any lower value keeps it on the right.
            autoToolTip.CustomPopupPlacementCallback = ls.Maximum == ls.Value? AutoToolTipCustomPlacementCallback_Left: AutoToolTipCustomPlacementCallback_Right;

            var popup = (Popup)autoToolTip.Parent;
        }


        /// <summary>
        /// Re-chooses the placement on every drag step, so the tooltip changes sides as the value
        /// moves onto or off Maximum during a single drag.
        /// </summary>
        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            var thumb = e.OriginalSource as Thumb;

            var autoToolTip = thumb.ToolTip as ToolTip;
            LoudnessSlider ls = e.Source as LoudnessSlider;
            autoToolTip.CustomPopupPlacementCallback = ls.Maximum == ls.Value ? AutoToolTipCustomPlacementCallback_Left : AutoToolTipCustomPlacementCallback_Right;
        }

        /// <summary>
        /// Looks up Popup's non-public instance method Reposition by name; GetMethod returns null
        /// if no such method exists.
        /// </summary>
        public MethodInfo PopupBehavior()
        {
            return typeof(System.Windows.Controls.Primitives.Popup).GetMethod("Reposition", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// Reads Slider's private _autoToolTip field from this instance and returns it as a
        /// ToolTip, or null if the stored object isn't one.
        /// </summary>
        private ToolTip GetAutoToolTip()
        {
            var toolTip = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            return toolTip as ToolTip;
        }

        /// <summary>
        /// Puts the popup fully left of the thumb and centres it vertically; for a 20-high thumb
        /// and a 30-high popup, y = (20 - 30) * 0.5 = -5.
        /// </summary>
        CustomPopupPlacement[] AutoToolTipCustomPlacementCallback_Left(Size popupSize, Size targetSize, Point offset)
        {
            return new CustomPopupPlacement[1]
            {
                new CustomPopupPlacement(
                    new Point(- popupSize.Width, (targetSize.Height - popupSize.Height) * 0.5),
                    PopupPrimaryAxis.Vertical)
            };
        }

        /// <summary>
        /// Puts the popup directly above the thumb with its bottom edge on the thumb's top, centred
        /// horizontally.
        /// </summary>
        CustomPopupPlacement[] AutoToolTipCustomPlacementCallback_Top(Size popupSize, Size targetSize, Point offset)
        {
            return new CustomPopupPlacement[1]
            {
                new CustomPopupPlacement(
                    new Point((targetSize.Width - popupSize.Width) * 0.5, -popupSize.Height),
                    PopupPrimaryAxis.Horizontal)
            };
        }

        /// <summary>
        /// Puts the popup directly below the thumb, starting at the thumb's bottom edge, centred
        /// horizontally.
        /// </summary>
        CustomPopupPlacement[] AutoToolTipCustomPlacementCallback_bottom(Size popupSize, Size targetSize, Point offset)
        {
            return new CustomPopupPlacement[1]
            {
                new CustomPopupPlacement(
                    new Point((targetSize.Width - popupSize.Width) * 0.5, targetSize.Height),
                    PopupPrimaryAxis.Horizontal)
            };
        }

        /// <summary>
        /// Puts the popup just past the thumb's right edge (x = thumb width), centred vertically.
        /// </summary>
        CustomPopupPlacement[] AutoToolTipCustomPlacementCallback_Right(Size popupSize, Size targetSize, Point offset)
        {
            return new CustomPopupPlacement[1]
            {
                new CustomPopupPlacement(
                    new Point(targetSize.Width, (targetSize.Height - popupSize.Height) * 0.5),
                    PopupPrimaryAxis.Vertical)
            };
        }

        /// <summary>
        /// Chooses a side from both AutoToolTipPlacement and Orientation: TopLeft gives left on a
        /// horizontal slider and above otherwise; BottomRight gives below on a horizontal slider
        /// and right otherwise.
        /// </summary>
        CustomPopupPlacement[] AutoToolTipCustomPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            switch (AutoToolTipPlacement)
            {
                case AutoToolTipPlacement.TopLeft:
                    if (Orientation != Orientation.Horizontal)
                    {
                        return new CustomPopupPlacement[1]
                        {
                            new CustomPopupPlacement(
                                new Point((targetSize.Width - popupSize.Width) * 0.5, -popupSize.Height),
                                PopupPrimaryAxis.Horizontal)
                        };
                    }
                    else
                    {
                        return new CustomPopupPlacement[1]
                        {
                            new CustomPopupPlacement(
                                new Point(-popupSize.Width, (targetSize.Height - popupSize.Height) * 0.5),
                                PopupPrimaryAxis.Vertical)
                        };
                    }
                case AutoToolTipPlacement.BottomRight:
                    if (Orientation == Orientation.Horizontal)
                    {
                        return new CustomPopupPlacement[1]
                        {
                            new CustomPopupPlacement(
                                new Point((targetSize.Width - popupSize.Width) * 0.5, targetSize.Height),
                                PopupPrimaryAxis.Horizontal)
                        };
                    }
                    else
                    {
                        return new CustomPopupPlacement[1]
                        {
                            new CustomPopupPlacement(
                                new Point(targetSize.Width, (targetSize.Height - popupSize.Height) * 0.5),
                                PopupPrimaryAxis.Vertical)
                        };
                    }
                case AutoToolTipPlacement.None:
                default:
                    // An empty array gives the popup no custom position to use.
                    return new CustomPopupPlacement[0];
            }
        }
    }
}
