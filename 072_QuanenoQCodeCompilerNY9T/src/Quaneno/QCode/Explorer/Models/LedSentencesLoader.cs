/*
 * Converts each program sentence whose name contains L followed by digits into a LedSentence, and
 * returns them sorted by that number. A sentence's steps are consumed front to back in groups by
 * GetSteps. Each nonempty group becomes one MuteStep or LedStep through ConvertToStep. In
 * ConvertToStep, port output names map to channel indexes in the order of the direct-output pins,
 * and PWM enable states map onto the PWM pins, matching the pin order Codegen uses when it reads
 * the steps back.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.NY9T;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.Model.Files;
    using Quaneno.QCode.Compiler.NY9T.Model.Paths;
    using Quaneno.QCode.Compiler.NY9T.Model.Steps;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    class LedSentencesLoader
    {
        /// <summary>
        /// Unanchored, with either case of L, so "L12" gives 12 and "xL3y" gives 3; only the first
        /// match is used.
        /// </summary>
        private static Regex labelRegex = new Regex("[Ll](?<id>[0-9]+)");
        public static LedSentenceCollection Load(VioModelCollection actionFiles, QCodeProgram prog)
        {
            LedSentenceCollection sentences = new LedSentenceCollection();

            // 查找浮点输出端.
            List<Pin> actionPins = new List<Pin>(prog.IOPinMapping.Pins
                .Where((o) => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT));
            // PWM output pins in mapping order; pwmChannels[i] belongs to the i-th of them.
            List<Pin> pwmPins = new List<Pin>(prog.IOPinMapping.Pins
                .Where((o) => o.Usage == NY9TSpecialUsage.PWM_OUTPUT));

            // Sentences whose names do not match are skipped entirely.
            foreach (var pair in prog.Sentences)
            {
                var name = pair.Key;
                var sent = pair.Value;
                if(labelRegex.IsMatch(name))
                {
                    var id = StringUtils.ParseInteger(labelRegex.Match(name).Groups["id"].Value, 1024);
                    LedSentence lsent = new LedSentence();
                    lsent.Id = id;
                    List<Step> steps = new List<Step>();
                    // Only entries of type Step are kept; anything else in the step list is
                    // dropped before grouping.
                    steps.AddRange(sent.Steps.AsEnumerable().OfType<Step>());
                    // Each GetSteps call removes at least one item from the front, so this loop
                    // always ends.
                    while (steps.Count > 0)
                    {
                        var cursteps = GetSteps(ref steps);
                        // Empty groups produce no step, for example a PlayA without any port
                        // output.
                        if(cursteps.Count() > 0)
                        {
                            // 转换为新的格式.
                            var step = ConvertToStep(actionPins, pwmPins, actionFiles, cursteps);
                            lsent.Add(step);
                        }
                    }

                    sentences.Add(lsent);
                }
            }

            // Puts sentences in label order, so L2 comes before L10 whatever order the program
            // listed them in.
            sentences.Sort();
            return sentences;
        }

        /// <summary>
        /// Removes steps from the front of the shared list until one group ends. A delay, or a
        /// PlayA or PWM step not in S mode, ends the group and is included in it. Port outputs and
        /// S-mode play steps keep collecting, and other step types are removed without being
        /// collected. Example: [PortOutput, PlayA(S), PlayPWM, Delay] gives [PortOutput, PlayA,
        /// PlayPWM] on the first call and [Delay] on the next.
        /// </summary>
        private static IEnumerable<Step> GetSteps(
            ref List<Step> steps)
        {
            // 查找 Step；
            List<Step> sentenceSteps = new List<Step>();
            while (steps.Count > 0)
            {
                var step = steps[0];
                // The delay closes the group it lands in, even when port outputs were collected
                // before it.
                if (step is StepSystemFunctionDelay)
                {
                    sentenceSteps.Add(step);
                    steps.RemoveAt(0);
                    break;
                }
                else if (step is StepPlayA)
                {
                    var stepa = step as StepPlayA;
                    sentenceSteps.Add(step);
                    // S mode keeps the group open; the step is removed by the shared RemoveAt at
                    // the bottom of the loop.
                    if (stepa.SMode)
                    {
                        // 继续.
                    }
                    else
                    {
                        steps.RemoveAt(0);
                        break;
                    }
                }
                else if (step is StepSystemFunctionPlayPWM)
                {
                    var pwmStep = step as StepSystemFunctionPlayPWM;
                    sentenceSteps.Add(step);
                    if (pwmStep.SMode)
                    {
                        // 继续.
                    }
                    else
                    {
                        steps.RemoveAt(0);
                        break;
                    }
                }
                else if (step is StepPortOutput)
                {
                    // Port outputs never end a group; they attach to the next play step or delay.
                    sentenceSteps.Add(step);
                }

                // 继续.
                steps.RemoveAt(0);
            }

            // A group with a PlayA but no port output is cleared completely, including any PWM
            // step in it.
            if (sentenceSteps
                .OfType<StepPlayA>().Count() > 0 &&
                sentenceSteps
                .OfType<StepPortOutput>().Count() == 0)
            {
                // play a命令时，则必须绑定port命令才能被真正使用。
                sentenceSteps.Clear();
            }

            return sentenceSteps;
        }

        /// <summary>
        /// 转换为Step.
        /// </summary>
        private static ILedStep ConvertToStep(
            List<Pin> actionPins,
            List<Pin> pwmPins,
            VioModelCollection actionFiles,
            IEnumerable<Step> steps)
        {
            // A delay anywhere in the group takes precedence: only the first delay's time is kept,
            // and the group's other steps are not represented.
            if (steps.OfType<StepSystemFunctionDelay>().Count() > 0)
            {
                // delay
                return new MuteStep(steps.OfType<StepSystemFunctionDelay>().First().TimeInMs);
            }

            // PLAY A 的模块.
            VioModel actModel = VioModel.Unset;
            VioModel pwmModel = VioModel.Unset;
            // Extensions start at 1 so a group with only one kind of play step still passes
            // LedStep's extension check.
            int actExt = 1;
            int pwmExt = 1;
            // Sized to the direct-output pin list, and every entry starts at -1, meaning no
            // channel on that pin.
            int[] actChannels = new int[actionPins.Count];
            bool[] pwmChannels = new bool[pwmPins.Count];

            for (int i = 0; i < actChannels.Length; i++)
            {
                // reset to -1.
                actChannels[i] = -1;
            }

            for (int i = 0; i < pwmChannels.Length; i++)
            {
                // reset to false.
                pwmChannels[i] = false;
            }

            // Matches model names case-insensitively and returns the first hit, or null when no
            // name matches, which makes the LedStep constructor throw.
            Func<VioModelCollection, string, VioModel> getVioModel = (VioModelCollection c, string name) =>
            {
                foreach (var item in c.Items)
                {
                    if (string.Compare(item.Name, name, true) == 0)
                    {
                        return item;
                    }
                }

                return null;
            };

            // Searches every model's channels, not only the played one, and returns the position
            // minus one. A match at Channels[0] therefore gives -1, the same as no match, and
            // Codegen adds one back.
            Func<VioModelCollection, string, int> getVioModelChannel = (VioModelCollection c, string name) =>
            {
                foreach (var item in c.Items)
                {
                    for (int i = 0; i < item.Channels.Length; i++)
                    {
                        if (string.Compare(item.Channels[i].Name, name, true) == 0)
                        {
                            return i - 1;
                        }
                    }
                }

                return -1;
            };

            // 根据解析算法.
            foreach (var step in steps)
            {
                if (step is StepPlayA)
                {
                    var playa = step as StepPlayA;
                    actModel = getVioModel(actionFiles, playa.ActionName);
                    // LedStep accepts only 1, 2, 4 or 8 here.
                    actExt = playa.Extension.NumberValue;
                }
                else if (step is StepSystemFunctionPlayPWM)
                {
                    var playpwm = step as StepSystemFunctionPlayPWM;
                    pwmModel = getVioModel(actionFiles, playpwm.Label.LabelValue);
                    pwmExt = playpwm.Extension.NumberValue;

                    // PXEN 的指令.根据启动情况设置.
                    for (int j = playpwm.Pin.PwmPxEn.Count(), i = 0; i < j; i++)
                    {
                        // Reads the enable states from last to first, so the last state lands on
                        // PWM channel 0. Example: [High, Low, High, Low] sets channels 1 and 3
                        // true and channels 0 and 2 false. States beyond the PWM pin count are
                        // ignored, and states other than High and Low leave the flag unchanged.
                        var pxen = playpwm.Pin.PwmPxEn.ElementAt(j - i - 1);
                        if (pxen == QCodeOutputStateValueType.High)
                        {
                            if (pwmChannels.Length > i)
                            {
                                pwmChannels[i] = true;
                            }
                        }
                        else if (pxen == QCodeOutputStateValueType.Low)
                        {
                            if (pwmChannels.Length > i)
                            {
                                pwmChannels[i] = false;
                            }
                        }
                    }
                }
                else if (step is StepPortOutput)
                {
                    var pout = step as StepPortOutput;
                    // Path0 to Path3 map to feet 3 to 0 of the statement's port; only LoadInt32
                    // paths name a channel.
                    if (pout.Path0.Type == QCodeOutputStateValueType.LoadInt32)
                    {
                        // -1 means no direct-output pin sits at that port and foot, and the path
                        // is ignored.
                        var index = actionPins.FindIndex((o) => o.Port == pout.Port.Value && o.Feet == 3);
                        if (index != -1)
                        {
                            actChannels[index] = getVioModelChannel(actionFiles, pout.Path0.NAME);
                        }
                    }
                    if (pout.Path1.Type == QCodeOutputStateValueType.LoadInt32)
                    {
                        var index = actionPins.FindIndex((o) => o.Port == pout.Port.Value && o.Feet == 2);
                        if (index != -1)
                        {
                            actChannels[index] = getVioModelChannel(actionFiles, pout.Path1.NAME);
                        }
                    }
                    if (pout.Path2.Type == QCodeOutputStateValueType.LoadInt32)
                    {
                        var index = actionPins.FindIndex((o) => o.Port == pout.Port.Value && o.Feet == 1);
                        if (index != -1)
                        {
                            actChannels[index] = getVioModelChannel(actionFiles, pout.Path2.NAME);
                        }
                    }
                    if (pout.Path3.Type == QCodeOutputStateValueType.LoadInt32)
                    {
                        var index = actionPins.FindIndex((o) => o.Port == pout.Port.Value && o.Feet == 0);
                        if (index != -1)
                        {
                            actChannels[index] = getVioModelChannel(actionFiles, pout.Path3.NAME);
                        }
                    }
                }
            }

            // Passes copies of the arrays, since the LedStep constructor resets out-of-range
            // entries in the arrays it receives.
            return new LedStep(actModel, actExt, actChannels.ToArray(), pwmModel, pwmExt, pwmChannels.ToArray());
        }
    }
}
