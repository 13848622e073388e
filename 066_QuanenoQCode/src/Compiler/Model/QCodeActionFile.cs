using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the action file section, with the labelled channels it holds and the files it is
    /// converted into.
    /// </summary>
    internal class QCodeActionFile
    {
        /// <summary>
        /// How the script plays the action file; several may be set together.
        /// </summary>
        [Flags]
        public enum ActionPlayMode
        {
            None = 0,
            Action = 1 << 0,
            Anim = 1 << 1,
            AudioFile = 1 << 2,
            BTN_HOLD = 1 << 3,
            Bg = 1 << 4,
            Cc2VirtualVdx = 1 << 5,
            DIRECT_OUT = 1 << 6,
            Fg = 1 << 7,
            FrameWise = 1 << 8,
            LoopAction = 1 << 9,
            Mix = 1 << 10,
            OneSignal = 1 << 11,
            PCM = 1 << 12,
            PlayVdx = 1 << 13,
            PlayVix = 1 << 14,
            QAAction = 1 << 15,
            SimpleAction = 1 << 16,
            UsePlayVioMultipleSignal = 1 << 17,
            VDX = 1 << 18,
            VIX = 1 << 19,
            Vadpcm = 1 << 20,
            Vdx = VDX,
            VdxEnable = 1 << 21,
            VioAction2 = 1 << 22,
            WithActionTable = 1 << 23,
        }

        public QCodeActionFile(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; private set; }

        public string Label { get; set; }

        public ITextLocation Location { get; set; }

        /// <summary>
        /// The converted file that is built into the ROM.
        /// </summary>
        public string InternalFile { get; set; }

        public string InternalFileName { get; set; }

        /// <summary>
        /// Converted files by their label, when the conversion gives more than one.
        /// </summary>
        public Dictionary<string, string> InternalFiles { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The labelled channels of the file.
        /// </summary>
        public List<QCodeActionEntry> Labels { get; } = new List<QCodeActionEntry>();

        public ActionPlayMode UserPlayMode { get; set; }

        public bool UserPlayLoop { get; set; }

        public int SampleRate { get; set; }

        public int RomSizeInByte { get; set; }

        public int QioChannelCount { get; set; }

        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitActionFile(this);
        }
    }
}
