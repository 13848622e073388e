/*
 * Pin map for the chip. It lists all pins, output pins and direct-input pins, gives matrix and
 * input pins as name pairs, and keeps reservations keyed by SpecialUsage. It also holds the
 * pull-high resistor choice, both global and per pin, returns each pin's PinIOSetting, and returns
 * statement nodes by NY45IoStatementType.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Processors.Validators;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    interface INY45IoInfo
    {
        /// <summary>
        /// pin defaults to null, so a usage can be reserved without naming a pin.
        /// </summary>
        void ReservePin(SpecialUsage usage, PinName pin = null);

        IEnumerable<Pin> Pins { get; }
        IEnumerable<Pin> OutputPins { get; }

        IEnumerable<Pin> DirectInputPins { get; }
        IEnumerable<Tuple<PinName, PinName>> MatrixPins { get; }
        IEnumerable<Tuple<PinName, PinName>> InputPins { get; }
        IEnumerable<Tuple<SpecialUsage, PinName>> ReservedPins { get; }

        IMicronMaskRom TargetBody { get; set; }

        PullHighR PullHighResistor { get; }

        void SetPullHighResistor(PullHighR r);
        void SetPullHighResistor(PinName pin, PullHighR r);
        bool IsPullHighResistorSet(PinName pin);
        void Allocate();

        PinIOSetting SettingOf(PinName pin);

        IElement GetStatementNodes(NY45IoStatementType type);
    }
}
