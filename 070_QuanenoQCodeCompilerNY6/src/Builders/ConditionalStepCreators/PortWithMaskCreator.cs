/*
 * Builds an if step for a port compared with a mask list. LoopConditionHelper.TryGetPortMask
 * supplies the port operand, the masks and a negation flag. The masks are set on a
 * StepConditionalPortWithMask, the branches are built, and only then does negation swap them.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators;
using Quaneno.QCode.Compiler.Model;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A port compared with a mask list ("if (pa == [1,0,X,1])"), optionally negated.
    /// </summary>
    internal class PortWithMaskCreator : ConditionalStepCreatorBase
    {
        public PortWithMaskCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            Operand port;
            List<StepPortMask> masks;
            bool invert;
            // Any other condition shape returns false with step left null.
            if (!LoopConditionHelper.TryGetPortMask(node.Expression, out port, out masks, out invert))
                return false;

            var conditional = new StepConditionalPortWithMask { Op = port };
            conditional.SetPortMasks(masks);
            BuildSubStep(node, conditional);
            // Invert comes after BuildSubStep because it swaps branches that must already exist.
            if (invert)
                Invert(conditional);
            step = conditional;
            return true;
        }
    }
}
