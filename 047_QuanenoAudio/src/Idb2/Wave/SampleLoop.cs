/*
 * Holds one sample loop entry: its cue point id, start, end, fine-tuning fraction and play count,
 * plus the raw loop type number. Type maps that raw number onto LoopType on each read. The enum's
 * Reserved and SamplerSpecificTypes values are labels for whole ranges, so for those ranges the
 * raw number cannot be recovered from Type.
 */
using System;

namespace Quaneno.Audio.Idb2.Wave
{
    /// <summary>
    /// SMPL添加类
    /// </summary>
    /// <remarks>
    /// 用于IDB的A注音频格式的采样循环项
    /// </remarks>
    internal class SampleLoop
    {
        internal enum LoopType
        {
            LoopForward = 0x00000000,
            AlternatingLoop = 0x00000001,
            LoopBackward = 0x00000002,
            Reserved = 0x00000003,
            SamplerSpecificTypes = 0x00000004
        }

        /// <summary>
        /// 初始化 <see cref="SampleLoop" /> 类的新实例
        /// </summary>
        /// <param name="cuePointId">循环播放的ID</param>
        /// <param name="type">循环的类型编号</param>
        /// <param name="start">循环的起始点</param>
        /// <param name="end">循环的结束点</param>
        /// <param name="fraction">用于循环微调的一个分数</param>
        /// <param name="playCount">循环播放的次数</param>
        internal SampleLoop(int cuePointId, int type, int start, int end, int fraction, int playCount)
        {
            _type = type;
            CuePointId = cuePointId;
            Start = start;
            End = end;
            Fraction = fraction;
            PlayCount = playCount;
        }

        internal int CuePointId { get; private set; }

        /// <summary>
        /// Raw 0, 1 and 2 map directly; 3 to 0x1F give Reserved; anything else, such as 0x25 or a
        /// negative number, gives SamplerSpecificTypes.
        /// </summary>
        internal LoopType Type
        {
            get
            {
                switch (_type) //-V3010
                {
                    case 0x00000000:
                        return LoopType.LoopForward;

                    case 0x00000001:
                        return LoopType.AlternatingLoop;

                    case 0x00000002:
                        return LoopType.LoopBackward;

                    default:
                        if (_type >= 0x00000003 && _type <= 0x0000001F)
                        {
                            return LoopType.Reserved;
                        }
                        return LoopType.SamplerSpecificTypes;
                }
            }
        }

        internal int Start { get; private set; }

        internal int End { get; }

        internal int Fraction { get; private set; }

        internal int PlayCount { get; private set; }

        /// <summary>
        /// Raw type number exactly as given to the constructor.
        /// </summary>
        private readonly int _type;
    }
}
