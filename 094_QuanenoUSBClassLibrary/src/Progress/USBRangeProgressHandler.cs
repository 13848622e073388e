using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Progress
{
    /// <summary>
    /// Maps the progress of one stage out of count equal stages onto the whole bar: stage index of
    /// count covers index * 100 / count up to (index + 1) * 100 / count, e.g. stage 1 of 3 covers
    /// 33..66.
    /// </summary>
    public class USBRangeProgressHandler : RangeProgressHandler
    {
        public USBRangeProgressHandler(IProgressHandler handle, int index, int count)
            : base(handle, index * 100 / (count < 1 ? 1 : count), (index + 1) * 100 / (count < 1 ? 1 : count))
        {
        }
    }
}
