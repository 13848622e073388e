/*
 * Turns a command's parameter list into a background step holding a key/value pair. Each side of
 * the pair is built from the token text and location of one primitive parameter.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class BgCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            ICommandStepParameter param = node.Parameter;

            BgSpecItem key = null;
            BgSpecItem value = null;

            // Only primitive expressions are kept, so other parameter kinds are skipped and do not
            // shift which items become key and value.
            List<PrimitiveExpression> params_ = param.Expressions.OfType<PrimitiveExpression>().ToList();

            // A missing parameter leaves key or value null. With no primitive parameters both stay
            // null, and the pair still carries the parameter's location.
            if (params_.Count >= 1)
            {
                IElement e1 = params_[0].InnerToken;
                key = new BgSpecItem(e1.Location, e1.ToString());
            }
            if (params_.Count >= 2)
            {
                IElement e2 = params_[1].InnerToken;
                value = new BgSpecItem(e2.Location, e2.ToString());
            }

            

            return new StepSystemFunctionBackground(new BgSpecPair(param.Location, key, value));
        }

        #endregion
    }
}
