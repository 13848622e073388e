namespace Quaneno.Assembly.Asm.Service
{
    using System;
    /// <summary>
    /// Gives source locations to generated code, so a location can stay fixed even while the
    /// scanner moves on.
    /// </summary>
    internal interface IDebugLineService
    {
        /// <summary>
        /// Lock line number.
        /// First call will update existing location service.
        /// Later call will only update the line number.
        /// </summary>
        /// <param name="filename">current filename</param>
        /// <param name="line">line number. sequence is same as line number</param>
        void LockLineNumber(IServiceProvider provider, string filename, int line);

        /// <summary>
        /// Lock line number.
        /// First call will update existing location service.
        /// Later call will only update the line number.
        /// Usually use in .LINE pseudo command.
        /// </summary>
        /// <param name="line">line number. sequence is same as line number</param>
        void LockLineNumber(IServiceProvider provider, int line);

        /// <summary>
        /// Lock file name.
        /// </summary>
        void LockFileName(string filename);

        /// <summary>
        /// Unlock line number. IDebugLineService.LockedLocation is null after calling it.
        /// Usually at end of source file.
        /// </summary>
        void UnlockLineNumber();

        /// <summary>
        /// Initial debug line service. Usually calls at first pass (pre scanner).
        /// </summary>
        void Initial();

        /// <summary>
        /// [READ ONLY] Query current locked line number.
        /// </summary>
        ISrcLoc LockedLocation { get; }
    }
}
