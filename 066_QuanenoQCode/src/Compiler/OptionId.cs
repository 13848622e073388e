using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Options.Converters;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Options of the script. OptionIdManager reads each member's OptionAttribute (name, section,
    /// converter) and OptionValueAttributes (accepted values and defaults by chip).
    /// </summary>
    enum OptionId
    {
        UNKNOWN = 0,

        /// <summary>
        /// No option: the same value as UNKNOWN, which a failed lookup returns.
        /// </summary>
        None = UNKNOWN,

        /// <summary>
        /// IR carrier frequency under its old name "ir_carrier".
        /// </summary>
        [Option(Name = "ir_carrier", ConverterType = typeof(IrCarryConverter))]
        old_IR_CARRY,
    }
}

namespace Quaneno.QCode.Compiler
{
    static class OptionIdExtensions
    {
        /// <summary>
        /// True when the option has a value entry that accepts the body.
        /// </summary>
        public static bool Supports(this OptionId id, Quaneno.Core.IMaskRom body)
        {
            return new OptionIdManager().GetAccept(id, body) != null;
        }
    }
}
