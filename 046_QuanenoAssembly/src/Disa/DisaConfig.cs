/*
 * Holds the options that steer one disassembly run; DisAsm fills in ShortJumpBit and
 * IsWordAddressing itself from the loaded chip and input.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Disa
{
    public class DisaConfig
    {
        public bool ShowRegisterName { get; set; } = true;
        public bool AllowData { get; set; }
        public MaskRomId Body { get; set; }
        public IDebugInfoForRawBinary DebugInfo { get; set; }

        public bool FormatAsAsm { get; set; }

        public int ShortJumpBit { get; set; }

        public bool IsWordAddressing { get; set; }

        public DisaConfig()
        {
            // -1 means no body chosen, so DisAsm takes it from the first section.
            Body = (MaskRomId)(-1);
        }

    }
}
