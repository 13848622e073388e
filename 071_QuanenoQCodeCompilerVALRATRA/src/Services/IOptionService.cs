/*
 * Exposes chip and option values. IrCarry, IrFreq and Timebase can also be set, while the rest are
 * read-only. GetValue returns an untyped object for any OptionId, and GetLocation and IsOptionSet
 * give that option's source location and whether it was set.
 */
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IOptionService
    {
        IMaskRom Body { get; }
        ChipFamily ChipFamily { get; }
        ChipGroup ChipSeries { get; }
        int Clock { get; }
        IR IR { get; }
        IrCarry IrCarry { get; set; }
        IrFreq IrFreq { get; set; }
        IrBit IrMode { get; }
        int MaxRandom { get; }
        bool PackageTestMode { get; }
        int Timebase { get; set; }
        object GetValue(OptionId id);
        ITextLocation GetLocation(OptionId id);
        bool IsOptionSet(OptionId id);
    }
}
