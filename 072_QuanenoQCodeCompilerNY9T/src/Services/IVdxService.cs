using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// service provising access to VDX info settings for pins.
    /// </summary>
    interface IVdxService
    {
        /// <summary>
        /// Each call adds a signal and keeps its script location for error messages, so one pin can
        /// end up with several signals.
        /// </summary>
        void SetPinSignal(PinName pin, string actionLabel, ITextLocation location);

        /// <summary>
        /// pins set with vdx signals.
        /// </summary>
        IEnumerable<PinName> VdxPins { get; }

        /// <summary>
        /// Returns a single signal for the pin; SignalsOnPin lists every signal set on it.
        /// </summary>
        string GetPinSignal(PinName pin);

        /// <summary>
        /// Lists every signal set on the pin with its location, which lets conflicting assignments
        /// be reported.
        /// </summary>
        IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin(PinName pin);
    }
}
