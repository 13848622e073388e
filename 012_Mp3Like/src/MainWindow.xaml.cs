/*
 * Hooks a Win32 message procedure into the main window once its native handle exists, and releases
 * view models through ViewModelLocator when the window closes. The hook returns zero and leaves
 * every message unhandled. WmGetMinMaxInfo reads a MINMAXINFO structure from lParam, fits the
 * maximized position and size to the work area of the nearest monitor, then shrinks or shifts that
 * area away from the taskbar's placement before writing the structure back.
 */
namespace Mp3Like
{
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using GalaSoft.MvvmLight.Messaging;

    using Mp3Like.Utils;
    using Mp3Like.ViewModel;

    public partial class MainWindow 
    {
        public MainWindow()
        {
            this.InitializeComponent();

            // Cleanup runs on Closing, before the window is destroyed.
            Closing += (s, e) => ViewModelLocator.Cleanup();
            // The native handle does not exist until SourceInitialized, so the hook cannot be
            // attached in the constructor.
            this.SourceInitialized += this.MainWindow_SourceInitialized;
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Attach our WndProc handler to this Window
            var windowHandle = new WindowInteropHelper(this).Handle;
            // If no HwndSource is found for the handle, no hook is added.
            HwndSource.FromHwnd(windowHandle)?.AddHook(this.WindowProc);
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Returning zero without setting handled lets every message continue to default
            // processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// 处理最大化窗口时会覆盖任务栏
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hWnd, IntPtr lParam)
        {
            var mmi = (NativeMethods.MINMAXINFO)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(NativeMethods.MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            var monitor = NativeMethods.MonitorFromWindow(hWnd, NativeMethods.MonitorOptions.MONITOR_DEFAULTTONEAREST);

            // If no monitor is found, mmi is written back unchanged at the end.
            if (monitor != IntPtr.Zero)
            {
                var monitorInfo = new NativeMethods.MONITORINFO();

                // On failure the method returns before StructureToPtr, so lParam keeps its
                // original contents.
                if (!NativeMethods.GetMonitorInfo(monitor, monitorInfo))
                {
                    return;
                }
                
                var hTaskBar = NativeMethods.FindWindow("Shell_TrayWnd", null);
                var wPlacement = new NativeMethods.WINDOWPLACEMENT();
                // When the taskbar placement cannot be read, isExisted is false and only the
                // work-area limits apply.
                var isExisted = NativeMethods.GetWindowPlacement(hTaskBar, ref wPlacement);

                var rcWorkArea = monitorInfo.rcWork;
                var rcMonitorArea = monitorInfo.rcMonitor;
                // For a monitor at (0,0)-(1920,1080) with work area (0,0)-(1920,1040), this gives
                // position (0,0) and size 1920x1040.
                mmi.ptMaxPosition.X  = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                mmi.ptMaxPosition.Y  = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                mmi.ptMaxSize.X  = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                mmi.ptMaxSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);

                if (isExisted)
                {
                    var taskBarPosition = wPlacement.rcNormalPosition;

                    //在多显示器环境下 taskBarPosition.Right > rcMonitorArea.Right
                    if ((taskBarPosition.X >= rcMonitorArea.Left && taskBarPosition.X < rcMonitorArea.Right)
                        || (taskBarPosition.Width >= rcMonitorArea.Left &&
                        taskBarPosition.Width <= rcMonitorArea.Right)
                        ) //task bar is at this display monitor
                    {
                        //在多显示器环境下 taskBarPosition.Bottom > rcMonitorArea.Bottom
                        if ((taskBarPosition.Y >= rcMonitorArea.Top && taskBarPosition.Y < rcMonitorArea.Bottom)
                            || (taskBarPosition.Height >= rcMonitorArea.Top &&
                            taskBarPosition.Height <= rcMonitorArea.Bottom)
                            ) //task bar is at this display monitor
                        {
                            // This branch is taken when the taskbar starts at the monitor's left
                            // edge but does not reach its bottom.
                            if (taskBarPosition.X == rcMonitorArea.Left && taskBarPosition.Bottom != rcMonitorArea.Bottom) //定在左边或者右边
                            {
                                if (taskBarPosition.Y <= rcMonitorArea.Top) //定在上边
                                {
                                    // The top is moved only when the work-area offset is smaller
                                    // than the taskbar's Height, and becomes Height minus the
                                    // monitor top.
                                    mmi.ptMaxPosition.Y = mmi.ptMaxPosition.Y < taskBarPosition.Height
                                                              ? taskBarPosition.Height - rcMonitorArea.Top
                                                              : mmi.ptMaxPosition.Y;
                                }
                                else //定在下边
                                {
                                    // The height is cut to the taskbar's Top relative to the
                                    // monitor top, and only when that makes it smaller.
                                    mmi.ptMaxSize.Y = mmi.ptMaxSize.Y > taskBarPosition.Y - rcMonitorArea.Top
                                                          ? taskBarPosition.Top - rcMonitorArea.Top
                                                          : mmi.ptMaxSize.Y;
                                }
                            }
                            else //定在上边或者下边
                            {
                                if (taskBarPosition.X <= rcMonitorArea.Left) //定在左边
                                {
                                    // The left edge is moved only when the current offset is
                                    // smaller than the taskbar's Width.
                                    mmi.ptMaxPosition.X = mmi.ptMaxPosition.X < taskBarPosition.Width
                                                              ? taskBarPosition.Width - rcMonitorArea.Left
                                                              : mmi.ptMaxPosition.X;
                                }
                                else //定在右边
                                {
                                    // The width is cut to the taskbar's Left relative to the
                                    // monitor left, and only when that makes it smaller.
                                    mmi.ptMaxSize.X = mmi.ptMaxSize.X >
                                                      taskBarPosition.X - rcMonitorArea.Left
                                                          ? taskBarPosition.Left - rcMonitorArea.Left
                                                          : mmi.ptMaxSize.X;
                                }
                            }
                        }
                    }
                }
            }

            // The adjusted copy must be written back after all changes, because the caller reads
            // the new limits from lParam.
            System.Runtime.InteropServices.Marshal.StructureToPtr(mmi, lParam, true);
        }

    }
}
