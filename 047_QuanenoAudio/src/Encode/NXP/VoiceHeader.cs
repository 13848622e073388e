/*
 * Plain holder for voice header values: type, function, frame and control frame sizes, mix file
 * count, decode sizes, sample rate, bandwidth, file size and sample count. Every member is an
 * auto-property with no checks or conversions.
 */
#region

using System;
using Quaneno.Audio.Encode.Util;

#endregion

namespace Quaneno.Audio.Encode.NXP
{
    internal class VoiceHeader
    {
        internal byte Type { get; set; }

        internal EncodeFunctionType Function { get; set; }

        internal byte Frameheader_Size { get; set; }

        internal byte TelrevanCtlFrame_Size { get; set; }

        internal byte MixFileNumber { get; set; }

        internal Int16 DecodeInSize { get; set; }

        internal Int16 DecodeOutSize { get; set; }

        internal Int16 SampleRate { get; set; }

        internal Int16 BandWidth { get; set; }

        internal Int32 FileSize { get; set; }

        internal Int32 SampleCount { get; set; }
    }
}
