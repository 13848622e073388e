/*
 * Reads the SPI1 and SPI2 items, each naming a port from PA to PF. For a port, it reserves pins 0
 * to 3 in the roles held by sck, sdi, sdo and csb, and tags each pin with the SPI index. SPI1 runs
 * first because SPI2 is accepted only when at least one SpiOutput pin is already reserved.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.Core;
using System.Collections.Generic;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA
{
    // PROCESS SPI ITEMS
    internal class Visitor_SPI : OptionItemVisitor
    {
        public Visitor_SPI(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]{Tokens_SPI.SPI1,
                    Tokens_SPI.SPI2});
        }

        public override void Visit()
        {
            SPI1();
            SPI2();
        }



        private void SPI1()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SPI.SPI1, out stmt, out value))
                return;

            // The case-insensitive pattern accepts only "P" followed by a letter from A to F. A
            // name that passes but is not a MicronPort member still fails later in GetPort.
            if (!System.Text.RegularExpressions.Regex.IsMatch(value, "^P[A-F]$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            SetPin(value, 1, stmt);
        }
        private void SPI2()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SPI.SPI2, out stmt, out value))
                return;
            if (!System.Text.RegularExpressions.Regex.IsMatch(value, "^P[A-F]$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            // SPI2 needs an SpiOutput pin already reserved, which a successful SPI1 provides.
            if (ParseInfo.IoPinManager.GetPins(IOPinUsedType.SpiOutput).Count < 1)
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            SetPin(value, 2, stmt);
        }
        private bool GetPort(string value, out MicronPort port)
        {
            try
            {
                // Enum.Parse ignores case here, matching the case-insensitive regex check.
                port = (MicronPort)(System.Enum.Parse(typeof(MicronPort), value, true));
                return true;
            }
            catch { }
            // The -1 value only fills the out parameter; callers use port only when this returns
            // true.
            port = (MicronPort)(-1);
            return false;
        }
        private void SetPin(string value, int num, CodeVariableAssignStatement stmt)
        {
            MicronPort port;
            if (!GetPort(value, out port))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            // All four pins are checked before any is reserved. A nonzero result from GetPin stops
            // with the pin-used error, so either all four pins are reserved or none are.
            IoPin sck = new IoPin(port, 0);
            Dictionary<string, object> sckAttributes;
            if (ParseInfo.IoPinManager.GetPin(sck, out sckAttributes) != 0)
            { Owner.ERROR_PIN_HAS_USED(stmt, sck); return; }
            IoPin sdi = new IoPin(port, 1);
            Dictionary<string, object> sdiAttributes;
            if (ParseInfo.IoPinManager.GetPin(sdi, out sdiAttributes) != 0)
            { Owner.ERROR_PIN_HAS_USED(stmt, sdi); return; }
            IoPin sdo = new IoPin(port, 2);
            Dictionary<string, object> sdoAttributes;
            if (ParseInfo.IoPinManager.GetPin(sdo, out sdoAttributes) != 0)
            { Owner.ERROR_PIN_HAS_USED(stmt, sdo); return; }
            IoPin csb = new IoPin(port, 3);
            Dictionary<string, object> csbAttributes;
            if (ParseInfo.IoPinManager.GetPin(csb, out csbAttributes) != 0)
            { Owner.ERROR_PIN_HAS_USED(stmt, csb); return; }

            // The attribute dictionaries fetched during the checks receive the SPI index after
            // each SetPin. sdi is marked SpiInput and the other three pins are marked SpiOutput.
            ParseInfo.IoPinManager.SetPin(sck, IOPinUsedType.SpiOutput, false);
            sckAttributes[IoDirectTokens.SPI_INDEX] = num;
            ParseInfo.IoPinManager.SetPin(sdi, IOPinUsedType.SpiInput, false);
            sdiAttributes[IoDirectTokens.SPI_INDEX] = num;
            ParseInfo.IoPinManager.SetPin(sdo, IOPinUsedType.SpiOutput, false);
            sdoAttributes[IoDirectTokens.SPI_INDEX] = num;
            ParseInfo.IoPinManager.SetPin(csb, IOPinUsedType.SpiOutput, false);
            csbAttributes[IoDirectTokens.SPI_INDEX] = num;
        }

    }
}
