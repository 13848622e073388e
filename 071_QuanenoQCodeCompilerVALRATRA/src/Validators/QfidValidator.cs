/*
 * Checks a program's QFID settings and its QFID state blocks, adding every finding to the error
 * collector instead of stopping at the first. Validate runs the option checks first and the state
 * checks second, and the two share no state. The option checks split on whether QFID is set to
 * Enable. When it is, the companion options must be present, values must be in range and
 * conflicting options are flagged. When it is not, setting any QFID option is itself an error. The
 * state checks limit how many paths a state may list and require each named path to exist.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Paths = Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class QfidValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            validateOptions(ec, prog.Option);
            validateStates(ec, prog.QfidStates.Select(o => o.Value), prog.Context.ServiceProvider);
        }

        private void validateOptions(IErrorCollect ec, QCodeOption option)
        {
            // All five must be set when QFID is enabled; the disabled branch extends this list
            // with four more options that must then be absent.
            var qfidRelavantOptions = new[]{
                OptionId.QFID_IN,
                OptionId.QFID_SND,
                OptionId.QFID_SND_LEVEL,
                OptionId.QFID_MODE,
                OptionId.QFID_RESULT
            };

            if (OptionSwitch.Enable.Equals(option.GetValue(OptionId.QFID)))
            {
                foreach (var optionId in qfidRelavantOptions)
                {
                    // Each missing option yields its own E0054, placed at the QFID option's
                    // location and naming the missing option.
                    if (!option.IsOptionSet(optionId))
                    {
                        ec.Add(option.Locations[OptionId.QFID], QCodeErrorId.E0054, optionId.QcText());
                    }
                }

                validateEnabled(ec, option);

                // MULTI set to Transit or Round conflicts with QFID, so the pair is reported at
                // both option locations, each error naming the other option.
                if (option.IsOptionSet(OptionId.MULTI))
                {
                    var multi = (IR)option.GetValue(OptionId.MULTI);
                    if (multi == IR.Transit || multi == IR.Round)
                    {
                        ec.Add(option.Locations[OptionId.MULTI], QCodeErrorId.E0052, OptionId.MULTI.QcText(), OptionId.QFID.QcText());
                        ec.Add(option.Locations[OptionId.QFID], QCodeErrorId.E0052, OptionId.QFID.QcText(), OptionId.MULTI.QcText());
                    }
                }
            }
            else
            {
                // When QFID is not Enable, each of these nine options that is set gets E0359 at
                // its own location.
                foreach (var optionId in qfidRelavantOptions.Concat(new[]
                {
                    OptionId.QFID_PWM2_FREQ,
                    OptionId.QFID_CH,
                    OptionId.QFID_PWM1_FREQ,
                    OptionId.QFID_PWM3_FREQ,
                })
                )
                {
                    if (option.IsOptionSet(optionId))
                    {
                        ec.Add(option.Locations[optionId], QCodeErrorId.E0359, OptionId.QFID.QcText());
                    }
                }
            }
        }

        /// <summary>
        /// Each option here is checked only if set, and a failure does not stop the remaining
        /// checks; these range checks run only when QFID is enabled.
        /// </summary>
        private void validateEnabled(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.QFID_CH))
            {
                var dur = (int)option.GetValue(OptionId.QFID_CH);
                // QFID_CH must be between 3000 and 30000 inclusive; for example 2500 fails and is
                // reported as "2500us", while 3000 and 30000 pass.
                if (dur < 3000 || dur > 30000)
                {
                    ec.Add(option.Locations[OptionId.QFID_CH], QCodeErrorId.E0058, OptionId.QFID_CH.QcText(), $"{dur}us");
                }
            }

            if (option.IsOptionSet(OptionId.QFID_PWM1_FREQ))
            {
                var dur = (int)option.GetValue(OptionId.QFID_PWM1_FREQ);
                if (dur < 0 || dur > 200000)
                {
                    ec.Add(option.Locations[OptionId.QFID_PWM1_FREQ], QCodeErrorId.E0058, OptionId.QFID_PWM1_FREQ.QcText(), $"{dur}us");
                }
            }

            foreach (var optionId in new[]{
                OptionId.QFID_SND,
                OptionId.QFID_SND_LEVEL
            })
            {
                if (option.IsOptionSet(optionId))
                {
                    // Each sound option holds a pin that must match a pin of the option body, read
                    // through IMicronMaskRom, by both port and feet; a right port with an absent
                    // foot still gives E0386.
                    var pin = (PinName)option.GetValue(optionId);
                    if (!((IMicronMaskRom)option.Body).Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
                    {
                        ec.Add(option.Locations[optionId], QCodeErrorId.E0386, $"{pin}");
                    }
                }
            }

            // Result is checked only when mode is also set, and its limit depends on the mode:
            // LongCarrier allows 1 to 16, ShortCarrier 1 to 8, and other modes are not
            // range-checked. For example, 12 passes under LongCarrier but fails under
            // ShortCarrier.
            if (option.IsOptionSet(OptionId.QFID_MODE) && option.IsOptionSet(OptionId.QFID_RESULT))
            {
                var mode = (QfidMode)option.GetValue(OptionId.QFID_MODE);
                var result = (int)option.GetValue(OptionId.QFID_RESULT);
                if (mode == QfidMode.LongCarrier)
                {
                    if (result < 1 || result > 16)
                    {
                        ec.Add(option.Locations[OptionId.QFID_RESULT], QCodeErrorId.E0058, OptionId.QFID_RESULT.QcText(), result);
                    }
                }
                if (mode == QfidMode.ShortCarrier)
                {
                    if (result < 1 || result > 8)
                    {
                        ec.Add(option.Locations[OptionId.QFID_RESULT], QCodeErrorId.E0058, OptionId.QFID_RESULT.QcText(), result);
                    }
                }
            }

            // QFID_FS allows 0 to 511 and QFID_FH allows 0 to 1023.
            if (option.IsOptionSet(OptionId.QFID_FS))
            {
                var freq = (int)option.GetValue(OptionId.QFID_FS);
                if (freq < 0 || freq > 511)
                {
                    ec.Add(option.Locations[OptionId.QFID_FS], QCodeErrorId.E0058, OptionId.QFID_FS, freq);
                }
            }

            if (option.IsOptionSet(OptionId.QFID_FH))
            {
                var freq = (int)option.GetValue(OptionId.QFID_FH);
                if (freq < 0 || freq > 1023)
                {
                    ec.Add(option.Locations[OptionId.QFID_FH], QCodeErrorId.E0058, OptionId.QFID_FH, freq);
                }
            }

            // MD_LONGCARRIER_DETINT and QFID_SNDPRD may not both be set; as with MULTI, E0052 goes
            // to each location and names the other option.
            if(option.IsOptionSet(OptionId.MD_LONGCARRIER_DETINT) && option.IsOptionSet(OptionId.QFID_SNDPRD))
            {
                ec.Add(option.GetOptionLocation(OptionId.MD_LONGCARRIER_DETINT), QCodeErrorId.E0052, OptionId.MD_LONGCARRIER_DETINT.QcText(), OptionId.QFID_SNDPRD.QcText());
                ec.Add(option.GetOptionLocation(OptionId.QFID_SNDPRD), QCodeErrorId.E0052, OptionId.QFID_SNDPRD.QcText(), OptionId.MD_LONGCARRIER_DETINT.QcText());
            }
        }

        /// <summary>
        /// Returns early when there are no states. Only the first state is allowed: each later one
        /// gets E0421 at its location but is still checked below.
        /// </summary>
        private void validateStates(IErrorCollect ec, IEnumerable<IQCodeQfidState> states, IServiceProvider provider)
        {
            if (!states.Any())
            {
                return;
            }

            if (states.Count() > 1)
            {
                foreach (var state in states.Skip(1))
                {
                    ec.Add(state.Location, QCodeErrorId.E0421);
                }
            }

            // Option values here come from the option service, not from prog.Option as in the
            // option checks.
            var options = provider.GetService<IOptionService>();

            var pathService = provider.GetService<IPathService>();
            var optionsDetecting = new[]{
                OptionId.QFID_RESULT,
                OptionId.L1_SNDSTART,
                OptionId.L2_SNDSTART,
                OptionId.L3_SNDSTART,
                OptionId.L4_SNDSTART,
                OptionId.L5_SNDSTART,
                OptionId.L6_SNDSTART,
                OptionId.L7_SNDSTART
            };
            // maxLevel is the largest value among the set options in optionsDetecting, or 0 when
            // none is set; for example, QFID_RESULT 4 and L2_SNDSTART 6 give 6. Zero turns off the
            // path-count check.
            var maxLevel = optionsDetecting.Any(o => options.IsOptionSet(o)) ?
                optionsDetecting.Where(o => options.IsOptionSet(o)).Max(o => (int)options.GetValue(o)) : 0;
            foreach (var state in states)
            {
                // With maxLevel 6 and eight paths, the error spans from the seventh path (index 6)
                // to the last, so only the surplus paths are marked.
                if (maxLevel > 0 && state.Paths.Count > maxLevel)
                {
                    var first = state.Paths.ElementAt(maxLevel);
                    var last = state.Paths.Last();
                    ec.Add(TextLocationUtil.Merge(first.Location, last.Location), QCodeErrorId.E0226, maxLevel);
                }

                foreach (var path in state.Paths)
                {
                    var upPath = path.UpPath;
                    var downPath = path.DownPath;

                    // Empty names and the words x and off, compared case-insensitively, pass
                    // without lookup. Any other up path must name a foreground or background path,
                    // or E0546 is added at the path entry.
                    if (!string.IsNullOrEmpty(upPath) && string.Compare("x", upPath, true) != 0 && string.Compare("off", upPath, true) != 0)
                    {
                        if (!pathService.ContainsFgPath(upPath) && !pathService.ContainsBgPath(upPath))
                        {
                            ec.Add(path.Location, QCodeErrorId.E0546, upPath);
                        }
                    }

                    // The down path follows the same rule, so one entry can get two errors.
                    if (!string.IsNullOrEmpty(downPath) && string.Compare("x", downPath, true) != 0 && string.Compare("off", downPath, true) != 0)
                    {
                        if (!pathService.ContainsFgPath(downPath) && !pathService.ContainsBgPath(downPath))
                        {
                            ec.Add(path.Location, QCodeErrorId.E0546, downPath);
                        }
                    }
                }
            }
        }
    }
}
