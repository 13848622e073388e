/*
 * Settings for one QCode conversion: the tool, source and target file names, the target IMaskRom,
 * PinName remapping pairs, the MIDI output sample rate, an Idb-3 path, a resource session and the
 * output language. The service list has only a getter, so callers add Type and object pairs to it
 * and cannot replace the list itself.
 */
using System;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.QcConverter
{
    public interface IQcConvertConfig
    {
        string Tool { get; set; }

        string SourceFileName { get; set; }

        string TargetFileName { get; set; }

        IMaskRom TargetBody { get; set; }
        
        IEnumerable<Tuple<PinName,PinName>> PinRemapping { get; set; }

        /// <summary>
        /// Midi 转 QCode 输出的音频文件采样率
        /// </summary>
        int MidiOutputSampleRate { get; set; }

        /// <summary>
        /// 指定QCode音源类型用的Idb-3文件路径
        /// </summary>
        string ExternalIdb3FileName { get; set; }

        /// <summary>
        /// 转换器可能需要的服务实例
        /// </summary>
        List<Tuple<Type,Object>> ServiceInstance { get; }

        /// <summary>
        /// QCode启动用的数据解析器
        /// </summary>
        ResourceSession ResourceSession { get; set; }

        /// <summary>
        /// 转换器输出的信息的语言类型 ja/en/jaen
        /// </summary>
        string Lang { get; set; }
    }
}
