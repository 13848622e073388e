/*
 * Parses the serial-control properties of an NY9T option section, meaning a mode list plus the
 * pins and signal levels each mode needs, into ParseInfo.SerialControl and the shared pin manager.
 * The constructor registers the property tokens, and Visit hands each token to its handler. Every
 * handler first rejects the NY9T58 and NY9T68 chips. The pin and level handlers then check the
 * Modes flags written by the mode handler, so a pin property is accepted only while its mode is
 * active. Statements rejected by the chip or mode checks are reported through
 * ERROR_INVALID_PROPERTY and change nothing.
 */
using System;
using Quaneno.QCode.Core.Token;
using Quaneno.CodeDom.QCode;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_SerialControl : OptionPinItemVisitor
    {
        public Visitor_SerialControl(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers every serial-control property name with the shared token table, and Visit
            // dispatches the same eleven tokens.
            Service.TokenTable.AddRange(new string[] {
                                                         Tokens_SerialControl.Switch,
                                                         Tokens_SerialControl.IR_Data,
                                                         Tokens_SerialControl.IR_DataBusy,
                                                         Tokens_SerialControl.NY3_Data,
                                                         Tokens_SerialControl.NY3_Reset,
                                                         Tokens_SerialControl.Pin1,
                                                         Tokens_SerialControl.Pin2,
                                                         Tokens_SerialControl.Pin3,
                                                         Tokens_SerialControl.SPI_Clock,
                                                         Tokens_SerialControl.SPI_ClockTrigger,
                                                         Tokens_SerialControl.SPI_Data
                                                     });
        }

        public override void Visit()
        {
            // The mode switch is dispatched first. The handlers below read
            // ParseInfo.SerialControl.Modes, and only SerialControl writes it in this class, so
            // whether they accept a statement depends on the modes parsed here.
            Visit(SerialControl, Tokens_SerialControl.Switch);
            Visit(IR_Data, Tokens_SerialControl.IR_Data);
            Visit(IR_DataBusy, Tokens_SerialControl.IR_DataBusy);
            Visit(NY3_Data, Tokens_SerialControl.NY3_Data);
            Visit(NY3_Reset, Tokens_SerialControl.NY3_Reset);
            Visit(Pin1, Tokens_SerialControl.Pin1);
            Visit(Pin2, Tokens_SerialControl.Pin2);
            Visit(Pin3, Tokens_SerialControl.Pin3);
            Visit(SPI_Clock, Tokens_SerialControl.SPI_Clock);
            Visit(SPI_Data, Tokens_SerialControl.SPI_Data);
            Visit(SPI_ClockTrigger, Tokens_SerialControl.SPI_ClockTrigger);
        }

        /// <summary>
        /// Parses a comma-separated mode list. AUTO replaces Modes outright, while SPI_LIKE, NY3
        /// and IR_TRIGGER are OR-ed onto whatever Modes already holds, so order matters. "NY3,
        /// AUTO" ends as Auto alone, while "AUTO, NY3" ends as Auto plus Ny3, which then fails the
        /// exact-Auto check in Pin1 to Pin3.
        /// </summary>
        void SerialControl(CodeVariableAssignStatement stmt)
        {
            // NY9T58 and NY9T68 do not accept this property, and the same chip check opens every
            // handler in this class.
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            string v;
            if (!GetValue(stmt, out v))
                return;

            var modes = v.Split(',');
            foreach (var m in modes)
            {
                // Entries are trimmed and upper-cased, so " spi_like" matches SPI_LIKE. An empty
                // entry, such as the one after a trailing comma, falls to default.
                switch (m.Trim().ToUpper())
                {
                    case "AUTO":
                        ParseInfo.SerialControl.Modes = Core.SerialControlMode.Auto;
                        break;
                    case "SPI_LIKE":
                        ParseInfo.SerialControl.Modes |= Core.SerialControlMode.Spi;
                        break;
                    case "NY3":
                        ParseInfo.SerialControl.Modes |= Core.SerialControlMode.Ny3;
                        break;
                    case "IR_TRIGGER":
                        ParseInfo.SerialControl.Modes |= Core.SerialControlMode.Ir;
                        break;
                    default:
                        // An unknown entry reports an error but the loop goes on, so valid entries
                        // before and after it still update Modes.
                        ERROR_INVALID_VALUE(stmt);
                        break;
                }
            }
        }

        /// <summary>
        /// Accepted only when the Ir flag is set, which IR_TRIGGER in the mode list does. The pin
        /// is stored and also registered with IoPinManager as used by serial control.
        /// </summary>
        void IR_Data(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Ir) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin irData;
            if (GetValue(stmt, out irData))
            {
                ParseInfo.SerialControl.IrData = irData;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.IrData, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// A value equal to LOW in any case gives Low. Any other value, such as HIGH or a
        /// misspelling, gives High without an error. An exception raised while reading or
        /// converting the value is reported as an invalid value instead of propagating.
        /// </summary>
        void IR_DataBusy(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Ir) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            try
            {
                string irDataBusy;
                if (GetValue(stmt, out irDataBusy))
                    ParseInfo.SerialControl.IrBusy = irDataBusy.ToUpper() == "LOW" ? Core.VoltageLevel.Low : Core.VoltageLevel.High;
            }
            catch
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Requires the Ny3 flag from the mode list, then stores and registers the pin the same way
        /// IR_Data does.
        /// </summary>
        void NY3_Data(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Ny3) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin ny3Data;
            if (GetValue(stmt, out ny3Data))
            {
                ParseInfo.SerialControl.Ny3Data = ny3Data;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.Ny3Data, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Same checks and pin registration as NY3_Data, applied to the reset pin.
        /// </summary>
        void NY3_Reset(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Ny3) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin ny3Reset;
            if (GetValue(stmt, out ny3Reset))
            {
                ParseInfo.SerialControl.Ny3Reset = ny3Reset;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.Ny3Reset, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Modes must equal Auto exactly, not merely contain it. A list such as "AUTO, SPI_LIKE"
        /// sets an extra flag, and then Pin1, Pin2 and Pin3 are all rejected.
        /// </summary>
        void Pin1(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Auto)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin pin1;
            if (GetValue(stmt, out pin1))
            {
                ParseInfo.SerialControl.Pin1 = pin1;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.Pin1, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Same exact-Auto rule and pin registration as Pin1.
        /// </summary>
        void Pin2(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Auto)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin pin2;
            if (GetValue(stmt, out pin2))
            {
                ParseInfo.SerialControl.Pin2 = pin2;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.Pin2, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Same exact-Auto rule and pin registration as Pin1.
        /// </summary>
        void Pin3(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Auto)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin pin3;
            if (GetValue(stmt, out pin3))
            {
                ParseInfo.SerialControl.Pin3 = pin3;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.Pin3, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Requires the Spi flag, which SPI_LIKE in the mode list sets.
        /// </summary>
        void SPI_Clock(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Spi) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin spiClock;
            if (GetValue(stmt, out spiClock))
            {
                ParseInfo.SerialControl.SpiClock = spiClock;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.SpiClock, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Same Spi check and pin registration as SPI_Clock.
        /// </summary>
        void SPI_Data(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Spi) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            Core.IoPin spiData;
            if (GetValue(stmt, out spiData))
            {
                ParseInfo.SerialControl.SpiData = spiData;
                ParseInfo.IoPinManager.SetPin(ParseInfo.SerialControl.SpiData, Core.IOPinUsedType.SerialControl, false);
            }
        }

        /// <summary>
        /// Same level rule as IR_DataBusy: only LOW, in any case, gives Low, and every other value
        /// gives High.
        /// </summary>
        void SPI_ClockTrigger(CodeVariableAssignStatement stmt)
        {
            if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T58 ||
                ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T68)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            if ((ParseInfo.SerialControl.Modes & Core.SerialControlMode.Spi) == 0)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            try
            {
                string spiClockTrigger;
                if (GetValue(stmt, out spiClockTrigger))
                    ParseInfo.SerialControl.SpiTrigger = spiClockTrigger.ToUpper() == "LOW" ? Core.VoltageLevel.Low : Core.VoltageLevel.High;
            }
            catch
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
