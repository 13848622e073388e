/*
 * Parses the serial-control receive options into ParseInfo.SerialControl. RX chooses the mode,
 * SPI-like or IR trigger, and the clock, trigger and data handlers check that mode, so Visit runs
 * RX first. The clock and data statements each claim a pin as serial-control input and record it
 * as SpiClock or SpiData. The constructor sets the trigger level to High, so it stays High when no
 * trigger statement appears.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Visitors;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_Serial_Control : OptionPinItemVisitor
    {
        public Visitor_Serial_Control(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            ParseInfo.SerialControl.SpiTrigger = VoltageLevel.High;
            Service.TokenTable.AddRange(new string[]{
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

        private void RX()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SerialControl.RX, out stmt))
                return;

            string strValue;
            // Only "SPI_LIKE" and "IR_TRIGGER" set a mode. Any other value, or a value that cannot
            // be read, reaches the error below and leaves the mode unchanged.
            if (CodeVariableAssignStmtService.GetValue(stmt, out strValue))
            {
                if (IsMatch(strValue, "SPI_LIKE"))
                {
                    ParseInfo.SerialControl.Modes = Core.SerialControlMode.Spi;
                    return;
                }
                if (IsMatch(strValue, "IR_TRIGGER"))
                {
                    ParseInfo.SerialControl.Modes = Core.SerialControlMode.Ir;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void RX_Clock()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SerialControl.RX_Clock, out stmt))
                return;
            // The clock pin is accepted only in SPI-like mode. In any other mode the statement is
            // rejected and no pin is claimed.
            if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Spi)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }
            IoPin pin;
            if (SetPin(stmt,
                       IOPinUsedType.SerialControlInput,
                       Tokens_SerialControl.RX_Clock,
                       out pin))
                ParseInfo.SerialControl.SpiClock = pin;
        }

        private void RX_Trigger()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SerialControl.RX_Trigger, out stmt))
                return;
            string strValue;
            if (CodeVariableAssignStmtService.GetValue(stmt, out strValue))
            {
                // A wrong mode is reported here, but the level is still matched and stored.
                if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Spi)
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                if (IsMatch(strValue, "Low"))
                {
                    ParseInfo.SerialControl.SpiTrigger = VoltageLevel.Low;
                    return;
                }
                if (IsMatch(strValue, "High"))
                {
                    ParseInfo.SerialControl.SpiTrigger = VoltageLevel.High;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void RX_Data()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SerialControl.RX_Data, out stmt))
                return;
            // Unlike the clock pin, the data pin is accepted in either the SPI-like or the
            // IR-trigger mode, as long as RX chose one.
            if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.None)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }
            IoPin pin;
            // SpiData is assigned only when SetPin succeeds, so it keeps its earlier value when
            // the pin cannot be claimed.
            if (SetPin(stmt,
                       IOPinUsedType.SerialControlInput,
                       Tokens_SerialControl.RX_Data,
                       out pin))
                ParseInfo.SerialControl.SpiData = pin;
        }
    }
}
