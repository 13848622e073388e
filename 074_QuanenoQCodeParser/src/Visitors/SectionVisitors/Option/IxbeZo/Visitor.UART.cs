/*
 * Reads UART options into ParseInfo.Options.UART. Mode runs first because it is the only handler
 * that sets Enable. Every other handler rejects its statement through
 * ERROR_INVALID_OPTION_PROPERTY while UART is not enabled, and Check_Stop also rejects it in
 * transmit-only mode. Accepted values are fixed keyword sets, baud strings and a small timer
 * index, and anything else is reported with ERROR_INVALID_VALUE. RX and TX bind pins with their
 * own usage types.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using System.Text.RegularExpressions;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Project;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_UART : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_UART(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers all seven UART tokens in the service's token table.
            this.Service.TokenTable.AddRange(
                Tokens_UART.BaudRate,
                Tokens_UART.Check_Stop,
                Tokens_UART.Mode,
                Tokens_UART.Parity,
                Tokens_UART.RX,
                Tokens_UART.Timer,
                Tokens_UART.TX
                );
        }

        #endregion Constructors 

        #region Methods (8) 

        // Public Methods (1) 

        public override void Visit()
        {
            // Mode must come before the rest, since they all check the Enable flag it sets.
            Visit(Mode, Tokens_UART.Mode);
            Visit(BaudRate, Tokens_UART.BaudRate);
            Visit(Parity, Tokens_UART.Parity);
            Visit(Timer, Tokens_UART.Timer);
            Visit(Check_Stop, Tokens_UART.Check_Stop);
            Visit(RX, Tokens_UART.RX);
            Visit(TX, Tokens_UART.TX);
        }



        // Private Methods (7) 

        void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Exactly one named group can succeed: "rx", "tx", or "all" for "tx+rx" or
                // "rx+tx", with optional whitespace around the plus. If the regex fails, all three
                // groups report no success and the statement falls through to the error.
                Match match = Regex.Match(value, @"^((?<rx>rx)|(?<tx>tx)|(?<all>(tx\s*\+\s*rx)|(rx\s*\+\s*tx)))$", RegexOptions.IgnoreCase);
                if (match.Groups["all"].Success)
                {
                    ParseInfo.Options.UART.Enable = true;
                    ParseInfo.Options.UART.Mode = UARTMode.TX_RX;
                    return;
                }
                if (match.Groups["rx"].Success)
                {
                    ParseInfo.Options.UART.Enable = true;
                    ParseInfo.Options.UART.Mode = UARTMode.RX;
                    return;
                }
                if (match.Groups["tx"].Success)
                {
                    ParseInfo.Options.UART.Enable = true;
                    ParseInfo.Options.UART.Mode = UARTMode.TX;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void BaudRate(CodeVariableAssignStatement stmt)
        {
            // The Enable check comes before the value is read, so the statement is rejected even
            // when the value itself is well formed.
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            string value;
            if (GetValue(stmt, out value))
            {
                // The value must be the number followed directly by "bps", for example "600bps" or
                // "600BPS". Only 558 and 600 are accepted, and no space is allowed before the
                // unit.
                if (Regex.IsMatch(value, @"^(558)bps$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.BaudRate = 558;
                    return;
                }
                if (Regex.IsMatch(value, @"^(600)bps$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.BaudRate = 600;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Parity(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            string value;
            if (GetValue(stmt, out value))
            {
                // Parity takes Disable, Even or Odd, matched as whole words regardless of case.
                if (Regex.IsMatch(value, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Parity = UARTParity.Disable;
                    return;
                }
                if (Regex.IsMatch(value, @"^Even$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Parity = UARTParity.Even;
                    return;
                }
                if (Regex.IsMatch(value, @"^Odd$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Parity = UARTParity.Odd;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Timer(CodeVariableAssignStatement stmt)
        {
            int value;
            // Here the Enable check comes after GetValue, so a timer value that GetValue cannot
            // read produces no option-property error from this method.
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.UART.Enable)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                    return;
                }

                // The timer index range is 0 to 3 inclusive, so 4 or -1 is an invalid value.
                if (0 <= value && value <= 3)
                {
                    ParseInfo.Options.UART.Timer = value;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Check_Stop(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }
            // Stop checking is rejected in transmit-only mode and allowed for RX and TX_RX.
            if(ParseInfo.Options.UART.Mode == UARTMode.TX)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            string value;
            if (GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Check_Stop = false;
                    return;
                }

                if (Regex.IsMatch(value, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Check_Stop = true;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void RX(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            IoPin tx;
            // SetPin's result is ignored, so UART.RX receives whatever pin SetPin gave through its
            // out parameter, even on failure.
            SetPin(stmt, IOPinUsedType.UART_RX, Tokens_UART.RX, out tx);
            ParseInfo.Options.UART.RX = tx;
        }

        void TX(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            IoPin tx;
            // Follows the same pattern as RX, with the UART_TX usage type.
            SetPin(stmt, IOPinUsedType.UART_TX, Tokens_UART.TX, out tx);
            ParseInfo.Options.UART.TX = tx;
        }

        #endregion Methods 
    }
}
