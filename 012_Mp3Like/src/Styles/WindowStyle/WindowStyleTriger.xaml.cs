/*
 * Provides title-bar, border and system-menu behaviour for a custom window template. Border
 * handlers start a native resize from an edge or corner, title-bar handlers move, maximize or
 * restore the window, and the icon or right button shows the system menu. Every handler obtains
 * the owning Window via LocalExtensions.ForWindowFromTemplate, starting from the element that
 * raised the event. A resize is a WM_SYSCOMMAND carrying SC_SIZE plus a SizingAction code, and a
 * menu choice is sent back as WM_SYSCOMMAND. _titleBarDoubleClick carries a double-click over to
 * the next title-bar move so the window just maximized is not restored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
using Mp3Like.Utils;

namespace Mp3Like.Styles.WindowStyle
{
    public partial class WindowStyleTriger : ResourceDictionary
    {
        /// <summary>
        /// These are the Win32 WMSZ edge codes, left 1 through bottom-right 8. DragSize adds one to
        /// SC_SIZE to select the edge or corner to drag.
        /// </summary>
        public enum SizingAction
        {
            North = 3,
            South = 6,
            East = 2,
            West = 1,
            NorthEast = 5,
            NorthWest = 4,
            SouthEast = 8,
            SouthWest = 7
        }

        /// <summary>
        /// Set by a title-bar double-click; reset after the next move made with the left button
        /// held.
        /// </summary>
        private bool _titleBarDoubleClick;

        private void OnSizeSouth(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.South);
        }

        private void OnSizeNorth(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.North);
        }

        private void OnSizeEast(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.East);
        }

        private void OnSizeWest(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.West);
        }

        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.NorthWest);

        }

        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.NorthEast);

        }

        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.SouthEast);
        }

        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e)
        {
            OnSize(sender, SizingAction.SouthWest);
        }

        /// <summary>
        /// Acts only while the left button is down and the window is Normal; edge presses on
        /// maximized or minimized windows do nothing.
        /// </summary>
        private void OnSize(object sender, SizingAction action)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                LocalExtensions.ForWindowFromTemplate(sender, w => {
                    if (w.WindowState == WindowState.Normal)
                    {
                        DragSize(w.GetWindowHandle(), action);
                    }
                });
            }
        }

        /// <summary>
        /// A double-click closes the window. A single click shows the system menu at (2, 28) in
        /// window coordinates while the icon holds mouse capture.
        /// </summary>
        private void IconMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount > 1)
            {
                LocalExtensions.ForWindowFromTemplate(sender, w => w.Close());
                return;
            };

            LocalExtensions.ForWindowFromTemplate(sender, w => {
                var height = 28;
                e.MouseDevice.Capture((FrameworkElement)sender);
                var point = new Point(2, height);
                ShowSystemMenu(w, point);
                e.MouseDevice.Capture(null);
            });
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            LocalExtensions.ForWindowFromTemplate(sender, w => w.Close());
        }

        private void MinButtonClick(object sender, RoutedEventArgs e)
        {
            LocalExtensions.ForWindowFromTemplate(sender, w => w.WindowState = WindowState.Minimized);
        }

        /// <summary>
        /// Maximized becomes Normal; every other state, Minimized included, becomes Maximized.
        /// </summary>
        private void MaxButtonClick(object sender, RoutedEventArgs e)
        {
            LocalExtensions.ForWindowFromTemplate(sender, window => window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
        }

        /// <summary>
        /// A double-click toggles maximize and raises the flag. A single press starts WPF's
        /// DragMove, which runs until release.
        /// </summary>
        private void TitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount > 1)
            {
                MaxButtonClick(sender, e);
                _titleBarDoubleClick = true;
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                LocalExtensions.ForWindowFromTemplate(sender, w => w.DragMove());
            }
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                LocalExtensions.ForWindowFromTemplate(sender, w =>
                {
                    // Tears off only a maximized window, and never on the move that follows a
                    // maximizing double-click.
                    if (w.WindowState != WindowState.Maximized || _titleBarDoubleClick)
                        return;

                    NativeMethods.GetCursorPos(out var mouse);
                    // The cursor X modulo the window width, as a fraction, so a second monitor's
                    // coordinates still fall in 0–1; it is then clamped to 0.05–0.9. Width 1920
                    // and X 2400 give 480/1920 = 0.25.
                    var percentage_width = (mouse.X - w.ActualWidth * Math.Floor(mouse.X / w.ActualWidth)) / w.ActualWidth;
                    percentage_width = percentage_width > 0.9 ? 0.9 : percentage_width < 0.05 ? 0.05 : percentage_width;

                    var restoredWidth = w.RestoreBounds.Width;
                    w.WindowState = WindowState.Normal;

                    // The cursor is read again after the restore, and the width is the restored
                    // width taken from RestoreBounds before the state change.
                    NativeMethods.GetCursorPos(out var mouse2);
                    // The cursor keeps its fraction of the restored width. With 0.25 and width
                    // 800, the left edge sits 200 units left of it.
                    w.Left = (mouse2.X - restoredWidth * percentage_width);
                    w.Top = 0;

                    w.DragMove();
                });

                // Reset after any move with the button held, restored or not.
                _titleBarDoubleClick = false;
            }
        }

        /// <summary>
        /// Shows the system menu at the cursor position in window coordinates, holding mouse
        /// capture meanwhile.
        /// </summary>
        private void TitleBarMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                LocalExtensions.ForWindowFromTemplate(sender, w =>
                {
                    e.MouseDevice.Capture((FrameworkElement)sender);
                    var point = e.GetPosition(w);
                    ShowSystemMenu(w, point);
                    e.MouseDevice.Capture(null);
                });
            }
        }

        /// <summary>
        /// Move and Size are grayed on every call. Maximize is grayed only when maximized and
        /// Restore only when Normal; both are reset each time because the window's own menu keeps
        /// its earlier states.
        /// </summary>
        public void ShowSystemMenu(Window window, Point point)
        {
            if (window == null) return;

            var hwnd = new WindowInteropHelper(window).Handle;

            // Nothing is shown without a native handle, or once the handle no longer names a
            // window.
            if (hwnd == IntPtr.Zero || !NativeMethods.IsWindow(hwnd)) return;

            var hmenu = NativeMethods.GetSystemMenu(hwnd, false);
            NativeMethods.EnableMenuItem(hmenu, NativeMethods.SC_MOVE, MfMenuitem.Grayed);
            NativeMethods.EnableMenuItem(hmenu, NativeMethods.SC_SIZE, MfMenuitem.Grayed);

            if (window.WindowState == WindowState.Maximized)
            {
                NativeMethods.EnableMenuItem(hmenu, NativeMethods.SC_MAXIMIZE, MfMenuitem.Grayed);
            }
            else
            {
                NativeMethods.EnableMenuItem(hmenu, NativeMethods.SC_MAXIMIZE, MfMenuitem.Enable);
            }

            if (window.WindowState == WindowState.Normal)
            {
                NativeMethods.EnableMenuItem(hmenu, NativeMethods.SC_RESTORE, MfMenuitem.Grayed);
            }
            else
            {
                NativeMethods.EnableMenuItem(hmenu, NativeMethods.SC_RESTORE, MfMenuitem.Enable);
            }

            var xvalue = point.X;
            var yvalue = point.Y;

            var pointx = window.PointToScreen(new Point(xvalue, yvalue));
            // Coordinates are screen-based and truncated to int. With TPM_RETURNCMD the chosen id
            // is returned, or 0 on dismissal, and a nonzero id is sent as WM_SYSCOMMAND.
            var wparam = NativeMethods.TrackPopupMenuEx(hmenu, NativeMethods.TPM_LEFTALIGN | NativeMethods.TPM_RETURNCMD | NativeMethods.TPM_LEFTBUTTON, (int)pointx.X, (int)pointx.Y, hwnd, IntPtr.Zero);
            if (wparam != 0)
            {
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_SYSCOMMAND, new IntPtr(wparam), IntPtr.Zero);
            }
        }

        /// <summary>
        /// The first SendMessage returns only after the system's resize loop for that edge has
        /// ended, and then a button-up follows.
        /// </summary>
        private void DragSize(IntPtr handle, SizingAction sizingAction)
        {
            NativeMethods.SendMessage(handle, NativeMethods.WM_SYSCOMMAND, (IntPtr)(NativeMethods.SC_SIZE + (int)sizingAction), IntPtr.Zero);
            NativeMethods.SendMessage(handle, NativeMethods.WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
        }

        private void DragMove(IntPtr handle)
        {
            NativeMethods.SendMessage(handle, NativeMethods.WM_SYSCOMMAND, (IntPtr)NativeMethods.SC_DRAGMOVE, IntPtr.Zero);
            NativeMethods.SendMessage(handle, NativeMethods.WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
        }

    }
}
