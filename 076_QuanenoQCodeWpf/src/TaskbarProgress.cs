/*
 * Shows progress on a window's taskbar button through the shell's ITaskbarList3 COM interface. The
 * static constructor creates one shared instance when the OS version is 6.1 or higher; SetState
 * and SetValue take a window handle and forward to it, and on older systems they do nothing. The
 * TaskbarInstance class used for creation is declared in another part of this partial class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public static partial class TaskbarProgress
{
    /// <summary>
    /// Passed straight through to SetProgressState, so these numbers must stay as the shell defines
    /// them.
    /// </summary>
    public enum TaskbarStates
    {
        NoProgress = 0,
        Indeterminate = 0x1,
        Normal = 0x2,
        Error = 0x4,
        Paused = 0x8
    }

    /// <summary>
    /// Methods are declared in the shell's vtable order, inherited ones first; reordering or
    /// removing any would make calls reach the wrong native method.
    /// </summary>
    [ComImport()]
    [Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface ITaskbarList3
    {
        // ITaskbarList
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void HrInit();

        /// <summary>
        /// With PreserveSig and a void return, a failing HRESULT from these calls is dropped rather
        /// than thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void AddTab(IntPtr hwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void DeleteTab(IntPtr hwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ActivateTab(IntPtr hwnd);
       
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetActiveAlt(IntPtr hwnd);

        // ITaskbarList2
       
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);

        // ITaskbarList3
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetProgressState(IntPtr hwnd, TaskbarStates state);
    }

    static ITaskbarList3? taskbarInstance = null;
    /// <summary>
    /// Evaluated before the static constructor runs, and it decides both whether the COM object is
    /// created and whether each call is forwarded.
    /// </summary>
    static bool taskbarSupported = Environment.OSVersion.Version >= new Version(6, 1);

    static TaskbarProgress()
    {
        if (taskbarSupported)
        {
            taskbarInstance = (ITaskbarList3)new TaskbarInstance();
        }
    }

    public static void SetState(nint windowHandle, TaskbarStates taskbarState)
    {
        if (taskbarSupported)
            taskbarInstance!.SetProgressState(windowHandle, taskbarState);
    }

    public static void SetValue(IntPtr windowHandle, double progressValue, double progressMax)
    {
        if (taskbarSupported)
            taskbarInstance!.SetProgressValue(windowHandle, (ulong)progressValue, (ulong)progressMax);
    }
}
