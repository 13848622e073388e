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
        REPEAT=2
    }
}
