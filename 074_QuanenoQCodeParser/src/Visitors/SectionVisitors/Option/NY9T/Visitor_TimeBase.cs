/*
 * Reads the TimeBase option and stores the matching TimeBaseMode in ParseInfo.Options.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_TimeBase : OptionItemVisitor
    {
        public Visitor_TimeBase(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]{
                                                        Tokens_OSC.TimeBase
                                                    });
        }

        public override void Visit()
        {
            Visit(TimeBase, Tokens_OSC.TimeBase);
        }

        void TimeBase(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                // Only the exact strings 1ms and 4ms pass, with a lowercase unit. Anything else,
                // such as 2ms or 1MS, is reported as an invalid value.
                if (System.Text.RegularExpressions.Regex.IsMatch(v, @"^((1)|(4))ms$"))
                {
                    var mode = (Core.TimeBaseMode)Quaneno.Util.EnumEx.GetValueFromDescription(v, typeof(Core.TimeBaseMode));
                    ParseInfo.Options.TimeBaseMode = mode;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
    }
}
