/*
 * Describes the pin layout of a target: its body and pull-high resistor setting, pins grouped as
 * output, direct input, matrix pairs and input pairs, pins reserved for special uses, an Allocate
 * step and a per-pin setting lookup.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    internal interface INY7IoInfo
    {
        IMicronMaskRom TargetBody { get; set; }
        PullHighR PullHighResistor { get; set; }

        /// <summary>
        /// The pin argument may be omitted, in which case it is null.
        /// </summary>
        void ReservePin(SpecialUsage usage, PinName pin = null);

        IEnumerable<Pin> Pins { get; }
        IEnumerable<Pin> OutputPins { get; }
        IEnumerable<Pin> DirectInputPins { get; }
        IEnumerable<Tuple<PinName, PinName>> MatrixPins { get; }
        IEnumerable<Tuple<PinName, PinName>> InputPins { get; }
        IEnumerable<Tuple<SpecialUsage, PinName>> ReservedPins { get; }

        void Allocate();

        PinIOSetting SettingOf(PinName pin);
    }
}
