/*
 * Keeps a value popup beside a templated slider's thumb and lets presses on the track or popup set
 * the value directly. Each handler climbs from the event source to the enclosing Grid and looks up
 * the template parts named "PopupTooltip" and "PART_Track" there. When the value moves, the
 * popup's placement callback is switched between the thumb's left and right, and Popup's
 * non-public Reposition method is invoked through reflection. The _isDragDelta flag is raised on
 * every drag step and cleared when the drag completes; while it is raised, Grid_MouseEnter does
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Mp3Like.Utils;
using System.Reflection;

namespace Mp3Like.Styles.SliderStyle
{
    public partial class SliderStyleTriger : ResourceDictionary
    {
        /// <summary>
        /// Held by the dictionary instance, not by a slider: true from the first DragDelta until
        /// DragCompleted.
        /// </summary>
        bool _isDragDelta = false;  //拖拽标签
        #region Marking Thumb Drag Event
        /// <summary>
        /// The Grid is found from the thumb, so the thumb must sit inside a Grid that holds both
        /// named parts.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Grid grid = UiHelpers.TryFindParent<Grid>((Thumb)e.Source);
            Popup popup = grid.FindName("PopupTooltip") as Popup;
            Track track = grid.FindName("PART_Track") as Track;
            if (popup == null)
                return;

            // A layout pass first, so the track has arranged the thumb for the new value before
            // the popup is placed against it.
            track?.UpdateLayout();
            // At the maximum the popup goes to the thumb's left, anywhere else to its right. If
            // track is null, both sides are null and compare equal, so Left is chosen.
            if (track?.Maximum == track?.Value)
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Left;
            else
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Right;

            //调用方法
            PopupBehavior().Invoke(popup, null);

            // Raised after the popup has been moved; it keeps Grid_MouseEnter out until
            // DragCompleted clears it.
            _isDragDelta = true;
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _isDragDelta = false;
        }
        #endregion


        /// <summary>
        /// The Grid must be the event source itself, and the popup's PlacementTarget must be the
        /// Thumb, whose TemplatedParent supplies the Slider.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_isDragDelta) return;
            Grid grid = e.Source as Grid;
            if (grid == null)
                return;

            Popup popup = grid.FindName("PopupTooltip") as Popup;
            Thumb thumb = popup?.PlacementTarget as Thumb;
            if (thumb == null)
                return;
            var slider = thumb.TemplatedParent as Slider;

            DataGrid dataGrid = UiHelpers.TryFindParent<DataGrid>(grid);
            var scrollViewer = UiHelpers.TryFindParent<ScrollViewer>(grid);
            var widthLeft = (dataGrid?.ActualWidth ?? 0) - grid.ActualWidth;
            var point = VisualTreeHelper.GetOffset(thumb);
            // Hides the popup when the thumb's offset passes a limit built from the ScrollViewer's
            // widths and scroll offset, less widthLeft. Example: ActualWidth 500, ScrollableWidth
            // 100, HorizontalOffset 50, DataGrid 400 and Grid 200 give widthLeft 200 and a limit
            // of 250. A thumb at X 120 gets the popup, and one at X 260 does not. The check is
            // skipped unless both a DataGrid and a ScrollViewer enclose the Grid.
            if (dataGrid != null && scrollViewer != null &&
                scrollViewer.ActualWidth - scrollViewer.ScrollableWidth + scrollViewer.HorizontalOffset - widthLeft < point.X)
            {
                popup.BringIntoView();
                popup.IsOpen = false;
                return;
            }

            // Same left/right rule as during a drag, read from the Slider. A null slider compares
            // null with null and picks Left.
            if (slider?.Maximum == slider?.Value)
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Left;
            else
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Right;

            popup?.BringIntoView();
            popup.IsOpen = true;
        }

        /// <summary>
        /// ValueFromPoint maps the press position, in track coordinates, to a value, so the thumb
        /// jumps straight to the press.
        /// </summary>
        private void Track_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var track = sender as Track;
            if (track == null) return;
            Point pos = e.MouseDevice.GetPosition(track);
            var newValue = track.ValueFromPoint(pos);
            track.Value = newValue;
        }

        /// <summary>
        /// After a press on the track, the popup is placed again for the new value, with the same
        /// rule and reflection call as a drag step.
        /// </summary>
        private void Track_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var track = sender as Track;
            Grid grid = UiHelpers.TryFindParent<Grid>(track);
            var popup = grid.FindName("PopupTooltip") as Popup;

            if (popup == null) return;

            if (track?.Maximum == track?.Value)
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Left;
            else
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Right;

            //调用方法
            PopupBehavior().Invoke(popup, null);
        }

        /// <summary>
        /// The position is measured relative to the track, so a press on the popup moves the value
        /// as if the track had been pressed at that point.
        /// </summary>
        private void Popup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var popup = sender as Popup;
            Grid grid = UiHelpers.TryFindParent<Grid>(popup);
            var track = grid.FindName("PART_Track") as Track;
            if (track == null) return;
            Point pos = e.MouseDevice.GetPosition(track);
            var newValue = track.ValueFromPoint(pos);
            track.Value = newValue;
        }

        private void Popup_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var popup = sender as Popup;
            Grid grid = UiHelpers.TryFindParent<Grid>(popup);
            var track = grid.FindName("PART_Track") as Track;

            if (popup == null) return;

            if (track?.Maximum == track?.Value)
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Left;
            else
                popup.CustomPopupPlacementCallback = CustomPlacementCallback_Right;

            //调用方法
            PopupBehavior().Invoke(popup, null);

        }

        /// <summary>
        /// Closes the popup on leaving the Grid, even during a drag.
        /// </summary>
        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            //判断弹出标签
            var grid = e.Source as Grid;
            var popup = grid?.FindName("PopupTooltip") as Popup;
            if (popup == null)
                return;
            popup.IsOpen = false;
        }


        #region mousedrag
        //  left
        private CustomPopupPlacement[] CustomPlacementCallback_Left(Size popupSize, Size targetSize, Point offset)
        {
            // Offsets are relative to the thumb's top-left: the popup ends 2 units left of the
            // thumb, centred vertically. A 40×20 popup on a 10×16 thumb gives (-42, -2).
            Point realMousePos = new Point(
             (-popupSize.Width) - 2,
                 (targetSize.Height - popupSize.Height) * 0.5);

            CustomPopupPlacement placement1 = new CustomPopupPlacement(realMousePos, PopupPrimaryAxis.Vertical);
            return new CustomPopupPlacement[] { placement1 };
        }

        // top
        private CustomPopupPlacement[] CustomPlacementCallback_Top(Size popupSize, Size targetSize, Point offset)
        {
            Point realMousePos = new Point(
            (targetSize.Width - popupSize.Width) * 0.5,
                 (-popupSize.Height));
            CustomPopupPlacement placement1 = new CustomPopupPlacement(realMousePos, PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[] { placement1 };
        }
        // bottom
        private CustomPopupPlacement[] CustomPlacementCallback_bottom(Size popupSize, Size targetSize, Point offset)
        {
            Point realMousePos = new Point(
               (targetSize.Width - popupSize.Width) * 0.5,
                 targetSize.Height);
            CustomPopupPlacement placement1 = new CustomPopupPlacement(realMousePos, PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[] { placement1 };
        }

        // right
        private CustomPopupPlacement[] CustomPlacementCallback_Right(Size popupSize, Size targetSize, Point offset)
        {


            // Mirror of the left placement: it starts 2 units past the thumb's right edge. The
            // same sizes give (12, -2).
            Point realMousePos = new Point(
             targetSize.Width + 2,
                 (targetSize.Height - popupSize.Height) * 0.5);
            CustomPopupPlacement placement1 = new CustomPopupPlacement(realMousePos, PopupPrimaryAxis.Vertical);
            return new CustomPopupPlacement[] { placement1 };

        }
        #endregion

        /// <summary>
        /// Fetches Popup's non-public instance method Reposition. The handlers invoke it after
        /// changing the callback so the open popup is placed again. GetMethod returns null if no
        /// such method exists.
        /// </summary>
        public MethodInfo PopupBehavior()
        {
            MethodInfo methodInfo = typeof(Popup).GetMethod("Reposition", BindingFlags.Instance | BindingFlags.NonPublic);
            return methodInfo;
        }
    }

}
