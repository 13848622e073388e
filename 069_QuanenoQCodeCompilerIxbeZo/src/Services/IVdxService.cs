/*
 * Records signals on Vdx pins together with their source locations. GetPinSignal returns one
 * signal name for a pin, while SignalsOnPin lists label and location pairs for it.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IVdxService
    {
        void SetPinSignal(PinName pin, string actionLabel, ITextLocation location);

        IEnumerable<PinName> VdxPins { get; }
        string GetPinSignal(PinName pin);
        IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin(PinName pin);
    }
}
