namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// Kind of each part after a voice is split; the explicit values are fixed.
    /// </summary>
    enum VoiceSplitPartType
    {
        /// <summary>
        /// 无声
        /// </summary>
        MUTE=0,

        /// <summary>
        /// 有声文件
        /// </summary>
        VOICE=1,

        /// <summary>
        /// 重复上一个声音
        /// </summary>
        REPEAT=2,
        // Names the chip compilers (068-072) and the editor (076) use.
        Audio = 3,
        BigEndianWAV = 4,
        ByteCode2002 = 5,
        Data = 6,
        Delay = 7,
        File = 8,
        Loop = 9,
        MuteTime = 10,
        Normal = 11,
        Pcm = 12,
        Physical = 13,
        Play = 14,
        RepeatCounter = 15,
        RepeatVoice = 16,
        Resource = 17,
        SilenceData = 18,
        SPEAK = 19,
        Start = 20,
        Value = 21,
        VOICE_REPEAT = 22,
        Wav = 23,
        WavNR = 24,
        Mute = MUTE,
        Muting = MUTE,
        Repeat = REPEAT,
        Silence = MUTE,
        Voice = VOICE,
    }
}
