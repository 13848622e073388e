/*
 * Exposes program options: the mask ROM body, clock, package test mode and its pins, IR, and NY5
 * compatibility. It also gives each option's value, a set flag and a source location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IOptionService
    {
        IMaskRom Body { get; }
        int Clock { get; }
        bool PackageTestMode { get; }
        PinName PackageTestInputPin { get; }
        PinName PackageTestOutputPin { get; }
        IR IR { get; }
        bool NY5Compatible { get; }

        /// <summary>
        /// This is the only settable member here, and its unit is microseconds.
        /// </summary>
        int TimebaseInUs { get; set; }

        object GetValue(OptionId id);
        bool IsOptionSet(OptionId id);
        ITextLocation GetLocation(OptionId id);
    }
}
