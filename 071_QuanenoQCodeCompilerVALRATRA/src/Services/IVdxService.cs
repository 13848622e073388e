/*
 * SetPinSignal records an action label and its source location against a pin. VdxPins enumerates
 * pins, GetPinSignal returns one string for a pin, and SignalsOnPin returns a pin's label and
 * location tuples.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IVdxService
    {
        void SetPinSignal(PinName pin, string actionLabel, ITextLocation location);
        IEnumerable<PinName> VdxPins { get; }
        string GetPinSignal(PinName pin);
        IEnumerable<Tuple<string,ITextLocation>> SignalsOnPin(PinName pin);
    }
}
