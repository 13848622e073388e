/*
 * Records one frame's index and squared error so that frames can be sorted by error.
 */
using System;

namespace Quaneno.Audio.Encode.NY4
{
    // Derivative comparison array
    internal class FrameInfo : IComparable<FrameInfo>
    {
        #region Fields
        public double Error;
        public int FrameIndex;
        public int QIOSignalCount;
        #endregion

        #region Method
        public FrameInfo(int frameIndex, double error)
        {
            Error = error;
            FrameIndex = frameIndex;
            QIOSignalCount = 0;
        }

        /// <summary>
        /// Sort method
        /// </summary>
        public int CompareTo(FrameInfo other)
        {
            // Compares other against this, so List.Sort orders by descending error, and equal
            // errors fall back to ascending FrameIndex. For example, errors 5, 9, 9 at indices 0,
            // 1, 2 sort as indices 1, 2, 0.
            int cmp = other.Error.CompareTo(Error);
            if (cmp != 0)
            {
                return cmp;
            }
            else
            {
                if (FrameIndex > other.FrameIndex)
                {
                    return 1;
                }
                else if (FrameIndex < other.FrameIndex)
                {
                    return -1;
                }
                else // (FrameIndex == other.FrameIndex)
                {
                    return 0;
                }
            }
        }
        #endregion
    }
}
