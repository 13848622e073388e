/*
 * Maps the FD option value to one of four FDType settings by matching a fraction, 1/2 or 3/4,
 * followed by S or D. Matching ignores case and allows spaces or tabs around the slash. Any other
 * text is reported as invalid, and a missing statement leaves Options.Fd unchanged.
 */
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_FD : OptionPinItemVisitor
    {
        public Visitor_FD(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
            {
                Tokens_FD.FD
            });
        }

        public override void Visit()
        {
            FD();
        }

        private void FD()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_FD.FD, out stmt, out value)) return;
            // This pattern is anchored at both ends, so "1/2S" must be the whole value. The three
            // patterns below are anchored only at the start and accept trailing text, so "1 / 2 d
            // x" still gives D12.
            if (Regex.IsMatch(value, "^1[ \\t]*\\/[ \\t]*2[ \\t]*S$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S12;
                return;
            }
            if (Regex.IsMatch(value, "^1[ \\t]*\\/[ \\t]*2[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D12;
                return;
            }
            if (Regex.IsMatch(value, "^3[ \\t]*\\/[ \\t]*4[ \\t]*S", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S34;
                return;
            }
            if (Regex.IsMatch(value, "^3[ \\t]*\\/[ \\t]*4[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D34;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }
    }
}
