using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.MIDIConverter.NY2;

namespace Quaneno.QTone.Core.Factory
{
    /// <summary>
    /// What one MIDI or T2X encode task hands to its continuation: the converter's results, or an
    /// error or warning text, or the cancel mark; T2X files also carry their data and file info.
    /// </summary>
    internal class MIDIEncodeResult
    {
        public ToneMelodyFileSupportResult SupportResult { get; set; }

        public MelodyEncodeResult Result { get; set; }

        public string ErrorMessage { get; set; }

        public string WarningMessage { get; set; }

        public bool IsCancel { get; set; }

        public T2xFileInfo FileInfo { get; set; }

        public short[] SourceData { get; set; }

        public List<byte> DataBuffer { get; set; }

        public List<byte> OTPData { get; set; }
    }
}
