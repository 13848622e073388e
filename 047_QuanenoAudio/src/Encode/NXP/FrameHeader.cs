/*
 * Wraps a private struct that holds a one-byte type and an integer frame count, exposed as Type
 * and FrameCount. The struct is stored in a field, so the setters change it in place, not a
 * temporary copy.
 */
using System;

namespace Quaneno.Audio.Encode.NXP
{
    internal class FrameHeader
    {
        private FrameHeader.BaseFrameHeader _baseFrameHeader;

        internal FrameHeader()
        {
            this._baseFrameHeader = new FrameHeader.BaseFrameHeader();
        }

        public byte Type
        {
            get
            {
                return this._baseFrameHeader.type;
            }
            set
            {
                this._baseFrameHeader.type = value;
            }
        }

        public int FrameCount
        {
            get
            {
                return this._baseFrameHeader.frame_count;
            }
            set
            {
                this._baseFrameHeader.frame_count = value;
            }
        }

        private struct BaseFrameHeader
        {
            public byte type;
            public int frame_count;
        }
    }
}
