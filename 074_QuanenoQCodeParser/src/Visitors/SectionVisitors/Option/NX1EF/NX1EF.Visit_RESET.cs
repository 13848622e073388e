/*
 * Handles the single reset pin key. The constructor registers Pin, and Visit reads its value.
 * Disable leaves the pin unclaimed; any other value is claimed as a pin with Reset usage.
 */
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    class Visitor_Reset : OptionPinItemVisitor
    {
        public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            base.Service.TokenTable.AddRange(new string[] {
                 Tokens_Reset.Pin
                });
        }

        public override void Visit()
        {
            CodeVariableAssignStatement stmt;
            string valueStr;
            if (GetValue(Tokens_Reset.Pin, out stmt, out valueStr))
            {
                if (IsMatch(valueStr, "Disable"))
                    return;

                SetPin(stmt, IOPinUsedType.Reset, Tokens_Reset.Pin);
            }
        }
    }
}
