/*
 * Builds a step from a command's parameters with a small state machine. The first parameter
 * supplies the address operands, either from each element of a register tuple or from one
 * primitive. An optional second parameter supplies a count. ParamVisitor holds the current state
 * and collects what it reads. CreateStep runs the visitor, gets a fresh step from CreateInstance,
 * and then hands the collected operands and count to the subclass hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators {
    abstract class AbstractStepCreatorSpiErase : ICommandStepCreator {

        /// <summary>
        /// Each state consumes one parameter expression and returns the state for the next one.
        /// EndState and ErrorState return themselves.
        /// </summary>
        private interface IState {
            IState Accept(ParamVisitor visitor, IExpression expr);
        }

        private class InitState : IState {
            public IState Accept(ParamVisitor visitor, IExpression expr) {
                if (expr is RegTupleExpression)
                {
                    // foreach casts every tuple element to PrimitiveExpression, so each element is
                    // expected to be one. Operands are added in source order.
                    foreach (PrimitiveExpression exp in (expr as RegTupleExpression).Expressions)
                    {
                        visitor.AddressOps.Add(StepCreatorUtil.CreateOperand(exp));
                    }
                    return new CountChState();

                }
                else
                {
                    if (expr is PrimitiveExpression)
                    {
                        visitor.AddressOps.Add(StepCreatorUtil.CreateOperand(expr));
                        return new CountChState();
                    }
                }
                // A first parameter that is neither a tuple nor a primitive stops parsing.
                // AddressOps stays empty in that case.
                return new ErrorState();
            }
        }

        private class CountChState : IState {
            public IState Accept(ParamVisitor visitor, IExpression expr) {
                // A second tuple ends parsing without setting Count. For example, "(a,b),(c)"
                // gives address operands a and b, and Count stays null.
                if (expr is RegTupleExpression)
                {
                    return new EndState();
                }
                else
                {
                    if (expr is PrimitiveExpression)
                    {
                        IElement el = (expr as PrimitiveExpression).InnerToken;
                        // The count must be a number or an identifier. Any other primitive token,
                        // such as a reserved word, leads to ErrorState.
                        if ((el is NumberToken)||(el is IdentifierToken))
                        {
                            visitor.Count = StepCreatorUtil.CreateOperand(expr);
                            return new EndState();
                        }
                    }
                }

                return new ErrorState();
            }
        }

        private class EndState : IState {
            public IState Accept(ParamVisitor visitor, IExpression expr) {
                return this;
            }
        }

        private class ErrorState : IState {
            public IState Accept(ParamVisitor visitor, IExpression expr) {
                return this;
            }
        }

        private class ParamVisitor {
            public bool HasError { get; private set; }
            private readonly ICommandStepParameter parameters;
            /// <summary>
            /// Each visitor starts in InitState and keeps its state after Visit, so a visitor is
            /// used for a single parameter list.
            /// </summary>
            private IState currentState = new InitState();
            public List<Operand> AddressOps = new List<Operand>();
            /// <summary>
            /// Stays null when there is no acceptable second parameter. CreateStep checks for this
            /// before calling SetCount.
            /// </summary>
            public Operand Count;
            public NumberModel Channel;

            public ParamVisitor(ICommandStepParameter parameters) {
                this.parameters = parameters;
            }

            /// <summary>
            /// Visiting stops as soon as EndState or ErrorState is reached, so at most two
            /// parameters are read. For example, "R0, 5, 7" gives AddressOps [R0] and Count 5, and
            /// 7 is never read.
            /// </summary>
            public void Visit() {
                foreach (var expr in parameters.Expressions) {
                    this.currentState = this.currentState.Accept(this, expr);
                    if (this.currentState is EndState) return;
                    if (this.currentState is ErrorState) { this.HasError = true; return; }
                }
            }
        }

        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(ReservedWordId keyword,
            QCode.Syntax.Steps.CommandStep node) {
            var visitor = new ParamVisitor(node.Parameter);
            visitor.Visit();
            var step = CreateInstance();
            this.AddAddressOps(step, visitor.AddressOps.ToArray());
            // SetCount is skipped when no count was given, so the step keeps whatever count
            // CreateInstance set up.
            if(visitor.Count != null)
            {
                this.SetCount(step, visitor.Count);
            }
            return step;
        }

        protected abstract void AddAddressOps(Quaneno.QCode.Compiler.IQCodeStep step,
            params Operand[] parameters);
        protected abstract void SetCount(Quaneno.QCode.Compiler.IQCodeStep step,
            Operand count);
        protected abstract Quaneno.QCode.Compiler.IQCodeStep CreateInstance();
    }
}
