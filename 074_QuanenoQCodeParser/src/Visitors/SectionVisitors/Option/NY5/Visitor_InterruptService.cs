/*
 * Sets the interrupt service mode from a single option statement. ACTION, MELODY, QIO and Disable
 * map to the matching InterruptServiceMode, with Disable giving None. Any other value is reported
 * invalid, and without the statement the mode is left as it was.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_InterruptService : OptionPinItemVisitor
    {
        public Visitor_InterruptService(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
                                            {
                                                Tokens_InterruptService.InterruptService
                                            });
        }

        public override void Visit()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_InterruptService.InterruptService, out stmt, out value)) return;

            // Keywords are tested in this order, and the first match stores its mode and returns.
            if (IsMatch(value, "ACTION"))
            {
                ParseInfo.Options.InterruptMode = InterruptServiceMode.Action;
                return;
            }
            if (IsMatch(value, "MELODY"))
            {
                ParseInfo.Options.InterruptMode = InterruptServiceMode.Melody;
                return;
            }
            if (IsMatch(value, "QIO"))
            {
                ParseInfo.Options.InterruptMode = InterruptServiceMode.QIO;
                return;
            }
            if (IsMatch(value, "Disable"))
            {
                ParseInfo.Options.InterruptMode = InterruptServiceMode.None;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }
    }
}
