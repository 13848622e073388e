/*
 * The fan model that the converters read. It holds the chip, the clock, the supply and RX
 * settings, the detect pin, motor and power-on options, the sentences (ActionTable) and the
 * pictures.
 */
using System;
using Quaneno.Chips.Gui;
using Quaneno.Core;

namespace Quaneno.QFan.Converter {
    public interface IQFanModel {

        IMicronMaskRom Chip { get; set; }

        MaskRomId ChipID { get; }

        ChipSeries ChipSeries { get; }

        ChipFamily ChipFamily { get; }

        string IcBody { get; }

        string ClientName { get; set; }

        int RX_Bit { get; set; }

        PinId RXPin { get; set; }

        bool RX_Enabled { get; set; }

        int RX_CRC_Bit { get; set; }

        PinId DetectPin { get; set; }

        int LedCount { get; set; }

        int OSC { get; set; }

        RotationDirection MotorDirection { get; set; }

        int RPM { get; set; }

        VDDType VDD { get; set; }

        LvrVoltage LvrVoltage { get; set; }

        int PowerOnDelayInMs { get; set; }

        /// <summary>
        /// This is an index into ActionTable. NY5 treats -1 as "power-on play disabled" and writes
        /// the table only when EnabledPowerOnPlayTable is set and the index is in range.
        /// </summary>
        int PowerOnPlayTable { get; set; }

        bool EnabledPowerOnPlayTable { get; set; }

        string External_Path { get; set; }

        int MaxSentenceCount { get; }

        int Resolution { get; set; }

        int PowerOnDelayCounter { get; }

        IPinMapping PinMapping { get; set; }

        ActionCollection ActionTable { get; }

        PictureCollection Pictures { get; }
    }
}
