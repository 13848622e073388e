/*
 * Tracks the pins of a target body: reserved special-usage pins and the output, direct-input,
 * matrix and input pin groups, with allocation, per-pin settings and reset.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal interface IIxbeZoIoInfo
    {
        /// <summary>
        /// The pin may be omitted, in which case it defaults to null.
        /// </summary>
        void ReservePin(SpecialUsage usage, PinName pin = null);
        IEnumerable<Pin> Pins { get; }
        IEnumerable<Pin> OutputPins { get; }
        IEnumerable<Pin> DirectInputPins { get; }
        IEnumerable<Tuple<PinName, PinName>> MatrixPins { get; }
        IEnumerable<Tuple<PinName, PinName>> InputPins { get; }
        IEnumerable<Tuple<SpecialUsage, PinName>> ReservedPins { get; }
        Quaneno.Core.IMicronMaskRom TargetBody { get; set; }
        void Allocate();
        PinIOSetting SettingOf(PinName pin);
        void Reset();
    }
}
