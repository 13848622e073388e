/*
 * Records which action label drives each VDX pin, together with its source location. GetPinSignal
 * returns one label for a pin, and SignalsOnPin lists every label recorded for it.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IVdxService {
        void SetPinSignal(PinName pin, string actionLabel, ITextLocation location);
        IEnumerable<PinName> VdxPins { get; }
        string GetPinSignal(PinName pin);
        IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin(PinName pin);
    }
}
