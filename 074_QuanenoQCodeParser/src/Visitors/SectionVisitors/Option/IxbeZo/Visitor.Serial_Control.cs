/*
 * Reads serial-control receive options into ParseInfo.SerialControl. RX runs first and chooses the
 * mode, either SPI-like or IR trigger. The later handlers depend on that mode, so Visit's call
 * order is required. Clock and trigger settings are accepted only in SPI mode, and the data pin in
 * any mode other than None. A property given in the wrong mode is reported through the owner's
 * ERROR_INVALID_OPTION_PROPERTY rather than as an invalid value.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using System.Text.RegularExpressions;
    using Quaneno.QCode.Core;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_Serial_Control : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_Serial_Control(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(
                Tokens_SerialControl.RX,
                Tokens_SerialControl.RX_Clock,
                Tokens_SerialControl.RX_Trigger,
                Tokens_SerialControl.RX_Data
                );
        }

        #endregion Constructors 

        #region Methods (5) 

        // Public Methods (1) 

        public override void Visit()
        {
            RX();
            RX_Clock();
            RX_Trigger();
            RX_Data();
        }



        // Private Methods (4) 

        void RX()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SerialControl.RX, out stmt, out value))
            {
                // Only these two keywords are accepted. Any other value leaves Modes unchanged and
                // raises an invalid-value error.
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
            if (this.Service.GetStatement(Tokens_SerialControl.RX_Clock, out stmt))
            {
                // Unless RX has already set SPI mode, the clock statement is rejected before any
                // pin is bound.
                if (ParseInfo.SerialControl.Modes != Core.SerialControlMode.Spi)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                    return;
                }

                IoPin pin;
                // The clock line is bound with the SpiOutput usage type and recorded only when
                // SetPin succeeds.
                if (this.SetPin(stmt, IOPinUsedType.SpiOutput, Tokens_SerialControl.RX_Clock, out pin))
                {
                    ParseInfo.SerialControl.SpiClock = pin;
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
                    return;
                }

                // The trigger level accepts LOW or HIGH, as whole words and regardless of case.
                if (Regex.IsMatch(value, @"^LOW$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.SerialControl.SpiTrigger = VoltageLevel.Low;
                    return;
                }
                if (Regex.IsMatch(value, @"^HIGH$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.SerialControl.SpiTrigger = VoltageLevel.High;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void RX_Data()
        {
            CodeVariableAssignStatement stmt;
            if (this.Service.GetStatement(Tokens_SerialControl.RX_Data, out stmt))
            {
                // The data line is allowed in both SPI and IR modes; only None is rejected.
                if (ParseInfo.SerialControl.Modes == Core.SerialControlMode.None)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                    return;
                }

                IoPin pin;
                // The data pin is bound as SpiInput even in IR mode and is stored only on success.
                if (this.SetPin(stmt, IOPinUsedType.SpiInput, Tokens_SerialControl.RX_Data, out pin))
                {
                    ParseInfo.SerialControl.SpiData = pin;
                }
            }
        }

        #endregion Methods 
    }
}
