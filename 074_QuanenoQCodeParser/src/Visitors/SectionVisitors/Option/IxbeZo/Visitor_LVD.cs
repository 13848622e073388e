/*
 * Reads the LVD options, a debounce time and a power-on detect switch, into ParseInfo.Options.LVD.
 * Unlike the pin visitors it derives from OptionItemVisitor. Visit handles debounce, then
 * power-on.
 */
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    class Visitor_LVD : OptionItemVisitor
    {
        public Visitor_LVD(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_LVD.Debounce,
                Tokens_LVD.PowerOn,
                
            });
        }

        public override void Visit()
        {
            Visit(Debounce,Tokens_LVD.Debounce);
            Visit(PowerOn, Tokens_LVD.PowerOn);
        }

        void Debounce(CodeVariableAssignStatement stmt)
        {
            float value;
            // The value arrives as a float through CodeVariableAssignStmtService.GetMS.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value))
            {
                // Values from 0 to 1000 inclusive are truncated to int, so 12.7 is stored as 12.
                // Anything outside that range is reported as invalid.
                if (value >= 0 && value <= 1000)
                {
                    ParseInfo.Options.LVD.Debounce = ((int)value);
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }

            }
        }
        void PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Enable and Disable set PowerOnDetect. Any other text is reported as invalid and
                // leaves PowerOnDetect unchanged.
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.LVD.PowerOnDetect = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.LVD.PowerOnDetect = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
