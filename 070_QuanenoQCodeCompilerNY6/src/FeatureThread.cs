namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// Thread number that the thread commands (PauseS, ResumeS, StopS, WaitS) pass to the firmware
    /// when the script names no thread: 3, all threads, as StopD and WaitDN pass.
    /// </summary>
    internal enum FeatureThread
    {
        Default = 3
    }
}
