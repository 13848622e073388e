using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Argument pattern of PlayA: "[pin,] ch, $action [, LOOP]". A pin plays a single action
    /// signal on that pin; the compiler makes the step from the collected arguments.
    /// </summary>
    abstract class PlayACommandArgPatternBase : IArgPattern
    {
        public IEnumerable<string> AcceptFormats()
        {
            return new[]
            {
                "ch, $alias",
                "ch, $alias, LOOP",
                "pin, ch, $alias",
                "pin, ch, $alias, LOOP",
            };
        }

        /// <summary>
        /// Null when the arguments fit none of the forms.
        /// </summary>
        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }
            var args = new ParamVisitor();
            return args.Read(parameter.Expressions.ToList()) ? new Creator(this, args) : null;
        }

        protected abstract IQCodeStep Create(ParamVisitor args);

        /// <summary>
        /// The arguments of one PlayA command.
        /// </summary>
        protected class ParamVisitor
        {
            public NameModel ActionName { get; private set; }

            /// <summary>
            /// The pin of a single action signal; null when none is given.
            /// </summary>
            public Operand PinOp { get; private set; }

            public bool Loop { get; private set; }

            public NumberModel Channel { get; private set; }

            /// <summary>
            /// True when the action plays on a given pin.
            /// </summary>
            public bool VIOMODE
            {
                get { return PinOp != null; }
            }

            /// <summary>
            /// Reads the arguments in order; false when they fit none of the forms.
            /// </summary>
            public bool Read(IList<IExpression> exprs)
            {
                var i = 0;
                if (i < exprs.Count && innerToken(exprs[i]) is PinToken)
                {
                    PinOp = StepCreatorUtil.CreateOperand(exprs[i]);
                    i++;
                }

                var channel = i < exprs.Count ? innerToken(exprs[i]) : null;
                if (!(channel is ChannelToken) && !(channel is NumberToken))
                {
                    return false;
                }
                Channel = new NumberModel(((INumberToken)channel).Value, channel.Location);
                i++;

                var alias = i < exprs.Count ? innerToken(exprs[i]) as AliasToken : null;
                if (alias == null)
                {
                    return false;
                }
                ActionName = new NameModel(alias.Name, alias.Location);
                i++;

                if (i < exprs.Count)
                {
                    var loop = innerToken(exprs[i]) as ReservedWordToken;
                    if (loop == null || loop.Id != ReservedWordId.Loop)
                    {
                        return false;
                    }
                    Loop = true;
                    i++;
                }
                return i == exprs.Count;
            }

            private static IToken innerToken(IExpression expr)
            {
                var primitive = expr as PrimitiveExpression;
                return primitive == null ? null : primitive.InnerToken as IToken;
            }
        }

        /// <summary>
        /// Makes the step from the arguments already read.
        /// </summary>
        private class Creator : ICommandStepCreator
        {
            private readonly PlayACommandArgPatternBase pattern;
            private readonly ParamVisitor args;

            public Creator(PlayACommandArgPatternBase pattern, ParamVisitor args)
            {
                this.pattern = pattern;
                this.args = args;
            }

            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                return pattern.Create(args);
            }
        }
    }
}
