using System.ComponentModel;

namespace Q_Writer.ViewModel
{
    /// <summary>
    /// The kind of one program word, as NY8OperandParser sorts it: an erased word, a RETIA or
    /// MOVIA instruction in the narrow or the 16-bit encoding, or any other word. The description
    /// is the instruction name the messages show.
    /// </summary>
    internal enum OperandType
    {
        [Description("NOP")]
        Nop,
        [Description("RETIA")]
        Retia,
        [Description("MOVIA")]
        Movia,
        [Description("RETIA")]
        Retia_16bit,
        [Description("MOVIA")]
        Movia_16bit,
        [Description("Other")]
        Other
    }
}
