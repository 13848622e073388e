using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Progress
{
    /// <summary>
    /// Tags each progress change with the current download stage and passes it on to Handle. The
    /// value is kept within Min..Max first, so a stage whose end is reported by another handle can
    /// stop short of 100.
    /// </summary>
    public class USBProgressHandle : IProgressHandler
    {
        public USBProgressHandle(IProgressHandler handle, DownloadStatus status)
        {
            this.Handle = handle;
            this.Status = status;
        }

        /// <summary>
        /// The handler the progress is passed to; it may be swapped between stages.
        /// </summary>
        public IProgressHandler Handle { get; set; }

        public DownloadStatus Status { get; set; }

        public int Min { get; set; } = 0;

        public int Max { get; set; } = 100;

        public void ProgressChange(int progress)
        {
            this.ProgressChange(progress, this.Status);
        }

        /// <summary>
        /// The user state is replaced by the stage, so the receiver always learns which stage is
        /// running.
        /// </summary>
        public void ProgressChange(int progress, object userState)
        {
            if (progress < this.Min)
            {
                progress = this.Min;
            }
            if (progress > this.Max)
            {
                progress = this.Max;
            }
            this.Handle?.ProgressChange(progress, this.Status);
        }
    }
}
