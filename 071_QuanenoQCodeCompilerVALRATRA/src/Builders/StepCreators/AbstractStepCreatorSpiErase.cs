/*
 * Builds a step from a command's parameter expressions by running them through a small state
 * machine. The parameters are read in this order: an address operand or tuple of address operands,
 * then an optional count, then an optional SPI_MISO or SPI_MOSI reserved word that becomes channel
 * 0 or 1. CreateStep drives a ParamVisitor, and the state objects write their results into the
 * visitor's public fields as they go. Subclasses create the concrete step and decide where the
 * address operands, count and channel are stored. CreateInstance runs first, then AddAddressOps,
 * then SetCount and SetChannel, and those last two run only for values that were found.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    abstract class AbstractStepCreatorSpiErase : ICommandStepCreator
    {
        /// <summary>
        /// The step is built from whatever the visitor collected, whichever state it stopped in.
        /// Operands gathered before an ErrorState are still applied. If the first expression was
        /// not an address, AddAddressOps receives an empty array.
        /// </summary>
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new ParamVisitor(node.Parameter);

            visitor.Visit();

            var step = CreateInstance();

            AddAddressOps(step, visitor.AddressOps.ToArray());

            // Count and Channel stay null unless a state assigned them, so the setters run only
            // when that parameter actually appeared.
            if(visitor.Count != null)
            {
                SetCount(step, visitor.Count);
            }

            if (visitor.Channel != null)
            {
                SetChannel(step, visitor.Channel);
            }

            return step;
        }

        protected abstract void AddAddressOps(IQCodeStep step, params Operand[] parameters);

        protected abstract void SetCount(IQCodeStep step, Operand count);

        protected abstract void SetChannel(IQCodeStep step, NumberModel num);

        protected abstract IQCodeStep CreateInstance();

        /// <summary>
        /// Holds the walk over one parameter list: the current state, plus the address operands,
        /// count and channel the states fill in.
        /// </summary>
        class ParamVisitor
        {
            private ICommandStepParameter parameters;

            /// <summary>
            /// Every walk starts by expecting an address.
            /// </summary>
            private IState currentState = new InitState();

            public bool HasError
            {
                get;
                private set;
            }

            public List<Operand> AddressOps = new List<Operand>();
            public Operand Count = null;
            public NumberModel Channel = null;

            public ParamVisitor(ICommandStepParameter parameters)
            {
                this.parameters = parameters;
            }

            /// <summary>
            /// Passes each expression to the current state and keeps the state it returns. Once
            /// EndState or ErrorState is reached, later expressions are ignored. Example: (R1,R2),
            /// 4, SPI_MOSI goes Init → CountOrCh with two operands, then the count becomes 4 → Ch,
            /// then the channel becomes 1 → End. If the list runs out in an earlier state, the loop
            /// just ends and HasError stays false.
            /// </summary>
            public void Visit ()
            {
                foreach(var expr in parameters.Expressions)
                {
                    currentState = currentState.Accept(this, expr);

                    if(currentState is EndState)
                    {
                        return;
                    }
                    else if(currentState is ErrorState)
                    {
                        HasError = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Each Accept consumes one expression and returns the state for the next one.
        /// </summary>
        interface IState
        {
            IState Accept(ParamVisitor visitor, IExpression expr);
        }

        class InitState : IState
        {
            public IState Accept(ParamVisitor visitor, IExpression expr)
            {
                if (expr is RegTupleExpression)
                {
                    // The foreach casts each tuple element to PrimitiveExpression, so an element
                    // of another type throws InvalidCastException instead of leading to
                    // ErrorState.
                    foreach (PrimitiveExpression p in (expr as RegTupleExpression).Expressions)
                    {
                        visitor.AddressOps.Add(StepCreatorUtil.CreateOperand(p));
                    }
                    return new CountOrChState();
                }
                else if(expr is PrimitiveExpression)
                {
                    visitor.AddressOps.Add(StepCreatorUtil.CreateOperand(expr));
                    return new CountOrChState();
                }
                else
                {
                    return new ErrorState();
                }
            }
        }

        class CountOrChState : IState
        {
            public IState Accept(ParamVisitor visitor, IExpression expr)
            {
                // A tuple in this position is skipped without being recorded, and the walk moves
                // on to expect a channel.
                if(expr is RegTupleExpression)
                {
                    return new ChState();
                }
                else if(expr is PrimitiveExpression)
                {
                    var t = (expr as PrimitiveExpression).InnerToken;

                    // A number or identifier is taken as the count, and then only a channel may
                    // follow.
                    if(t is NumberToken || t is IdentifierToken)
                    {
                        visitor.Count = StepCreatorUtil.CreateOperand(expr);
                        return new ChState();
                    }
                    else if(t is ReservedWordToken)
                    {
                        var id = (t as ReservedWordToken).Id;

                        // A channel word here ends the walk straight away, so the command has no
                        // count.
                        if (id == ReservedWordId.SPI_MISO)
                        {
                            visitor.Channel = new NumberModel(
                                0,
                                t.Location);
                            return new EndState();
                        }
                        else if(id == ReservedWordId.SPI_MOSI)
                        {
                            visitor.Channel = new NumberModel(
                                1,
                                t.Location);
                            return new EndState();
                        }
                        else
                        {
                            return new ErrorState();
                        }
                    }
                }
                
                return new ErrorState();
            }
        }

        /// <summary>
        /// Only SPI_MISO (channel 0) or SPI_MOSI (channel 1) is accepted here; anything else leads
        /// to ErrorState.
        /// </summary>
        class ChState : IState
        {
            public IState Accept(ParamVisitor visitor, IExpression expr)
            {
                if(expr is PrimitiveExpression)
                {
                    var t = (expr as PrimitiveExpression).InnerToken;

                    if(t is ReservedWordToken)
                    {
                        var id = (t as ReservedWordToken).Id;

                        if (id == ReservedWordId.SPI_MISO)
                        {
                            visitor.Channel = new NumberModel(
                                0,
                                t.Location);
                            return new EndState();
                        }
                        else if(id == ReservedWordId.SPI_MOSI)
                        {
                            visitor.Channel = new NumberModel(
                                1,
                                t.Location);
                            return new EndState();
                        }
                        else
                        {
                            return new ErrorState();
                        }
                    }
                    else
                    {
                        return new ErrorState();
                    }
                }
                else
                {
                    return new ErrorState();
                }
            }
        }

        /// <summary>
        /// An absorbing state: Visit stops once it is reached.
        /// </summary>
        class EndState : IState
        {
            public IState Accept(ParamVisitor visitor, IExpression expr)
            {
                return this;
            }
        }

        /// <summary>
        /// An absorbing state that marks the visitor's HasError.
        /// </summary>
        class ErrorState : IState
        {
            public IState Accept(ParamVisitor visitor, IExpression expr)
            {
                return this;
            }
        }
    }
}
