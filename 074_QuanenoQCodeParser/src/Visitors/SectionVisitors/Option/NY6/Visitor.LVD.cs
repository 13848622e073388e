/*
 * Parses the low-voltage-detect options (level selection, debounce time and power-on detect) into
 * ParseInfo.Options.LVD, with one handler per registered token.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_LVD : OptionItemVisitor
    {
        public Visitor_LVD(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
                    Tokens_LVD.Debounce,
                    Tokens_LVD.Selection,
                    Tokens_LVD.PowerOn
                }
            );
        }

        public override void Visit()
        {
            Visit(Debounce, Tokens_LVD.Debounce);
            Visit(Selection, Tokens_LVD.Selection);
            Visit(PowerOnDetect, Tokens_LVD.PowerOn);
        }

        private void Selection(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            // "LVD1" maps to level 1 and "LVD2" to level 2; any other text is invalid and leaves
            // the level unchanged.
            if (IsMatch(strValue, "LVD1"))
                ParseInfo.Options.LVD.Level = 1;
            else if (IsMatch(strValue, "LVD2"))
                ParseInfo.Options.LVD.Level = 2;
            else
                ERROR_INVALID_VALUE(stmt);
        }

        private void Debounce(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            float ms;
            // TimeConverter turns the text into milliseconds. Values from 0 to 1000 inclusive are
            // kept and truncated to int, so 12.7 ms stores 12. A value of 1500 ms, or text that
            // cannot be converted, is invalid.
            if (TimeConverter.ConvertToMS(strValue, out ms) &&
                ms >= 0 && ms <= 1000)
                ParseInfo.Options.LVD.Debounce = (int)ms;
            else
                ERROR_INVALID_VALUE(stmt);
        }

        private void PowerOnDetect(CodeVariableAssignStatement stmt)
        {
            string strValue;
            if (!GetValue(stmt, out strValue))
                return;
            // Enable and Disable set PowerOnDetect; anything else is invalid and leaves the
            // setting unchanged.
            if (IsMatch(strValue, "Enable"))
                ParseInfo.Options.LVD.PowerOnDetect = true;
            else if (IsMatch(strValue, "Disable"))
                ParseInfo.Options.LVD.PowerOnDetect = false;
            else
                ERROR_INVALID_VALUE(stmt);
        }
    }
}
