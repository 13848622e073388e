using Quaneno.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// 音色类。
    /// </summary>
    internal abstract class PatchBase
    {
        /// <summary>
        /// 各种模式音块波形源文件编码模式设置枚举。
        /// </summary>
        internal enum SourceWaveMode
        {
            /// <summary>
            /// 单音头模式。
            /// </summary>
            [Description("Head Only")]
            HeadOnly,

            /// <summary>
            /// 复合音头音尾模式。
            /// </summary>
            [Description("Head+Tail")]
            HeadTail,

            /// <summary>
            /// 单音尾模式。
            /// </summary>
            [Description("Tail Only")]
            Tail,
        }

        /// <summary>
        /// 获取或设置颤音的波动频率。
        /// </summary>
        internal int VibratoFrequency { get; set; } = 6;

        /// <summary>
        /// 获取或设置颤音的波动幅度。
        /// </summary>
        internal int VibratoRange { get; set; } = 4;

        /// <summary>
        /// 获取或者设置颤音的延迟时间，单位为ms。
        /// </summary>
        internal double VibratoDelay { get; set; } = 4.0;

        /// <summary>
        /// 音头编码模式。
        /// </summary>
        internal VoiceEncodingFactor HeadAudioSourceEncodeMode { get; set; }

        /// <summary>
        /// 音尾编码模式。
        /// </summary>
        internal VoiceEncodingFactor TailAudioSourceEncodeMode { get; set; }

        /// <summary>
        /// 波形源文件编码模式设置枚举。
        /// </summary>
        internal SourceWaveMode UsedWaveMode { get; set; }

        /// <summary>
        /// 获取或设置本音色是否启用循环采样。
        /// </summary>
        internal bool HasLoop { get; set; }

        /// <summary>
        /// 获取或设置本音色的循环起始点，单位为字数据。
        /// </summary>
        internal long LoopStart { get; set; }

        /// <summary>
        /// 获取或设置本音色的循环结束点，单位为字数据。
        /// </summary>
        internal long LoopEnd { get; set; }

        /// <summary>
        /// 获取或设置本音色用于合成的源波形文件名。
        /// </summary>
        internal string WaveSourceFileName { get; set; }

        /// <summary>
        /// 获取或设置原始合成器音色包络。
        /// </summary>
        internal List<AmplitudeNode> DefaultOriginalAmplitudePoints { get; set; }

        /// <summary>
        /// 获取或设置合成后音色包络。
        /// </summary>
        internal List<AmplitudeNode> OriginalAmplitudePoints { get; set; }

        /// <summary>
        /// 获取或设置当前音色合成包络节点列表。
        /// </summary>
        internal List<AmplitudeNode> DefaultSynthesizedAmplitudePoints { get; set; }

        /// <summary>
        /// 获取或设置当前音色合成后的合成包络节点列表。
        /// </summary>
        internal List<AmplitudeNode> SynthesizedAmplitudePoints { get; set; }

        /// <summary>
        /// 获取或设置当前音色合成包络中启音区的范围
        /// </summary>
        internal Range ADSectionRange { get; set; }

        /// <summary>
        /// 获取或设置当前音色合成包络中持续区的范围。
        /// </summary>
        internal Range SustainSectionRange { get; set; }

        /// <summary>
        /// 获取或设置当前音色合成包络中消失区的范围。
        /// </summary>
        internal Range ReleaseSectionRange { get; set; }

        /// <summary>
        /// 获取或设置本音色是否启用颤音。
        /// </summary>
        internal bool HasVibrato { get; set; }

        /// <summary>
        /// 获取或设置本音色合成后波形文件的时长，单位为ms。
        /// </summary>
        internal double SynthesizedWavTime { get; set; }

        /// <summary>
        /// 获取或者设置当前音色的播放范围。
        /// </summary>
        internal TimeRange ReleaseRange { get; set; }

        /// <summary>
        /// 当前音色所表示的波形文件相关信息，包括波形数据、循环信息和采样率。
        /// </summary>
        [XmlIgnore]
        internal SourceFile SourceFile { get; set; }

        /// <summary>
        /// 获取或者设置音色合成包络的编辑的解析度。
        /// </summary>
        internal EnvelopeMode Mode { get; set; }

        /// <summary>
        /// 获取或设置本音色的NY7数据占用空间大小，单位为字节。
        /// </summary>
        [XmlIgnore]
        internal int En7RomSizeinByte { get; set; }

        /// <summary>
        /// 获取或设置当前音色是否是“脏”的。
        /// </summary>
        [XmlIgnore]
        internal bool PatchIsDirty { get; set; }
    }

    /// <summary>
    /// 取样类
    /// </summary>
    public class PatchSample
    {
        /// <summary>
        /// 假如仅有文件路径
        /// </summary>
        /// <param name="name">取样名称。</param>
        /// <param name="filePath">取样文件路径。</param>
        public PatchSample(string name, string filePath)
        {
            Name = name;
            FilePath = filePath;
        }

        /// <summary>
        /// 携带样本的构造方法
        /// </summary>
        public PatchSample(string name, Stream stream, long pos, int length)
        {
            Name = name;
            this.stream = stream;
            Length = length;
            position = pos;
        }

        /// <summary>
        /// 取得文件路径
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// 取样名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 采样字节数
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 采样点数
        /// </summary>
        public int Factor { get; set; }

        readonly Stream stream;

        readonly long position;

        /// <summary>
        /// 开始读字节数据
        /// </summary>
        /// <param name="array">接收数据的缓冲区。</param>
        /// <param name="offset">缓冲区中的写入起点。</param>
        /// <param name="count">要读取的字节数。</param>
        /// <returns>实际读取的字节数。</returns>
        public int Read(byte[] array, int offset, int count)
        {
            if (stream == null)
            {
                return 0;
            }
            // The range offset to offset+count must lie inside Length, with offset below Length.
            // The test "offset + count < 0" catches int overflow. With Length 100, offset 90 and
            // count 10 pass, but count 11 returns 0. A count of 0 with a valid offset passes.
            if (offset < 0 || offset + count < 0 || offset >= Length || offset + count > Length)
            {
                return 0;
            }
            int bytesRead = 0;
            // A stream that cannot be read also gives 0, in the same way as an out-of-range
            // request.
            if (stream.CanRead)
            {
                // The shared stream's position is saved and restored, so other users of the stream
                // see it unchanged.
                var pos = stream.Position;
                stream.Position = position;
                // Reading always starts at the sample's start in the stream, and offset only
                // chooses where the bytes land in array. Stream.Read may return fewer bytes than
                // count.
                bytesRead = stream.Read(array, offset, count);
                stream.Position = pos;
                return bytesRead;
            }
            return bytesRead;
        }
    }
}
