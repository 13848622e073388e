using System;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// An output level that falls in a straight line from the initial to the final level (percent);
    /// stored like the ascend block, under its own type.
    /// </summary>
    [Serializable()]
    class DescendSignalActionBlock : AscendSignalActionBlock
    {
        internal DescendSignalActionBlock(Byte initialLevel, Byte finalLevel, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.InitialLevel = initialLevel;
            this.FinalLevel = finalLevel;
        }

        internal DescendSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.DESCEND, startAddress, endAddress)
        {
        }
    }
}
