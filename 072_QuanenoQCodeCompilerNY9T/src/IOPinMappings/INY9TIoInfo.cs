/*
 * Declares the kinds of I/O pin statement and the contracts for pin bookkeeping. INY9TIoInfo
 * reserves pins for special usages and lists pins by category. It also holds the target body,
 * gives the pull-high resistor, runs Allocate and answers SettingOf for a pin. ISpecialPinPolicy
 * supplies a default pin for each special usage.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Model;


namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    enum NY9TIoStatementType
    {
        IOPIN_DIRECT,
        IOPIN_TOUCH,
        IOPIN_MATRIX,
        IOPIN_USEGND,
        IOPIN_INPUT_MODES,
        IOPIN_OUTPUT_MODES,
        IO_DIRECT,
        IO_MATRIX,
        /// <summary>
        /// There is one option member for each pin 0–3 of ports PA through PH, 32 in all.
        /// </summary>
        IO_PA0_OPTION,
        IO_PA1_OPTION,
        IO_PA2_OPTION,
        IO_PA3_OPTION,
        IO_PB0_OPTION,
        IO_PB1_OPTION,
        IO_PB2_OPTION,
        IO_PB3_OPTION,
        IO_PC0_OPTION,
        IO_PC1_OPTION,
        IO_PC2_OPTION,
        IO_PC3_OPTION,
        IO_PD0_OPTION,
        IO_PD1_OPTION,
        IO_PD2_OPTION,
        IO_PD3_OPTION,
        IO_PE0_OPTION,
        IO_PE1_OPTION,
        IO_PE2_OPTION,
        IO_PE3_OPTION,
        IO_PF0_OPTION,
        IO_PF1_OPTION,
        IO_PF2_OPTION,
        IO_PF3_OPTION,
        IO_PG0_OPTION,
        IO_PG1_OPTION,
        IO_PG2_OPTION,
        IO_PG3_OPTION,
        IO_PH0_OPTION,
        IO_PH1_OPTION,
        IO_PH2_OPTION,
        IO_PH3_OPTION,
        IO_INPUT_RESISTOR,
        IOPIN_PULL_HIGH_R,
    }
    

    interface INY9TIoInfo
    {
        /// <summary>
        /// The pin defaults to null, so a usage can be reserved without naming a pin.
        /// </summary>
        void ReservePin(SpecialUsage usage, PinName pin = null);
        IEnumerable<NY9TPin> Pins { get; }
        IEnumerable<NY9TPin> DirectOutputPins { get; }
        IEnumerable<NY9TPin> TouchPins { get; }
        IEnumerable<NY9TPin> DirectInputPins { get; }
        /// <summary>
        /// Reserved pins are exposed as usage–pin pairs.
        /// </summary>
        IEnumerable<Tuple<SpecialUsage,PinName>> ReservedPins { get; }
        IMicronMaskRom TargetBody { get; set; }
        PullHighR PullHighResistor { get; }
        void Allocate();
        NY9TPinIOSetting SettingOf(PinName pin);
    }

    interface ISpecialPinPolicy
    {
        PinName DefaultPinFor(SpecialUsage usage);
    }
}
