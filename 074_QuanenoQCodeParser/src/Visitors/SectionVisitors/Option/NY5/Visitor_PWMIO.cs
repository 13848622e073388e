/*
 * Reads the PWM IO step count from one option statement and stores it only when it is 16, 32 or
 * 64. Other integers are reported as invalid, and a missing statement leaves PWMIOStep unchanged.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_PWMIO : OptionPinItemVisitor
    {
        public Visitor_PWMIO(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
                                            {
                                                Tokens_PWM.Step
                                            });
        }

        public override void Visit()
        {
            Visit(Step, Tokens_PWM.Step);
        }

        private void Step(CodeVariableAssignStatement stmt)
        {
            int step;
            if (GetValue(stmt, out step))
            {
                if (step == 16 || step == 32 || step == 64)
                {
                    ParseInfo.Options.PWMIOStep = step;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
