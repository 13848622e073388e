/*
 * Reads the serial control options into ParseInfo.SerialControl: an RX mode, its clock and data
 * pins, and a trigger level. Visit runs RX first because the other three check
 * SerialControl.Modes. Clock and trigger are accepted only in Spi mode, and data in any mode
 * except None. Pins are claimed through the base SetPin, which hands back the assigned IoPin for
 * storing.
 */
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    class Visitor_Serial_Control : OptionPinItemVisitor
    {
        public Visitor_Serial_Control(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_SerialControl.RX,
                Tokens_SerialControl.RX_Clock,
                Tokens_SerialControl.RX_Trigger,
                Tokens_SerialControl.RX_Data,
            });
        }

        public override void Visit()
        {
            RX();
            RX_Clock();
            RX_Trigger();
            RX_Data();
        }

        void RX()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SerialControl.RX, out stmt, out value))
            {
                // SPI_LIKE selects Spi and IR_TRIGGER selects Ir. The IR visitor also reads this
                // mode to reject receive mode alongside Ir.
                if (IsMatch(value, "SPI_LIKE"))
                {
                    ParseInfo.SerialControl.Modes = Core.SerialControlMode.Spi;
                    return;
                }
                if (IsMatch(value, "IR_TRIGGER"))
                {
                    ParseInfo.SerialControl.Modes = Core.SerialControlMode.Ir;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        void RX_Clock()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_SerialControl.RX_Clock, out stmt))
            {
                // In any mode other than Spi, including None when RX is missing or invalid, the
                // clock statement only raises an option property error.
                if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Spi)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                }
                else
                {
                    IoPin pin;
                    // SpiClock is updated only when SetPin succeeds, and otherwise keeps its
                    // previous value.
                    if (SetPin(stmt, IOPinUsedType.SpiOutput, Tokens_SerialControl.RX_Clock, out pin))
                    {
                        ParseInfo.SerialControl.SpiClock = pin;
                    }
                }
            }
        }
        void RX_Trigger()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SerialControl.RX_Trigger, out stmt, out value))
            {
                if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Spi)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                }
                else
                {
                    // Only LOW is accepted, and any other level is reported as invalid even in Spi
                    // mode.
                    if (IsMatch(value, "LOW"))
                    {
                        ParseInfo.SerialControl.SpiTrigger = VoltageLevel.Low;
                        return;
                    }
                    ERROR_INVALID_VALUE(stmt);
                }

            }
        }
        void RX_Data()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_SerialControl.RX_Data, out stmt))
            {
                // Unlike the clock and trigger, the data pin is also accepted in Ir mode.
                if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.None)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                }
                else
                {
                    IoPin pin;
                    if (SetPin(stmt, IOPinUsedType.SpiInput, Tokens_SerialControl.RX_Clock, out pin))
                    {
                        // SpiData is updated only when SetPin succeeds.
                        ParseInfo.SerialControl.SpiData = pin;
                    }
                }
            }
        }
    }
}
