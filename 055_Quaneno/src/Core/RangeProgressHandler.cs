namespace Quaneno.Core
{
    /// <summary>
    /// Passes progress on to another handler, mapped from 0..100 into the range min..max of that
    /// handler, e.g. 50 in the range 10..30 gives 20. Without a handler nothing is passed on.
    /// </summary>
    public class RangeProgressHandler : IProgressHandler
    {
        private readonly IProgressHandler handler;
        private readonly int min;
        private readonly int max;

        public RangeProgressHandler(IProgressHandler handler, int min, int max)
        {
            this.handler = handler;
            this.min = min;
            this.max = max;
        }

        public void ProgressChange(int progress)
        {
            handler?.ProgressChange(Map(progress));
        }

        public void ProgressChange(int progress, object userState)
        {
            handler?.ProgressChange(Map(progress), userState);
        }

        private int Map(int progress)
        {
            if (progress < 0) progress = 0;
            if (progress > 100) progress = 100;
            return min + (max - min) * progress / 100;
        }
    }
}
