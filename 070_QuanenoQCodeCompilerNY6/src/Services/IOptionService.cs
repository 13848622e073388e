/*
 * Gives read access to compile options: the mask ROM body, chip family and series, and package
 * test mode. For each OptionId it also gives the value, whether it is set, and its source
 * location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IOptionService {
        IMaskRom Body { get; }
        ChipFamily ChipFamily { get; }
        ChipGroup ChipSeries { get; }
        bool PackageTestMode { get; }
        object GetValue(OptionId id);
        bool IsOptionSet(OptionId id);
        ITextLocation GetLocation(OptionId id);
    }
}
