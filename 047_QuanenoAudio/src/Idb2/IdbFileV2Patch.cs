using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// V2.xIdb文件音色类。
    /// </summary>
    public class IdbFileV2Patch
    {
        /// <summary>
        /// 实例化一个V2.xidb文件里的音色。
        /// </summary>
        /// <param name="id">程序号或鼓元号。</param>
        /// <param name="name">音色名。</param>
        /// <param name="isPercussion">指定是不是打击乐器。</param>
        public IdbFileV2Patch(int id, string name, bool isPercussion)
        {
            // The list is created here, so SubPatches is never null even when no sub-patches are
            // given.
            SubPatches = new List<SubPatchDataBase>();
            Id = id;
            Name = name;
            IsPercussion = isPercussion;
        }

        /// <summary>
        /// 实例化一个V2.xidb文件里的音色。
        /// </summary>
        /// <param name="id">程序号或鼓元号。</param>
        /// <param name="name">音色名。</param>
        /// <param name="subPatches">子音色列表。</param>
        /// <param name="isPercussion">指定是不是打击乐器。</param>
        /// <exception cref="ArgumentNullException">子音色列表为 null 时引发。</exception>
        public IdbFileV2Patch(int id, string name, IEnumerable<SubPatchDataBase> subPatches, bool isPercussion)
            : this(id, name, isPercussion)
        {
            // A null subPatches throws ArgumentNullException from AddRange.
            SubPatches.AddRange(subPatches);
        }

        /// <summary>
        /// A patch of a legacy bank holding one sample, as a percussion (drum) entry has.
        /// </summary>
        public IdbFileV2Patch(int id, string name, PatchContent content, bool isPercussion)
            : this(id, name, isPercussion)
        {
            Content = content;
            SubPatches.Add(content);
        }

        /// <summary>
        /// 获取或者设置音色名。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置程序号或鼓元号。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 获取一个值，指示这个音色是不是鼓元。
        /// </summary>
        public bool IsPercussion { get; private set; }

        /// <summary>
        /// 获取当前音色的子音色列表。
        /// </summary>
        public List<SubPatchDataBase> SubPatches { get; }

        /// <summary>
        /// The one sample of a patch made from a single PatchContent; null otherwise.
        /// </summary>
        public PatchContent Content { get; }

        /// <summary>
        /// 获取或设置当前音色可用的MIDI音高范围。
        /// </summary>
        public MidiUsedPitch MidiUsedPitchRange { get; set; }


    }

    /// <summary>
    /// 音色列表。
    /// </summary>
    public class Instruments : List<IdbFileV2Patch>
    {
        /// <summary>
        /// 按照程序号或鼓元号查找一个音色。
        /// </summary>
        /// <param name="id">指定要查找的音色的程序号/鼓元号。</param>
        /// <returns>成功则返回音色对象；不存在则返回null。</returns>
        public IdbFileV2Patch FindPatchById(int id)
        {
            return this.FirstOrDefault(patch => patch.Id == id);
        }
    }

    /// <summary>
    /// MIDI可用音高范围类。
    /// </summary>
    public class MidiUsedPitch
    {

        /// <summary>
        /// 实例化一个MIDI音高范围对象。
        /// </summary>
        /// <param name="minPitch">指定这个范围的最低音高。</param>
        /// <param name="maxPitch">指定这个范围的最高音高。</param>
        public MidiUsedPitch(int minPitch, int maxPitch)
        {
            MinPitch = minPitch;
            MaxPitch = maxPitch;
        }

        /// <summary>
        /// 获取这个范围的最低音高。
        /// </summary>
        public int MinPitch { get; }

        /// <summary>
        /// 获取这个范围的最高音高。
        /// </summary>
        public int MaxPitch { get; }

        /// <summary>
        /// 获取这个范围的最低音高的字符串。
        /// </summary>
        public string MinPitchString => PitchTable.GetPitchStringByInt(MinPitch);
        /// <summary>
        /// 获取这个范围的最高音高的字符串。
        /// </summary>
        public string MaxPitchString => PitchTable.GetPitchStringByInt(MaxPitch);

    }
}
