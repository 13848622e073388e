using System.Collections.Generic;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// 乐器类。
    /// </summary>
    internal class Instrument
    {
        /// <summary>
        /// 乐器编号。
        /// </summary>
        internal int Number { get; set; }

        /// <summary>
        /// 乐器名称。
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// 子音色列表。
        /// </summary>
        internal List<SubPatch> SubPatches { get; set; } = new List<SubPatch>();
    }
}
