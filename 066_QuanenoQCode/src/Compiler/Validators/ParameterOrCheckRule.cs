/*
 * Holds alternative rule chains. Each added rule is the head of a chain followed through Next. The
 * check passes as soon as one chain passes from start to end. If none passes, one error is
 * reported, chosen from where the chains failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Validators
{
    class ParameterOrCheckRule : AbstractParameterCheckRule
    {
        List<IParameterCheckRule> heads = new List<IParameterCheckRule>();
        public IParameterCheckRule Add(IParameterCheckRule rule)
        {
            heads.Add(rule);
            // Returning this lets alternatives be added in a fluent sequence.
            return this;
        }
        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();
            Dictionary<IParameterCheckRule, IParameterCheckResult> rets = new Dictionary<IParameterCheckRule, IParameterCheckResult>();
            foreach (var r in heads)
            {
                var rh = r;
                var res = new ParameterCheckResult();
                while (rh != null)
                {
                    var checkResult = rh.Check(parameters);
                    if (!checkResult.Ok)
                    {
                        res.Add(checkResult);
                        // Records the rule that failed in each chain, which lets the code below
                        // tell a failure at a head from a failure deeper in a chain.
                        rets[rh] = checkResult;
                        break;
                    }
                    rh = rh.Next;
                }
                // An empty result means every rule in this chain passed, so the whole OR check
                // succeeds with no errors.
                if (res.Ok)
                {
                    return ret;
                }
            }
            // When every chain failed at its head, one combined error lists the heads, each
            // rendered by its ToString, joined with " | ".
            if (rets.Keys.All(o => heads.Contains(o)))
            {
                ret.Add(new CheckErrorItem()
                {
                    Location = TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location),
                    ErrorCode = QCodeErrorId.INVALID_PARAMETER
                }.AddParameter(string.Join(" | ", heads)));
            }
            else
            {
                // Otherwise, the error from a chain that got past its head is reported on its own,
                // because it is more specific than the combined list.
                var firstfail = rets.FirstOrDefault(o => !heads.Contains(o.Key));
                ret.Add(firstfail.Value);
            }
            return ret;
        }
    }
}
