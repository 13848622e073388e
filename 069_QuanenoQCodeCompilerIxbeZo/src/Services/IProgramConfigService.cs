/*
 * Records which config ids the program uses, and tests whether any of the given plain or composite
 * ids is set. It also collects Fd pins and Qio pins.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IProgramConfigService
    {
        void Set(ConfigId id);
        bool IsAnySet(params ConfigId[] ids);
        bool IsAnySet(params CompositeConfigId[] ids);

        void AddFdPin(PinName pin);
        IEnumerable<PinName> FdPins { get; }

        void AddQioPin(PinName pin);
        IEnumerable<PinName> QioPins { get; }
    }
}
