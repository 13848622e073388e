/*
 * Pairs a frame's start index with its normalised error and orders such frames for sorting.
 */
using System;

namespace Quaneno.Audio.Encode.NY5
{
    internal class NormalizedErrorFrame:IComparable<NormalizedErrorFrame>
    {
        /// <summary>
        /// フレーム先頭インデックス
        /// </summary>
        internal int StartIndex { get; set; }

        /// <summary>
        /// 正規化エラー（適当に調整係数を掛けておく）
        /// </summary>
        internal double NormalError { get; set; }

        /// <summary>
        /// Sorts by descending NormalError, then by ascending StartIndex. A null other sorts first.
        /// For example, frames with errors 5 and 3 put the error-5 frame first.
        /// </summary>
        public int CompareTo(NormalizedErrorFrame other)
        {
            if(other==null)
            {
                return 1;
            }
            int shikichi  = other.NormalError.CompareTo(NormalError);

            if(shikichi != 0)
            {
                return shikichi;
            }

            if(StartIndex> other.StartIndex)
            {
                return 1;
            }
            else if(StartIndex < other.StartIndex)
            {
                return -1;
            }

            return 0;
        }
    }
}
