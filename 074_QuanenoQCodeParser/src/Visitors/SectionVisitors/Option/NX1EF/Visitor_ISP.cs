/*
 * Registers the ISP option tokens in the shared token table at construction. On Visit, each
 * handler is paired with its token. A handler parses the value of its assignment and writes it
 * into ParseInfo.Options.ISP, or reports an invalid value. The mode comes from an ISPMode enum
 * name, the flash size from a fixed set of size strings, and the baud rate from a number followed
 * by a bps suffix.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core.Project;


namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    internal class Visitor_ISP : OptionItemVisitor
    {
        public Visitor_ISP(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            // Done in the constructor, so the three tokens are in the table before any Visit call.
            this.Service.TokenTable.AddRange(Tokens_ISP.Mode, Tokens_ISP.UART_Baudrate, Tokens_ISP.SPI_Falsh_Size);
        }

        #region Overridable Methods
        public override void Visit()
        {
            Visit(this.Mode, Tokens_ISP.Mode);
            Visit(this.FlashSize, Tokens_ISP.SPI_Falsh_Size);
            Visit(this.Baudrate, Tokens_ISP.UART_Baudrate);
        }

        #endregion

        #region Private Methods
        private void Mode(CodeVariableAssignStatement stmt)
        {
            ISPMode value;

            // On failure nothing is stored and the statement is reported as invalid.
            if (Quaneno.QCode.Parser.Service.CodeVariableAssignStmtService.GetEnum<ISPMode>(stmt, out value))
            {
                ParseInfo.Options.ISP.Mode = value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void FlashSize(CodeVariableAssignStatement stmt)
        {
            string value;

            // When no value can be read, this handler returns without raising an error of its own.
            if (!GetValue(stmt, out value)) return;

            // Each accepted string maps to one FlashSizeType member; for example "64MBit" gives
            // Mb64. Any value outside the ten listed strings leaves the setting unchanged and is
            // reported as invalid.
            if (IsMatch(value, "Auto"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Auto;
            }
            else if (IsMatch(value, "512MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb512;
            }
            else if (IsMatch(value, "256MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb256;
            }
            else if (IsMatch(value, "128MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb128;
            }
            else if (IsMatch(value, "64MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb64;
            }
            else if (IsMatch(value, "32MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb32;
            }
            else if (IsMatch(value, "16MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb16;
            }
            else if (IsMatch(value, "8MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb8;
            }
            else if (IsMatch(value, "4MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb4;
            }
            else if (IsMatch(value, "2MBit"))
            {
                ParseInfo.Options.ISP.SPIFlash = FlashSizeType.Mb2;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Baudrate(CodeVariableAssignStatement stmt)
        {
            int i;
            string value;

            if (GetValue(stmt, out value))
            {
                // Group 1 captures the digits before the suffix, and IgnoreCase also accepts
                // "BPS": for "115200bps" the group holds "115200".
                Match m = Regex.Match(value, @"^([0-9]+)+bps$", RegexOptions.IgnoreCase);

                if (m.Success)
                {
                    // TryParse rejects digit runs too long for an int. The range runs from 9600 to
                    // 1000000 inclusive, so "115200bps" is stored, while "4800bps" falls through
                    // to the error below.
                    if (int.TryParse(m.Groups[1].Value, out i) && i >= 9600 && i <= 1000000)
                    {
                        ParseInfo.Options.ISP.UART_Baudrate = i;

                        if (ParseInfo.Options.ISP.Mode == ISPMode.RS485) return;
                    }
                }
            }

            // Reached when no value can be read, when the text lacks the digits-plus-bps form, or
            // when the number is outside the range.
            ERROR_INVALID_VALUE(stmt);
        }

        #endregion
    }
}
