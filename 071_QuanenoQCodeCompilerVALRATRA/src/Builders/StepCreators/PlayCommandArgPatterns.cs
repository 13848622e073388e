/*
 * Turns parsed PlayV/PlayVS and PlayA/PlayAS arguments into step objects. For PlayV, the collector
 * has already sorted the argument layout into a ParamStyle. CreatePlayV removes an optional
 * leading channel, then uses the style to choose one of four step types, depending on whether the
 * voice and the speed come as a name or number or as registers. Register arguments become up to
 * four operand slots, and a layout that does not fit yields null instead of a step. The sMode flag
 * goes unchanged into every step created here.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    /// <summary>
    /// PlayV and PlayVS: "[ch,] $voice [, speed]" plays a voice by name, "[ch,] $voice, reg[:reg]"
    /// takes the speed from registers, "[ch,] reg[:reg...][++] [, speed]" plays the voice whose
    /// index the registers hold, and "[ch,] reg[:reg...][++], reg[:reg]" takes both from
    /// registers. Registers are written high to low.
    /// </summary>
    class PlayVCommandArgPattern : PlayVCommandArgPatternBase
    {
        /// <summary>
        /// Fixed at construction and handed to every step this pattern builds.
        /// </summary>
        private readonly bool sMode;

        public PlayVCommandArgPattern(bool sMode)
        {
            this.sMode = sMode;
        }

        /// <summary>
        /// Only text describing the accepted layouts, one per case group of CreatePlayV; nothing in
        /// this class parses these strings.
        /// </summary>
        public override IEnumerable<string> AcceptFormats()
        {
            yield return "[channel,] $alias[, frequency]";
            yield return "[channel,] $alias, reg[:reg]";
            yield return "[channel,] reg[:reg...][++][, frequency]";
            yield return "[channel,] reg[:reg...][++], reg[:reg]";
        }

        protected override IQCodeStep CreatePlayV(PlayVParamCollector args)
        {
            var p = args.Args;
            var index = 0;
            Operand channel = null;
            // A leading channel shifts every later argument by one, so index is 1 after it and 0
            // without. For "2, $beep, 3" the voice is p[1] and the speed is p[2].
            if (p.Count > 0 && p[0].Type == PlayParamVisitor.ParamType.Channel)
            {
                channel = new Operand(p[0].Number.Value) { Location = p[0].Number.Location };
                index++;
            }

            switch (args.Style)
            {
                case ParamStyle.Alias:
                case ParamStyle.Ch_Alias:
                case ParamStyle.Alias_Freq:
                case ParamStyle.Ch_Alias_Freq:
                {
                    var step = new StepSystemFunctionPlayV(sMode) { Channel = channel, VoiceName = p[index].Name };
                    // The speed is optional and is read only when an argument follows the voice.
                    if (index + 1 < p.Count)
                        step.Speed = p[index + 1].Number.Value;
                    return step;
                }
                case ParamStyle.Alias_Id:
                case ParamStyle.Ch_Alias_Id:
                {
                    var step = new StepSystemFunctionPlayVR1(sMode) { Channel = channel, VoiceName = p[index].Name.Text };
                    var speed = registers(p[index + 1]);
                    // More than four speed registers do not fit the four slots, so the pattern
                    // gives no step.
                    if (speed.Count > 4)
                        return null;
                    // Missing slots stay null. With "$beep, R1:R0" the speed list is [R0, R1], so
                    // PlaySpeedOp1 is R0, PlaySpeedOp2 is R1, and the last two are null.
                    step.PlaySpeedOp1 = at(speed, 0);
                    step.PlaySpeedOp2 = at(speed, 1);
                    step.PlaySpeedOp3 = at(speed, 2);
                    step.PlaySpeedOp4 = at(speed, 3);
                    return step;
                }
                case ParamStyle.Id:
                case ParamStyle.Ch_Id:
                case ParamStyle.Id_Freq:
                case ParamStyle.Ch_Id_Freq:
                {
                    // The voice index comes from up to four registers, and the ++ flag of that
                    // argument is copied into AutoIncrement.
                    var ops = registers(p[index]);
                    if (ops.Count > 4)
                        return null;
                    var step = new StepSystemFunctionPlayVR2(sMode)
                    {
                        Channel = channel,
                        Op1 = at(ops, 0),
                        Op2 = at(ops, 1),
                        Op3 = at(ops, 2),
                        Op4 = at(ops, 3),
                        AutoIncrement = p[index].Increment
                    };
                    if (index + 1 < p.Count)
                        step.PlaySpeed = p[index + 1].Number.Value;
                    return step;
                }
                case ParamStyle.Id_Id:
                case ParamStyle.Ch_Id_Id:
                {
                    var ops = registers(p[index]);
                    var speed = registers(p[index + 1]);
                    // Both lists are checked before the step is built, so either one being too
                    // long gives null.
                    if (ops.Count > 4 || speed.Count > 4)
                        return null;
                    return new StepSystemFunctionPlayVR3(sMode)
                    {
                        Channel = channel,
                        Op1 = at(ops, 0),
                        Op2 = at(ops, 1),
                        Op3 = at(ops, 2),
                        Op4 = at(ops, 3),
                        AutoIncrement = p[index].Increment,
                        PlaySpeedOp1 = at(speed, 0),
                        PlaySpeedOp2 = at(speed, 1),
                        PlaySpeedOp3 = at(speed, 2),
                        PlaySpeedOp4 = at(speed, 3)
                    };
                }
                default:
                    // A channel alone, or any other layout, is no PlayV.
                    return null;
            }
        }

        /// <summary>
        /// The registers of an argument, written high to low, as operands low first.
        /// </summary>
        private static List<Operand> registers(PlayParamVisitor arg)
        {
            // An argument without registers gives an empty list, which at() turns into four null
            // slots.
            var ops = new List<Operand>();
            if (arg.IdPair == null)
                return ops;
            // Inserting each token at the front reverses the order, so tokens R2, R1, R0 become
            // [R0, R1, R2].
            foreach (var token in arg.IdPair)
                ops.Insert(0, StepCreatorUtil.CreateRegOperand(token));
            return ops;
        }

        private static Operand at(List<Operand> ops, int i)
        {
            // Returns null past the end, so short lists fill the trailing slots with null.
            return i < ops.Count ? ops[i] : null;
        }
    }

    /// <summary>
    /// PlayA and PlayAS: "[pin,] ch, $action [, Loop]".
    /// </summary>
    class PlayACommandArgPattern : PlayACommandArgPatternBase
    {
        private readonly bool sMode;

        public PlayACommandArgPattern(bool sMode)
        {
            this.sMode = sMode;
        }

        /// <summary>
        /// Copies the collected action name, pin, channel and loop flag into the step without
        /// checks; PlayStar and PlayEnd are always -1 from this pattern.
        /// </summary>
        protected override IQCodeStep Create(ParamVisitor args)
        {
            return new StepPlayA(sMode)
            {
                ActionName = args.ActionName.Text,
                PinOp = args.PinOp,
                Channel = args.Channel,
                Loop = args.Loop,
                PlayStar = -1,
                PlayEnd = -1
            };
        }
    }
}
