using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings
{
    /// <summary>
    /// Pin configuration for the target device, holding reserved, input, output and matrix pins.
    /// </summary>
    internal interface INY6IoInfo
    {
        IMicronMaskRom TargetBody { get; set; }
        PullHighR PullHighResistor { get; set; }

        /// <summary>
        /// If no pin is given, the usage is not reserved on any pin.
        /// </summary>
        void ReservePin(SpecialUsage usage, PinName pin = null);

        IEnumerable<Pin> Pins { get; }
        IEnumerable<Pin> OutputPins { get; }
        IEnumerable<Pin> DirectInputPins { get; }
        /// <summary>
        /// Each tuple holds the scan output and the matrix input that form one matrix position.
        /// </summary>
        IEnumerable<Tuple<PinName, PinName>> MatrixPins { get; }
        IEnumerable<Tuple<PinName, PinName>> InputPins { get; }
        IEnumerable<Tuple<SpecialUsage, PinName>> ReservedPins { get; }

        /// <summary>
        /// Reservations should be made before this call so that the pin lists and SettingOf reflect
        /// them.
        /// </summary>
        void Allocate();

        PinIOSetting SettingOf(PinName pin);

        Quaneno.QCode.Syntax.IElement GetStatementNodes(NY6IoStatementType type);
    }
}
