namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// One part of a voice file split into sections: a stretch of silence, a voice file of its
    /// own, or a repeat of an earlier voice part (Repeat links it once the parts are read).
    /// </summary>
    internal class VoiceSplitPart
    {
        /// <summary>
        /// A voice part played from the file, or with isRepeat a repeat of the voice part made
        /// from the same source.
        /// </summary>
        public VoiceSplitPart(string voicePath, int index, bool isRepeat = false)
        {
            this.Type = isRepeat ? VoiceSplitPartType.REPEAT : VoiceSplitPartType.VOICE;
            this.VoicePath = voicePath;
            this.Index = index;
        }

        /// <summary>
        /// A silent part of the given length.
        /// </summary>
        public VoiceSplitPart(int muteTimeInUs, int index)
        {
            this.Type = VoiceSplitPartType.MUTE;
            this.MuteTimeInUs = muteTimeInUs;
            this.Index = index;
        }

        public VoiceSplitPartType Type { get; set; }

        /// <summary>
        /// Position of the part in its list, from 0.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// The file the part plays.
        /// </summary>
        public string VoicePath { get; set; }

        /// <summary>
        /// The source the part was made from; a repeat names the source of the part it repeats.
        /// </summary>
        public string VoiceSrcPath { get; set; }

        public int MuteTimeInUs { get; private set; }

        /// <summary>
        /// The voice part a repeat plays again.
        /// </summary>
        public VoiceSplitPart Repeat { get; set; }

        public VoiceSplitPart Clone()
        {
            return (VoiceSplitPart)this.MemberwiseClone();
        }
    }
}
