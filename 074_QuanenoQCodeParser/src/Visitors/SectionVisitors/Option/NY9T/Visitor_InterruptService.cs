/*
 * Maps the NY9T interrupt service option to an InterruptServiceMode. The constructor registers the
 * single token in the owner's shared table, and Visit runs the handler only when a statement with
 * that token exists.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System.Collections.Generic;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_InterruptService : OptionPinItemVisitor
    {

        public Visitor_InterruptService(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]
            {
                    Tokens_InterruptService.InterruptService,
            });
        }

        public override void Visit()
        {
            Visit(InterruptService, Tokens_InterruptService.InterruptService);
        }


        private void InterruptService(CodeVariableAssignStatement stmt)
        {
            string val;

            if (GetValue(stmt, out val))
            {
                // Each test is a whole-string, case-insensitive match: ACTION selects ACTIVE,
                // TIMER selects Timer and Disable selects None. Any other text reports an invalid
                // value.
                if (IsMatch(val, "ACTION"))
                {
                    ParseInfo.Options.InterruptMode = InterruptServiceMode.ACTIVE;
                    return;
                }
                else if (IsMatch(val, "TIMER"))
                {
                    ParseInfo.Options.InterruptMode = InterruptServiceMode.Timer;
                    return;
                }
                else if (IsMatch(val, "Disable"))
                {
                    ParseInfo.Options.InterruptMode = InterruptServiceMode.None;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
