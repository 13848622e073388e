/*
 * Creates compiled steps for unary operators, for syntax errors, and for commands that no other
 * creator recognises. The unary handler maps not, increment and decrement on a primitive operand
 * to variable operation steps. It gives volume and tempo their own increment and decrement forms
 * and falls back to the primitive mapping for every other case. Unknown commands become
 * StepUnknown named after their first meaningful token, or a syntax error step when no such token
 * exists.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    internal class StepUnaryOperatorHandler : StepUnaryOperatorHandlerBase
    {
        /// <summary>
        /// Only Not, Increment and Decrement produce a step; any other unary operator returns null.
        /// </summary>
        protected override IQCodeStep CreateRegUnary(Quaneno.QCode.Syntax.UnaryOperatorExpression unary, Quaneno.QCode.Syntax.PrimitiveExpression innerPrimitive)
        {
            if (unary.Id == OperatorId.Not)
                return new StepVarOpNot(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive));
            else if (unary.Id == OperatorId.Increment)
                return new StepVarOpInc(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive));
            else if (unary.Id == OperatorId.Decrement)
                return new StepVarOpDec(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive));
            return null;
        }

        /// <summary>
        /// For Volume, increment and decrement act on the system variable "vol"; for Tempo they
        /// become dedicated tempo steps created with no location.
        /// </summary>
        protected override IQCodeStep CreateSysVarUnary(ReservedWordId keyword, UnaryOperatorExpression unary)
        {
            switch (keyword)
            {
                case ReservedWordId.Volume:
                    {
                        if (unary.Id == OperatorId.Increment)
                            return new StepVarOpInc(unary.Location, new Operand("vol") { Type = SymbolType.SysVariable });
                        if (unary.Id == OperatorId.Decrement)
                            return new StepVarOpDec(unary.Location, new Operand("vol") { Type = SymbolType.SysVariable });
                    }
                    break;
                case ReservedWordId.Tempo:
                    {
                        if (unary.Id == OperatorId.Increment)
                            return new StepSystemFunctionTempoInc() { };
                        if (unary.Id == OperatorId.Decrement)
                            return new StepSystemFunctionTempoDec() { };
                    }
                    break;
            }
            // Other keywords, and other operators on Volume or Tempo, fall back here; the inner
            // expression is passed as null when it is not primitive.
            return CreateRegUnary(unary, unary.Expression as PrimitiveExpression);
        }
    }
    internal class SyntaxErrorHandler : StepCreateHandler
    {
        /// <summary>
        /// Turns every node it receives into a syntax error step that holds the node.
        /// </summary>
        protected override IQCodeStep CreateStep(IStep node)
        {
            return new StepErrorSyntax(node);
        }
    }
    internal class UnknownCommandHandler : StepCreateHandler
    {
        /// <summary>
        /// Only a command with no parameter expressions is named; a non-command or a command with
        /// arguments returns null.
        /// </summary>
        protected override IQCodeStep CreateStep(IStep node)
        {
            var cmd = node as CommandStep;
            if(cmd==null) return null;
            if (cmd.Parameter != null && cmd.Parameter.Expressions.Count() != 0)
                return null;
            // Trivia tokens are skipped, and the first other token's original text becomes the
            // unknown command's name.
            foreach (var c in cmd.Children.OfType<IToken>())
            {
                if (!(c is Quaneno.QCode.Syntax.Trivia))
                {
                    return new StepUnknown() { Name = c.OriginalText, Location = cmd.Location };
                }
            }
            // A command made only of trivia tokens becomes a syntax error step.
            return new StepErrorSyntax(node);
        }
    }
    internal class StepUnknownCreator : ICommandStepCreator,IArgPattern
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // Names the step after the command's first keyword token; with no keyword token it
            // returns null, and no location is set.
            var tok = node.Children.OfType<IKeywordToken>().FirstOrDefault();
            if (tok == null)
                return null;
            return new StepUnknown() { Name = tok.Name };
        }

        /// <summary>
        /// Gives no accepted argument formats.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> AcceptFormats()
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// This creator is offered only for commands given without a parameter; any parameter gives
        /// null.
        /// </summary>
        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            if (parameter == null)
                return this;
            return null;
        }
    }
}
