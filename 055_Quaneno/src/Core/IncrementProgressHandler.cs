namespace Quaneno.Core
{
    /// <summary>
    /// Counts steps towards a total and passes the share done on to another handler as 0..100:
    /// each report adds its progress to the count, e.g. with a total of 4 two reports of 1 give
    /// 50. The share stops at 100; a total of 0 or less reads as done. The total may be set
    /// (Max) once the number of steps is known. Without a handler nothing is passed on.
    /// </summary>
    public class IncrementProgressHandler : IProgressHandler
    {
        private readonly object lockObj = new object();
        private readonly IProgressHandler handler;
        private long count;

        public IncrementProgressHandler(IProgressHandler handler, int total)
        {
            this.handler = handler;
            Max = total;
        }

        /// <summary>
        /// The number of steps that make 100.
        /// </summary>
        public int Max { get; set; }

        public void ProgressChange(int progress)
        {
            handler?.ProgressChange(Add(progress));
        }

        public void ProgressChange(int progress, object userState)
        {
            handler?.ProgressChange(Add(progress), userState);
        }

        private int Add(int step)
        {
            lock (lockObj)
            {
                count += step;
                int total = Max;
                if (total <= 0)
                {
                    return 100;
                }
                long share = count * 100 / total;
                return share < 0 ? 0 : share > 100 ? 100 : (int)share;
            }
        }
    }
}
