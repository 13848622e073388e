/*
 * Validates the UART option keys and fills ParseInfo.Options.UART. Mode is visited first because,
 * in this class, it is the only handler that sets UART.Enable. Every other handler checks that
 * flag and reports ERROR_INVALID_OPTION_PROPERTY through the owning visitor when it is false.
 * Keyword and numeric values are checked with anchored, case-insensitive regular expressions or
 * TryParse, and the RX and TX keys go through the base SetPin with their UART usage type.
 */
#pragma warning disable 1591
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
	using CodeDom.QCode;
	using Core;
	using Core.Project;
	using Core.Token;
	using Service;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	/// <summary>
	/// UART
	/// </summary>
    internal class Visitor_UART : OptionPinItemVisitor
	{
		#region Constructors

		public Visitor_UART(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor)
		{
			this.Service.TokenTable.AddRange(new string[]
			{
				Tokens_UART.BaudRate,
				Tokens_UART.DataLength,
				Tokens_UART.Mode,
				Tokens_UART.Parity,
				Tokens_UART.RX,
				Tokens_UART.StopBit,
				Tokens_UART.TX
			});
		}

		#endregion

        #region 修飾される

        public override void Visit()
        {
            //  Set mode first
            //[Option:UART]
            //Mode = "TX + RX";
            //[End]
            Visit(
                this.Mode,
                Tokens_UART.Mode
                );
            Visit(
                this.BaudRate,
                Tokens_UART.BaudRate
                );
            Visit(
                this.RX,
                Tokens_UART.RX
                );
            Visit(
                this.TX,
                Tokens_UART.TX
                );
            Visit(
                this.Parity,
                Tokens_UART.Parity
                );
            Visit(
                this.DataLength,
                Tokens_UART.DataLength
                );
            Visit(
                this.StopBit,
                Tokens_UART.StopBit
                );
        }

        #endregion

        #region 工具

        void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Accepts "rx", "tx", or both joined by "+" in either order with optional
                // whitespace, case-insensitive; e.g. "TX + RX" fills the all group and enables
                // both directions.
                Regex regex = new Regex("^((?<rx>rx)|(?<tx>tx)|(?<all>(tx\\s*\\+\\s*rx)|(rx\\s*\\+\\s*tx)))$", RegexOptions.IgnoreCase);
                Match match = regex.Match(value);
                // A failed match leaves every named group unsuccessful, so none of the branches
                // run.
                if (match.Groups["all"].Success)
                {
                    ParseInfo.Options.UART.Enable = true;
                    ParseInfo.Options.UART.Mode = UARTMode.RX | UARTMode.TX;
                    return;
                }
                else if (match.Groups["rx"].Success)
                {
                    ParseInfo.Options.UART.Enable = true;
                    ParseInfo.Options.UART.Mode = UARTMode.RX;
                    return;
                }
                else if (match.Groups["tx"].Success)
                {
                    ParseInfo.Options.UART.Enable = true;
                    ParseInfo.Options.UART.Mode = UARTMode.TX;
                    return;
                }
            }
            //  No ERROR_INVALID_VALUE(), because it has no mode was default value =""
        }

        /// <summary>
        /// [bps]
        /// </summary>
        void BaudRate(CodeVariableAssignStatement stmt)
        {
            // Checked before the value is read, so a BaudRate without an enabling Mode is reported
            // only as an option-property error.
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            string value;
            if (GetValue(stmt, out value))
            {
                // Digits followed directly by "bps", e.g. "9600bps" gives 9600. "9600 bps" fails
                // the match, and a digit run too large for int fails TryParse; both are reported
                // as invalid.
                Regex regex = new Regex("^([0-9]+)+bps$", RegexOptions.IgnoreCase);
                Match match = regex.Match(value);
                int br;
                if (match.Success && int.TryParse(match.Groups[1].Value, out br))
                {
                    ParseInfo.Options.UART.BaudRate = br;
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
                // Disable, Even and Odd map onto UARTParity with anchored, case-insensitive
                // matches; anything else is invalid.
                if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Parity = UARTParity.Disable;
                    return;
                }
                else if (Regex.IsMatch(value, "^Even$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Parity = UARTParity.Even;
                    return;
                }
                else if (Regex.IsMatch(value, "^Odd$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.UART.Parity = UARTParity.Odd;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void DataLength(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Here the Enable check comes after GetValue, so an unreadable value raises no
                // option-property error; accepted lengths are 5..8.
                if (!ParseInfo.Options.UART.Enable)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                    return;
                }

                if (value >= 5 && value <= 8)
                {
                    ParseInfo.Options.UART.DataLength = value;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void StopBit(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (!ParseInfo.Options.UART.Enable)
                {
                    Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                    return;
                }

                double sb;
                // double.TryParse uses the current culture's number format; only 1, 1.5 and 2 are
                // accepted, and because 1.5 is exactly representable the equality test holds.
                if (double.TryParse(value, out sb))
                {
                    if (sb == 1.0 || sb == 1.5 || sb == 2)
                    {
                        ParseInfo.Options.UART.StopBit = sb;
                        return;
                    }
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

            // SetPin's return value is not checked, so the out pin is stored as given.
            IoPin pin;
            SetPin(
                stmt,
                IOPinUsedType.UART_RX,
                Tokens_UART.RX,
                out pin
                );

            ParseInfo.Options.UART.RX = pin;
        }

        void TX(CodeVariableAssignStatement stmt)
        {
            if (!ParseInfo.Options.UART.Enable)
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            // Same pin handling as RX, with usage type UART_TX.
            IoPin pin;
            SetPin(
                stmt, 
                IOPinUsedType.UART_TX,
                Tokens_UART.TX,
                out pin
                );

            ParseInfo.Options.UART.TX = pin;
        }
        #endregion
    }
}
#pragma warning restore 1591
