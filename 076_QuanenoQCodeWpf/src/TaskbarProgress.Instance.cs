using System.Runtime.InteropServices;

public static partial class TaskbarProgress
{
    /// <summary>
    /// The Windows taskbar list COM class (CLSID_TaskbarList), which implements ITaskbarList3.
    /// </summary>
    [ComImport()]
    [Guid("56FDF344-FD6D-11d0-958A-006097C9A090")]
    [ClassInterface(ClassInterfaceType.None)]
    class TaskbarInstance
    {
    }
}
