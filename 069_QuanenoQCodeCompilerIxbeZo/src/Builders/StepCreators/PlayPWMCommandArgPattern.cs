/*
 * Matches the argument list of a PWM play command with a small state machine and, on success,
 * returns a creator that builds either an alias-based or a register-based play step. GetCreator
 * walks the expressions in order. Each state checks one expression, records what it found in a
 * shared ParameterCollection and returns the next state, or null to reject. The walk succeeds only
 * if it stops in a state whose CanEnd is true. The accepted order is an optional pin, a channel,
 * then an alias or a register tuple, then an optional LOOP keyword.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Collections.Generic;
using System.Linq;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    // このクラスは、プレイ用のコマンド引数のパターンマッチングに使用します。
    class PlayPWMCommandArgPattern : IArgPattern
    {
        /// <summary>
        /// Copied into every ParameterCollection and from there onto the step that the creator
        /// builds.
        /// </summary>
        bool sMode;
        public PlayPWMCommandArgPattern(bool sMode)
        {
            this.sMode = sMode;
        }

        // IArgPattern の実装 --------------------------------
        public IEnumerable<string> AcceptFormats()
        {
            // The state classes below implement these shapes: the pin is optional, LOOP may only
            // come last, and the slot after the channel is either an alias or a register tuple.
            var formats = new[]
				{	
					"ch, $alias",
					"ch, $alias, LOOP",
                    "pin, ch, $alias",
					"pin, ch, $alias, LOOP",
					"ch, reg[++]",
					"ch, reg[++], LOOP",
                    "pin, ch, reg[++]",
					"pin, ch, reg[++], LOOP",
				};

            return formats;
        }

       // ICommandArgPattern の実装 ------------------------------
        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // A null parameter is treated as no match rather than as an error.
            if (parameter == null) return null;

            // One collection is made per call. The states fill it as they accept expressions, and
            // it is then handed to the Creator, so separate matches never share values.
            var parameters = new ParameterCollection
            {
                SMode = this.sMode
            };

            // Matching always starts here, so the first expression must be a pin or a channel.
            IState current = new ChannelOrPinState();
            foreach (var expr in parameter.Expressions)
            {
                // A null state means the expression does not fit at this position, so the whole
                // pattern fails at once without looking at the rest.
                current = current.AcceptAndBuild(expr, parameters);
                if (current == null) return null;
            }

            // Only LoopOrEndState and EndState report CanEnd, so input that stops early fails. An
            // empty list stays in ChannelOrPinState, and "ch" alone stops in AliasRegState, so
            // both return null. Trace of "pin, ch, $alias, LOOP": ChannelOrPinState takes the pin,
            // ChannelState the channel, AliasRegState the alias and LoopOrEndState the LOOP,
            // ending in EndState.
            if (current.CanEnd == false) return null;

            return new Creator(parameters);
        }



        /// <summary>
        /// Builds the step from values already checked in GetCreator; the keyword and node
        /// arguments are not used.
        /// </summary>
        class Creator : ICommandStepCreator
        {
            ParameterCollection parameters;

            public Creator(ParameterCollection parameters)
            {
                this.parameters = parameters;
            }

            /// <summary>
            /// The register list decides the step kind: any register operands give a StepPlayPwmR,
            /// otherwise the alias form StepPlayPwm is built. AliasRegState accepts exactly one of
            /// alias or registers, so a match never fills both.
            /// </summary>
            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                // 今の段階で、組み合わせに使われるRegが存在するか確認する。
                if (parameters.OpsHighToLow.Any())
                {
                    var steps = new StepPlayPwmR
                    {
                        SMode = this.parameters.SMode,
                        Channel = this.parameters.Channel,
                        Pin = this.parameters.Pin,
                    };
                    // Operands are copied in the order they were collected, which is the written
                    // order of the register tuple.
                    steps.OpsHighToLow.AddRange(this.parameters.OpsHighToLow);
                    steps.Increment = this.parameters.Increment;
                    steps.Loop = this.parameters.Loop;
                    return steps;
                }

                // Alias
                return new StepPlayPwm
                {
                    SMode = this.parameters.SMode,
                    Channel = this.parameters.Channel,
                    Pin = this.parameters.Pin,
                    Alias = this.parameters.Alias,
                    Loop = this.parameters.Loop,
                };
            }
        }

        /// <summary>
        /// Scratch record shared by the states of one match. Fields that are not set keep their
        /// defaults: Pin stays null when no pin is given, and Loop stays false without LOOP.
        /// </summary>
        class ParameterCollection
        {
            public bool SMode;
            public Operand Channel;
            public PinModel Pin;
            public NameModel Alias;
            public bool Increment;
            public bool Loop;
            public List<Operand> OpsHighToLow = new List<Operand>();
        }

        // 状態 -----------------------------
        interface IState
        {
            /// <summary>
            /// True when the arguments seen so far form a complete command.
            /// </summary>
            bool CanEnd { get; }
            /// <summary>
            /// Returns the state that expects the next expression, or null when this expression is
            /// not valid here. It may write into parameters before it returns.
            /// </summary>
            IState AcceptAndBuild(IExpression expr, ParameterCollection parameters);
        }

		abstract class StateBase : IState
		{
            public abstract IState AcceptAndBuild(IExpression expr, ParameterCollection parameters);

            // 状態終了かを取得を取得する
            public virtual bool CanEnd { get; }

            // チャンネルの生成を試みる
            public bool TryCreateChannel(IExpression expr, out Operand channel)
            {
                channel = null;

                // IElement をプリミティブ・エクスプレッションからとってくる
                var primExp = expr as PrimitiveExpression;
                if (primExp == null) return false;
                var element = primExp.InnerToken as IElement;

                // A channel token and a plain number are both accepted and turned into an operand
                // in the same way.
                if (element is ChannelToken)
                {
                    channel = StepCreatorUtil.CreateOperand(expr); 
                    return true;
                }
                else if (element is NumberToken)
                {
                    channel = StepCreatorUtil.CreateOperand(expr);
                    return true;
                }
                else
                {
                    return false;
                }

                
            }

            public bool TryCreateAlias(IExpression expr, out NameModel alias)
            {
                alias = null;
				var primExp = expr as PrimitiveExpression;
				if (primExp == null) return false;

                var p = primExp.InnerToken as AliasToken;
				if (p == null) return false;

                // Drops the first character of the token text, so "$foo" is stored as "foo",
                // together with the token location.
                alias = new NameModel(p.OriginalText.Substring(1), p.Location);
				return true;
            }

            public bool TryCreatePin(IExpression expr, out PinModel pin)
            {
                pin = null;
                // IElement をプリミティブ・エクスプレッションからとってくる
                var primExp = expr as PrimitiveExpression;
                if (primExp == null) return false;

                var startP = primExp.InnerToken as PinToken;
                if (startP == null) return false;

                // The pin name is looked up from the token's port and feet values.
                pin = new PinModel(PinName.Get(startP.Port, startP.Feet), startP.Location);
                return true;
            }
            
            // patter := '++' | [ '++' ] reg '[' reg ']'
            // 
            // Regタプルを示す構文木は、以下の構造を持つ。
            // reg | '++' reg    // '++' が この構文木の BINARY_INCREMENT でラップされる
            //     | reg tuple  ここで当てはまるのは reg[] の 型
            public bool TryCreateRegtuple(IExpression expr, out IEnumerable<Operand> opsHighToLow, out bool increment)
            {
                increment = false;
                var opList = new List<Operand>();
                opsHighToLow = null;

                // A '++' prefix appears as a unary operator wrapping the register part; any other
                // unary operator rejects the expression.
                if (expr is UnaryOperatorExpression)
                {
                    if (((UnaryOperatorExpression)expr).Id != OperatorId.BinaryIncrement) return false;

                    // Set before the inner part is checked, but callers read it only when the
                    // method returns true.
                    increment = true;

                    var opExpr = ((UnaryOperatorExpression)expr).Expression;

                    // Inside '++', both a bracketed tuple and a single register are accepted;
                    // anything else falls through to the final false.
                    if (opExpr is RegTupleExpression)
                    {
                        var regTp = opExpr as RegTupleExpression;
                        if (regTp == null) return false;

                        foreach (var e in regTp.Expressions)
                        {
                            Operand op;
                            // A single element that is not an identifier rejects the whole tuple,
                            // so a partial register list is never returned.
                            if (!this.TryCreateOperand(e, out op)) return false;

                            opList.Add(op);
                        }

                        opsHighToLow = opList;
                        return true;
                    }
                    else if (opExpr is PrimitiveExpression)
                    {
                        Operand op;
                        if (!this.TryCreateOperand(opExpr as PrimitiveExpression, out op)) return false;

                        opList.Add(op);
                        opsHighToLow = opList;
                        return true;
                    }
                }
                else
                {
                    // Without '++' the same two shapes are accepted and increment stays false; for
                    // example, a single identifier yields a one-element list.
                    if (expr is RegTupleExpression)
                    {
                        var regTp = expr as RegTupleExpression;
                        foreach (var e in regTp.Expressions)
                        {
                            Operand op;
                            if (!this.TryCreateOperand(e, out op)) return false;

                            opList.Add(op);
                        }

                        opsHighToLow = opList;
                        return true;
                    }
                    else if (expr is PrimitiveExpression)
                    {
                        Operand op;
                        if (!this.TryCreateOperand(expr, out op)) return false;

                        opList.Add(op);
                        opsHighToLow = opList;
                        return true;
                    }
                }

                return false;
            }

            public bool TryCreateOperand(IExpression expr, out Operand op)
            {
                op = null;
				if (!(expr is PrimitiveExpression)) return false;
                // Only identifier tokens count as register operands, so numbers and aliases are
                // rejected here.
                if (!(((PrimitiveExpression)expr).InnerToken is IdentifierToken)) return false;

                op = StepCreatorUtil.CreateOperand(expr);
                return true;
            }

            public bool IsLoop(IExpression expr, out bool loop)
            {
                loop = false;
                if (!(expr is PrimitiveExpression)) return false;

                var keyword = ((PrimitiveExpression)expr).InnerToken as ReservedWordToken;
                if (keyword == null) return false;

                // Any reserved word other than LOOP makes the method return false. The returned
                // flag therefore always equals loop, and loop is true whenever the caller stores
                // it.
                loop = keyword.Id == ReservedWordId.Loop;
                return loop;
            }
        }

        class ChannelOrPinState : StateBase
        {
            public override IState AcceptAndBuild(IExpression expr, ParameterCollection parameters)
            {
                PinModel pin;
                // Pin is tried first. When the first expression is a channel instead, ChannelState
                // is skipped and Pin stays null.
                if (this.TryCreatePin(expr, out pin))
                {
                    parameters.Pin = pin;
                    return new ChannelState();
                }
                else
                {
                    Operand ch;
                    if (this.TryCreateChannel(expr, out ch))
                    {
                        parameters.Channel = ch;
                        return new AliasRegState();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        class ChannelState : StateBase
        {
            public override IState AcceptAndBuild(IExpression expr, ParameterCollection parameters)
            {
                Operand ch;
                // After a pin the channel is required, so "pin, $alias" is rejected here.
                if (!this.TryCreateChannel(expr, out ch))
                {
                    return null;
                }

                parameters.Channel = ch;
                return new AliasRegState();
            }
        }

	    class AliasRegState : StateBase
	    {
	        public override IState AcceptAndBuild(IExpression expr, ParameterCollection parameters)
	        {
	            // Aliasか？
                NameModel alias;
                // Alias is tried first; an alias token is not an identifier, so it would not pass
                // the register checks below.
                if (this.TryCreateAlias(expr, out alias))
	            {
	                parameters.Alias = alias;
	                return new LoopOrEndState();
	            }

                // Regタプルか？
                IEnumerable<Operand> opsHighToLow;
                bool increment;
                if (this.TryCreateRegtuple(expr, out opsHighToLow, out increment))
                {
                    // Registers are appended in written order, and the '++' flag is kept for the
                    // step.
                    parameters.OpsHighToLow.AddRange(opsHighToLow);
                    parameters.Increment = increment;
                    return new LoopOrEndState();
                }

                Operand op1;
                if (this.TryCreateOperand(expr, out op1))
                {
                    parameters.OpsHighToLow.Add(op1);
                    return new LoopOrEndState();
                }                

                return null;
	        }
	    }

        class LoopOrEndState : StateBase
        {
            /// <summary>
            /// Reaching this state means the alias or register part is present, so the command may
            /// end here without LOOP.
            /// </summary>
            public override bool CanEnd
            {
                get { return true; }
            }

            public override IState AcceptAndBuild(IExpression expr, ParameterCollection parameters)
            {
                bool isLoop;
                // Only LOOP is accepted after the alias or register part.
                if (!this.IsLoop(expr, out isLoop))
                {
                    return null;
                }

                parameters.Loop = isLoop;
                return new EndState();
            }
        }

        class EndState : StateBase
        {
            public override bool CanEnd
            {
                get { return true; }
            }

            /// <summary>
            /// Nothing may follow LOOP; any further expression makes the match fail.
            /// </summary>
            public override IState AcceptAndBuild(IExpression expr, ParameterCollection parameters)
            {
                return null;
            }
        }
    }
}
