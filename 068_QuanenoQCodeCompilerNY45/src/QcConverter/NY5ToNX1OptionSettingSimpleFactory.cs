/*
 * Builds a SimpleOptionTransformSetting that rewrites a source program's option block for a target
 * mask ROM. It sets the MR name from the target id, drops a fixed list of options, and adds fixed
 * defaults. Five helpers then add clock and voltage, RAM usage, action timer, timebase and frame
 * rate, and debounce settings. Each helper reads the source's option values, program config or
 * steps from the service provider and records its changes on the same setting object. The helpers
 * do not read each other's results.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.Util;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// Holds no state, so every call to Create returns a fresh setting.
    /// </summary>
    static class NY5ToNX1OptionSettingSimpleFactory
    {
        public static SimpleOptionTransformSetting Create(IMaskRom targetBody,IServiceProvider provider)
        {
            SimpleOptionTransformSetting setting = new SimpleOptionTransformSetting();
            // The target id's text becomes the MR name. The comparison ignores case, so an id of
            // NX12P88A in any letter case is written as NX1EV instead.
            string mrString = targetBody.Id.ToString();
            if (string.Compare("NX12P88A", mrString, true) == 0)
            {
                mrString = "NX1EV";
            }
            setting.ChangeExistOption(OptionId.MR_NAME.QcText(), mrString);
            // These options are dropped from the output. CLOCK_CORRECT is listed here and is also
            // removed in setupTimebase when the source sets it.
            setting.RemoveExistOption(OptionId.TARGET_NAME.QcText());
            setting.RemoveExistOption(OptionId.QCODE_VERSION.QcText());
            setting.RemoveExistOption(OptionId.STANDBY.QcText());
            setting.RemoveExistOption(OptionId.PROGRAM.QcText());
            setting.RemoveExistOption(OptionId.ENABLE_TONE_OPTION.QcText());
            setting.RemoveExistOption(OptionId.ADC_LEVEL.QcText());
            setting.RemoveExistOption(OptionId.ADC_HOLD_VALUE.QcText());
            setting.RemoveExistOption(OptionId.KEY_OPTION.QcText());
            setting.RemoveExistOption(OptionId.PULSE_OPTION.QcText());
            setting.RemoveExistOption(OptionId.TOUCH_OPTION.QcText());
            setting.RemoveExistOption(OptionId.GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT.QcText());
            setting.RemoveExistOption(OptionId.TOUCH_COUNTER_MAX_VALUE.QcText());
            setting.RemoveExistOption(OptionId.TOUCHPAD_1_RANGE.QcText());
            setting.RemoveExistOption(OptionId.TOUCHPAD_2_RANGE.QcText());
            setting.RemoveExistOption(OptionId.GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT_1.QcText());
            setting.RemoveExistOption(OptionId.KEY_COMPLETION_REPORT_TIME.QcText());
            setting.RemoveExistOption(OptionId.TOUCHPAD_3_RANGE.QcText());
            setting.RemoveExistOption(OptionId.TOUCHPAD_4_RANGE.QcText());
            setting.RemoveExistOption(OptionId.HARDWARE_ADC_MODE.QcText());
            setting.RemoveExistOption(OptionId.ADC_SHIFT_RIGHT_BIT.QcText());
            setting.RemoveExistOption(OptionId.CLOCK_CORRECT.QcText());
            // These four options are added with fixed values whatever the source options are.
            // UARTBAUDRATE takes the description text of OptionSwitch.OFF.
            setting.AddNewOption(OptionId.MULTIMACHINE.QcText(), "Enable");
            setting.AddNewOption(OptionId.AUTO_STANDBY.QcText(), "Single");
            setting.AddNewOption(OptionId.NOEND.QcText(), "All_Off");
            setting.AddNewOption(OptionId.UARTBAUDRATE.QcText(), OptionSwitch.OFF.GetDescription());

            setupClockAndVdd(setting, provider);
            setupRamUsage(setting, provider);
            setupActionTimer(setting, provider);
            setupTimebase(setting, provider);
            setupDebounce(setting, provider);
            return setting;
        }

        /// <summary>
        /// Maps the source VDD option to a target VDD and core voltage, and chooses the oscillator
        /// and HXT sources.
        /// </summary>
        private static void setupClockAndVdd(SimpleOptionTransformSetting setting, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            VddVoltage vdd = (VddVoltage)optionService.GetValue(OptionId.VDD_VOLTAGE);

            // Only the two listed VddVoltage values change VDD and add VCC_15_VOLTAGE as 1.8V. Any
            // other value leaves VDD untouched and adds no VCC_15_VOLTAGE.
            switch (vdd)
            {
                case VddVoltage.VDD30ON15_200:
                    {
                        setting.ChangeExistOption(OptionId.VDD_VOLTAGE.QcText(), "3.0V");
                        setting.AddNewOption(OptionId.VCC_15_VOLTAGE.QcText(), "1.8V");
                        break;
                    }

                case VddVoltage.VDD45ON18_200:
                    {
                        setting.ChangeExistOption(OptionId.VDD_VOLTAGE.QcText(), "4.5V");
                        setting.AddNewOption(OptionId.VCC_15_VOLTAGE.QcText(), "1.8V");
                        break;
                    }
            }

            setting.AddNewOption(OptionId.OSC_MODE.QcText(), "I_LRC");

            setting.AddNewOption(OptionId.IRC_VALUE.QcText(), "16MHz");

            bool needSetHXT = false;

            // A set CHIPLET option is removed from the output whatever its value. When that value
            // equals OscMode.EHXT, HXT_FREQUENCY becomes E_HXT. Otherwise, including when CHIPLET
            // is not set, it becomes I_HRC.
            if (optionService.IsOptionSet(OptionId.CHIPLET))
            {
                setting.RemoveExistOption(OptionId.CHIPLET.QcText());

                if (OscMode.EHXT.Equals(optionService.GetValue(OptionId.CHIPLET)))
                {
                    needSetHXT = true;
                }
            }

            if (needSetHXT)
            {
                setting.AddNewOption(OptionId.HXT_FREQUENCY.QcText(), "E_HXT");
            }
            else
            {
                setting.AddNewOption(OptionId.HXT_FREQUENCY.QcText(), "I_HRC");
            }
        }

        /// <summary>
        /// Builds the USED_RAM value from how many of the four channels the program uses and
        /// whether an MDB is present.
        /// </summary>
        private static void setupRamUsage(SimpleOptionTransformSetting setting, IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            // Channel numbers are gathered only to be counted. For example, channels 0, 2 and 3 in
            // use give a count of 3.
            List<int> channels = new List<int>();

            if (programConfig.Ch0Used)
            {
                channels.Add(0);
            }

            if (programConfig.Ch1Used)
            {
                channels.Add(1);
            }

            if (programConfig.Ch2Used)
            {
                channels.Add(2);
            }

            if (programConfig.Ch3Used)
            {
                channels.Add(3);
            }

            List<string> usedRam = new List<string>();
            // The plain ADPCM entry comes first. With only channels 0 and 1 in use and no MDB, the
            // value is ADPCMx2.
            if (channels.Any())
            {
                usedRam.Add($"ADPCMx{channels.Count}");
            }

            IMdbService mdbService = provider.GetService<IMdbService>();
            if (channels.Any() && mdbService.HasMdb)
            {
                // With all four channels and an MDB, one channel is counted out for the melody,
                // giving "ADPCMx4, Melody+ADPCMx3". With two channels and an MDB, the value is
                // "ADPCMx2, Melody+ADPCMx2".
                if (channels.Count > 3)
                {
                    usedRam.Add($"Melody+ADPCMx{channels.Count - 1}");
                }
                else if (channels.Count > 0)
                {
                    usedRam.Add($"Melody+ADPCMx{channels.Count}");
                }
                else
                {
                    usedRam.Add("Melody");
                }
            }

            // With no channel in use the list stays empty and no USED_RAM option is added.
            if (usedRam.Any())
            {
                setting.AddNewOption(OptionId.USED_RAM.QcText(), string.Join(", ", usedRam));
            }
        }

        /// <summary>
        /// The target here comes from IQcConvertConfig, not from the targetBody passed to Create.
        /// </summary>
        private static void setupActionTimer(SimpleOptionTransformSetting setting, IServiceProvider provider)
        {
            IMaskRom targetBody = provider.GetService<IQcConvertConfig>().TargetBody;
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            int channelUsed = 0;
            if (programConfig.Ch0Used)
            {
                channelUsed++;
            }

            if (programConfig.Ch1Used)
            {
                channelUsed++;
            }

            if (programConfig.Ch2Used)
            {
                channelUsed++;
            }

            if (programConfig.Ch3Used)
            {
                channelUsed++;
            }

            // With zero or one channel in use, ACTION_TIMER is not added.
            if (channelUsed < 2)
            {
                return;
            }

            // A timer is needed only when the program has QIO or a PlayA on the foreground or on
            // either background path.
            if (programConfig.hasQio || programConfig.hasFgPlayA || programConfig.hasBg1PlayA || programConfig.hasBg2PlayA)
            {
                // Picks by target support in priority order: BZ gives Timer2, then PWMA or PWMB
                // gives PWMA, and anything else gives RTC.
                if (targetBody.Supports(HardwareFunction.BZ))
                {
                    setting.AddNewOption(OptionId.ACTION_TIMER.QcText(), "Timer2");
                }
                else if (targetBody.Supports(HardwareFunction.PWMA) || targetBody.Supports(HardwareFunction.PWMB))
                {
                    setting.AddNewOption(OptionId.ACTION_TIMER.QcText(), "PWMA");
                }
                else
                {
                    setting.AddNewOption(OptionId.ACTION_TIMER.QcText(), "RTC");
                }
            }
        }

        /// <summary>
        /// Picks the timebase step text and snaps the source frame rate to the nearest rate the
        /// target allows for that step.
        /// </summary>
        private static void setupTimebase(SimpleOptionTransformSetting setting, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IQcConvertConfig convertConfig = provider.GetService<IQcConvertConfig>();

            int[] supportFramerates;
            string prefix;
            ClockTimeBase timeBase = optionService.Timebase;
            // STBC_128 and STBC_256 use a sub-millisecond step. The three named mask ROMs get
            // 0.25ms with their rate list, and any other target gets 0.0625ms. Every other time
            // base uses 1ms.
            if (timeBase == ClockTimeBase.STBC_128 || timeBase == ClockTimeBase.STBC_256)
            {
                switch (convertConfig.TargetBody.Id)
                {
                    case MaskRomId.NY1B28C:
                    case MaskRomId.NY2B28C:
                    case MaskRomId.NY34P58B:
                        prefix = "0.25ms";
                        supportFramerates = new int[] { 20, 25, 32, 40, 50, 80, 100, 125 };
                        break;
                    default:
                        prefix = "0.0625ms";
                        supportFramerates = new int[] { 64, 80, 100, 125, 128, 160 };
                        break;
                }
            }
            else
            {
                prefix = "1ms";
                supportFramerates = new int[] { 20, 25, 40, 50, 100, 125 };
            }

            int framerate = (int)optionService.GetValue(OptionId.FRAMERATE);
            // Finds the nearest supported rate by absolute difference, and a stable OrderBy keeps
            // the earlier listed rate on a tie. With the 1ms list, 90 gives 100, since its
            // difference of 10 beats 40 for 50. With 45, 40 and 50 both differ by 5, so 40 is
            // chosen.
            int bestFramerate = supportFramerates.Select(o => new Tuple<int, int>(o, Math.Abs(framerate - o))).OrderBy(o => o.Item2).First().Item1;
            if (optionService.IsOptionSet(OptionId.CLOCK_CORRECT))
            {
                setting.RemoveExistOption(OptionId.CLOCK_CORRECT.QcText());
            }

            // TIMEBASE is added and FRAMERATE rewritten only when the source set FRAMERATE.
            // Otherwise the computed rate goes unused.
            if (optionService.IsOptionSet(OptionId.FRAMERATE))
            {
                setting.AddNewOption(OptionId.TIMEBASE.QcText(), prefix);
                setting.ChangeExistOption(OptionId.FRAMERATE.QcText(), bestFramerate.ToString());
            }
        }

        /// <summary>
        /// If the source sets any of the three debounce options, nothing is added. If it sets none,
        /// the first DEBOUNCETIME step found becomes INPUT00_DEBOUNCE.
        /// </summary>
        private static void setupDebounce(SimpleOptionTransformSetting setting, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            bool hasDebounceOption = optionService.IsOptionSet(OptionId.INPUT00_DEBOUNCE) || optionService.IsOptionSet(OptionId.INPUT_8_15_DEBOUNCE) || optionService.IsOptionSet(OptionId.INPUT16_DEBOUNCE);
            if (hasDebounceOption)
            {
                return;
            }

            // A value of -1 means no step found yet. The lambda returns early once a time is
            // stored, so later DEBOUNCETIME steps with other times are ignored.
            int debounceTime = -1;
            Action<Step> action = o =>
            {
                if (o is StepSystemFunctionDEBOUNCETIME stepSystemFunctionDEBOUNCETIME)
                {
                    if (debounceTime != -1)
                    {
                        return;
                    }

                    StepSystemFunctionDEBOUNCETIME s = o as StepSystemFunctionDEBOUNCETIME;
                    debounceTime = s.TimeInUs;
                }
            };
            IPathService pathService = provider.GetService<IPathService>();
            ISentenceService sentenceService = provider.GetService<ISentenceService>();
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();
            IIrReceivePathService irReceivePathService = provider.GetService<IIrReceivePathService>();

            // Steps are visited in this order: foreground paths, Bg1 paths, Bg2 paths,
            // subroutines, then IR receive paths. This order decides which DEBOUNCETIME step
            // counts as first.
            IEnumerable<Step> allStepExceptInit = pathService.Paths.SelectMany(o => o.StepsImpl).Concat(pathService.Bg1Paths.SelectMany(o => o.StepsImpl)).Concat(pathService.Bg2Paths.SelectMany(o => o.StepsImpl)).Concat(subroutineService.Items.SelectMany(o => o.StepsImpl)).Concat(irReceivePathService.Paths.SelectMany(o => o.StepsImpl));
            foreach (Step step in allStepExceptInit)
            {
                action(step);
            }

            if (debounceTime != -1)
            {
                // The microsecond time is converted by integer division. For example, 2500 us
                // becomes 2ms, and anything under 1000 us becomes 0ms.
                setting.AddNewOption(OptionId.INPUT00_DEBOUNCE.QcText(), $"{debounceTime / 1000}ms");
            }
        }        
    }
}
