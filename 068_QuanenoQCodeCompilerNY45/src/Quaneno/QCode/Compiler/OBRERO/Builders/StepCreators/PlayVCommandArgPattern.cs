/*
 * Chooses one of four voice play steps from the parameter style the base pattern assigned. Each
 * helper reads the collected arguments with a running index. An optional leading channel argument
 * is consumed first, then a name or register group, then an optional speed value or speed
 * registers. Every helper sets PlayStar and PlayEnd to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PlayVCommandArgPattern : PlayVCommandArgPatternBase
    {
        private readonly bool _sMode;

        public PlayVCommandArgPattern(bool sMode)
        {
            _sMode = sMode;
        }

        protected override IQCodeStep CreatePlayV(PlayVParamCollector args)
        {
            // Styles that begin with VflgChno go to the raw form. Styles that end in Vflg go to
            // R2, styles ending in Vflg_Chno go to R1, and styles ending in Vflg_Chno_Chno go to
            // R3.
            switch (args.Style)
            {
                case ParamStyle.VflgChno:
                case ParamStyle.VflgChno_Vflg:
                case ParamStyle.VflgChno_Chno:
                case ParamStyle.VflgChno_Chno_Vflg:
                {
                    return CreatePlayVRaw(args);
                }
                case ParamStyle.Chno_Vflg:
                case ParamStyle.Chno_Chno_Vflg:
                case ParamStyle.Chno_Chno_Chno_Vflg:
                case ParamStyle.Chno_Chno_Chno_Chno_Vflg:
                {
                    return CreatePlayVR2(args);
                }
                case ParamStyle.Chno_Chno_Vflg_Chno:
                case ParamStyle.Chno_Chno_Chno_Chno_Vflg_Chno:
                {
                    return CreatePlayVR1(args);
                }
                case ParamStyle.Chno_Chno_Vflg_Chno_Chno:
                case ParamStyle.Chno_Chno_Chno_Vflg_Chno_Chno:
                {
                    return CreatePlayVR3(args);
                }
            }
            // Any style not listed above produces no step.
            return null;
        }

        /// <summary>
        /// Returns the two argument shapes this command accepts.
        /// </summary>
        public override IEnumerable<string> AcceptFormats()
        {
            yield return "[channel,] $alias [, freq]";
            yield return "channel, reg[++]";
        }

        #region CreatePlayV

        /// <summary>
        /// １つ目のパラメータstyle分類パターンが以下の場合
        ///  channel ,alias
        ///  channel ,reg
        /// </summary>
        private IQCodeStep CreatePlayVRaw(PlayVParamCollector visitor)
        {
            var exprs = visitor.Args;
            // The index i moves past each argument that has been consumed, so later checks look at
            // the right position.
            var i = 0;

            Operand ch = null;
            // A channel is taken only when the first argument is typed Channel; otherwise Channel
            // stays null and reading starts at index 0.
            if (exprs[0].Type == PlayParamVisitor.ParamType.Channel)
            {
                ch = new Operand(exprs[0].Number.Value) { Location = exprs[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVRaw(_sMode);
            step.Channel = ch;
            if (exprs[i].Name != null)
            {
                step.VoiceName = exprs[i].Name.Text;
                i++;
            }
            // Whatever argument is left is read as a number for Speed. For example, channel 3, an
            // alias and 120 give Channel 3, the alias text as VoiceName and Speed 120.
            if (i < exprs.Count)
            {
                step.Speed = exprs[i].Number.Value;
            }
            step.PlayStar = -1;
            step.PlayEnd = -1;
            return step;
        }

        /// <summary>
        /// １つ目のパラメータstyle分類パターンが以下の場合
        ///
        ///  chno , chno , alias [, reg | chno ]
        /// </summary>
        private IQCodeStep CreatePlayVR1(PlayVParamCollector visitor)
        {
            var exprs = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (exprs[0].Type == PlayParamVisitor.ParamType.Channel)
            {
                ch = new Operand(exprs[0].Number.Value) { Location = exprs[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVR1(_sMode);
            step.Channel = ch;
            // A named argument right after the channel becomes VoiceName. Without one, the same
            // position is read as the speed registers.
            if (exprs[i].Name != null)
            {
                step.VoiceName = exprs[i].Name.Text;
                i++;
            }
            // Only the first two register pairs of the next argument are used, as PlaySpeedOp1 and
            // PlaySpeedOp2. Any others are ignored.
            if (i < exprs.Count)
            {
                var regs = exprs[i].IdPair;
                if (regs.Count >= 1)
                {
                    step.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(regs[0]);
                }
                if (regs.Count >= 2)
                {
                    step.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(regs[1]);
                }
            }
            step.PlayStar = -1;
            step.PlayEnd = -1;
            return step;
        }

        /// <summary>
        /// 1つ目のパラメータstyle分類パターンが以下の場合
        ///  chno , chno , vflg
        ///  chno , chno, chno , chno , vflg
        /// </summary>
        private IQCodeStep CreatePlayVR2(PlayVParamCollector visitor)
        {
            var exprs = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (exprs[0].Type == PlayParamVisitor.ParamType.Channel)
            {
                ch = new Operand(exprs[0].Number.Value) { Location = exprs[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVR2(_sMode);
            step.Channel = ch;
            // The argument after the optional channel must be a register group. Up to four pairs
            // fill Op1 to Op4 in order.
            var regs = exprs[i].IdPair;
            if (regs.Count >= 1)
            {
                step.Op1 = StepCreatorUtil.CreateRegOperand(regs[0]);
            }
            if (regs.Count >= 2)
            {
                step.Op2 = StepCreatorUtil.CreateRegOperand(regs[1]);
            }
            if (regs.Count >= 3)
            {
                step.Op3 = StepCreatorUtil.CreateRegOperand(regs[2]);
            }
            if (regs.Count >= 4)
            {
                step.Op4 = StepCreatorUtil.CreateRegOperand(regs[3]);
            }
            // AutoIncrement is only ever set to true here, never cleared, so it is set exactly
            // when the register group had an increment.
            if (exprs[i].Increment)
            {
                step.AutoIncrement = true;
            }
            // The register group is always consumed, so a following argument is read as a numeric
            // PlaySpeed.
            i++;
            if (i < exprs.Count)
            {
                step.PlaySpeed = exprs[i].Number.Value;
            }
            step.PlayStar = -1;
            step.PlayEnd = -1;
            return step;
        }

        /// <summary>
        /// 1つ目のパラメータstyle分類パターンが以下の場合
        ///
        /// chno , chno , vflg , chno
        /// chno , chno , chno , vflg , chno
        /// chno , chno , vflg , chno , chno
        /// chno , chno , chno , vflg , chno , chno
        /// </summary>
        private IQCodeStep CreatePlayVR3(PlayVParamCollector visitor)
        {
            var exprs = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (exprs[0].Type == PlayParamVisitor.ParamType.Channel)
            {
                ch = new Operand(exprs[0].Number.Value) { Location = exprs[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVR3(_sMode);
            step.Channel = ch;
            // The guard lets a channel-only argument list produce a step with no operands.
            if (i < exprs.Count)
            {
                var regs = exprs[i].IdPair;
                if (regs.Count >= 1)
                {
                    step.Op1 = StepCreatorUtil.CreateRegOperand(regs[0]);
                }
                if (regs.Count >= 2)
                {
                    step.Op2 = StepCreatorUtil.CreateRegOperand(regs[1]);
                }
                if (regs.Count >= 3)
                {
                    step.Op3 = StepCreatorUtil.CreateRegOperand(regs[2]);
                }
                if (regs.Count >= 4)
                {
                    step.Op4 = StepCreatorUtil.CreateRegOperand(regs[3]);
                }
                if (exprs[i].Increment)
                {
                    step.AutoIncrement = true;
                }
                i++;
            }
            // A second register group after the operands supplies the speed registers, using only
            // its first two pairs.
            if (i < exprs.Count)
            {
                var regs = exprs[i].IdPair;
                if (regs.Count >= 1)
                {
                    step.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(regs[0]);
                }
                if (regs.Count >= 2)
                {
                    step.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(regs[1]);
                }
            }

            step.PlayStar = -1;
            step.PlayEnd = -1;
            return step;
        }

        #endregion
    }
}
