using System;

namespace Quaneno.QFan.Wpf.ViewModel.Percentage
{
    /// <summary>
    /// Passes progress on to Handle mapped from 0..100 into Min..Max, e.g. 50 in 10..30 gives 20.
    /// It is a progress handler of the converters too.
    /// </summary>
    public class PorgressInvoke : IPorgressInvoke, Quaneno.Core.IProgressHandler
    {
        public int Min { get; set; }

        public int Max { get; set; } = 100;

        public IProgressHandler Handle { get; set; }

        /// <summary>
        /// The last progress given, 0..100.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// The last progress mapped into Min..Max.
        /// </summary>
        public int Value => Min + (Max - Min) * Progress / 100;

        public void ProgressChange(int progress)
        {
            Progress = Math.Max(0, Math.Min(100, progress));
            Handle?.ProgressChange(Value);
        }

        public void ProgressChange(int progress, object userState)
        {
            ProgressChange(progress);
        }
    }
}
