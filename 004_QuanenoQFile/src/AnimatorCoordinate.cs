/*
 * Holds a pair of small integers, Common and Segment, which are read from and written to a RIFF
 * stream as one byte each, two bytes in total, and can be copied with Clone.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.QFile
{
    /// <summary>
    /// Animator Coordinate
    /// </summary>
    public class AnimatorCoordinate : IRiffFormatSerializable, ICloneable<AnimatorCoordinate>, System.ICloneable
    {
        #region Property

        /// <summary>
        /// Common
        /// </summary>
        public int Common
        {
            get;
            private set;
        }

        /// <summary>
        /// Segment
        /// </summary>
        public int Segment
        {
            get;
            private set;
        }
        #endregion

        #region Error Messenge

        /// <summary>
        /// 文件格式错误异常
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a animator coordinate format.");

        #endregion

        #region Constructor

        public AnimatorCoordinate(int common, int segment)
            : this()
        {
            Common = common;
            Segment = segment;
        }

        internal AnimatorCoordinate()
        {
            Initialization();
        }

        internal AnimatorCoordinate(BinaryReader reader)
            : this()
        {
            try
            {
                // Each value is one unsigned byte, so values read this way are always 0 to 255.
                // Any read failure, such as reaching the end of the stream, surfaces as the shared
                // FormatException.
                Common = reader.ReadByte();
                Segment = reader.ReadByte();
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// 変数の初期化を行います。
        /// </summary>
        private void Initialization()
        {
            Common = 0;
            Segment = 0;
        }
        #endregion

        #region Method

        /// <summary>
        /// serialize
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public long Serialize(RiffFileWriter writer)
        {
            // Writes exactly two bytes in field order and returns the sum of the byte counts the
            // writer reports. Values outside 0 to 255 are truncated by the cast; for example, 300
            // is written as 44.
            return 0
                + writer.WriteValue8((byte)Common)
                + writer.WriteValue8((byte)Segment);
        }

        /// <summary>
        /// clone
        /// </summary>
        /// <returns></returns>
        public AnimatorCoordinate Clone()
        {
            // Returns a new instance with the same two values; the object-typed Clone below
            // forwards here.
            return new AnimatorCoordinate(Common, Segment);
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }
        #endregion
    }
}
