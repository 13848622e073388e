namespace Quaneno.Core
{
    /// <summary>
    /// Provides the method for ProgressChanged event.
    /// </summary>
    public interface IProgressHandler
    {
        /// <summary>
        /// Handles ProgressChanged event.
        /// </summary>
        /// <param name="progress">The progress.</param>
        void ProgressChange(int progress);
        /// <summary>
        /// Handles ProgressChanged event.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="userState">The user state.</param>
        void ProgressChange(int progress, object userState);
    }
}
