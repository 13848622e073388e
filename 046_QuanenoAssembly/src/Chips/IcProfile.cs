/*
 * Holds what was loaded for one chip: its SFR memory group, instruction set, mask ROM and
 * instruction group name.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Chips
{
    class IcProfile : IChip
    {
        public MemGroup Sfrs { get; internal set; }

        /// <summary>
        /// 指令集
        /// </summary>
        public IInstructionSet InstructionSet { get; set; }

        /// <summary>
        /// 晶片的核心, 表示硬體的實作方式
        /// </summary>
        public IMicronMaskRom MaskRom { get; set; }

        /// <summary>
        /// 核心
        /// </summary>
        public MaskRomId Body
        {
            get
            {
                // Body falls back to UNDEFINE when no mask ROM is set, but Name reads MaskRom.Id
                // directly, so it needs MaskRom to be set.
                if (MaskRom == null)
                {
                    return MaskRomId.UNDEFINE;
                }
                return MaskRom.Id;
            }
        }

        public string InstGroup { get; set; }

        public bool Deprecated => false;

        /// <summary>
        /// 芯片型號全名, 如"NY6A004P01K1"
        /// </summary>
        public string Name => Util.EnumEx.GetDescription(MaskRom.Id);
    }
}
