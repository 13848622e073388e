/*
 * Classifies a voice split part as MUTE (0), VOICE (1) or REPEAT (2). Every later member is
 * initialised to one of these three, so the enum holds just three distinct values, and a switch
 * can list only one name per value.
 */
namespace Quaneno.QCode.Compiler.Model
{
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
        Audio = VOICE,
        /// <summary>
        /// Aliases equal their base member, so Enum.ToString on the value 1 may return any of the
        /// VOICE names.
        /// </summary>
        BigEndianWAV = VOICE,
        ByteCode2002 = VOICE,
        Data = VOICE,
        Delay = MUTE,
        File = VOICE,
        Loop = REPEAT,
        Mute = MUTE,
        MuteTime = MUTE,
        Muting = MUTE,
        Normal = VOICE,
        Pcm = VOICE,
        Physical = VOICE,
        Play = VOICE,
        Repeat = REPEAT,
        RepeatCounter = REPEAT,
        RepeatVoice = REPEAT,
        Resource = REPEAT,
        Silence = MUTE,
        SilenceData = MUTE,
        SPEAK = VOICE,
        Start = VOICE,
        Value = MUTE,
        Voice = VOICE,
        VOICE_REPEAT = REPEAT,
        Wav = VOICE,
        WavNR = REPEAT,
    }
}
