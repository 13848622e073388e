/*
 * Sends each absolute-instruction check to every registered rule, in the order AddRule received
 * them. Finish then lets each rule complete its work. The rules share no state here, and with no
 * rules both calls do nothing.
 */
using Quaneno.Assembly.Asm.Service.details.AbsInstValidate;
using Quaneno.Assembly.Chips;
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm.Service {
    class AbsoluteInstValidateService {
        readonly List<IAbsInstValidateRule> rules = new List<IAbsInstValidateRule>();

        public void AddRule(IAbsInstValidateRule rule)
        {
            rules.Add(rule);
        }

        public void Validate(ISrcLoc srcLoc, IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            foreach (var rule in rules) {
                rule.Validate(srcLoc, inst, args, expressions);
            }

        }

        public void Finish()
        {
            foreach (var rule in rules) {
                rule.Finish();
            }
        }
    }

}
