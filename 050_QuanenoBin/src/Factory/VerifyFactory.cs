/*
 * Checks and patches ReviseConfigure settings for NY3 projects. VerifyNY3MotorRecover reports
 * whether a configuration passes a MotorRecover consistency test. The Revise methods change the
 * configuration in place: they fill missing _2nd options, insert a V15 LvrLevel, or respell
 * output-signal labels. Each one is gated on the tool name, the version or option values from the
 * same configuration, and does nothing outside those cases.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Factory
{
    internal static class VerifyFactory
    {

        /// <summary>
        /// 驗證是否為 NY3 cmd_motor_recover.cxv 專案預設所產出的參數配置組合。
        /// </summary>
        internal static bool VerifyNY3MotorRecover(ReviseConfigure configure)
        {
            // Returns false only when every clause holds. The version is not above 3.92, the tool
            // is MountTool, and MotorRecover, ModeSwitch and PowerOnPlay are present and Disabled.
            // All four POP sentence options must be present, with the first and second sentence or
            // step table type differing. Under those settings, POP_Sentence 3 with
            // POP_Sentence_2nd 5 gives false. A missing option short-circuits the && chain, so the
            // method returns true.
            if (configure.Version.CompareTo(3, 92) <= 0 &&
                configure.ToolName == ToolId.MountTool.GetDescription() &&
                configure.BinFile.TryGetOption<SwitchType>(OptionItem.MotorRecover, out Option<SwitchType> option_MR) && option_MR.Value == SwitchType.Disabled &&
                configure.BinFile.TryGetOption<SwitchType>(OptionItem.ModeSwitch, out Option<SwitchType> option_MS) && option_MS.Value == SwitchType.Disabled &&
                configure.BinFile.TryGetOption<SwitchType>(OptionItem.PowerOnPlay, out Option<SwitchType> option_POP) && option_POP.Value == SwitchType.Disabled &&
                configure.BinFile.TryGetOption<int>(OptionItem.POP_Sentence, out Option<int> option_POP_S_1st) &&
                configure.BinFile.TryGetOption<int>(OptionItem.POP_Sentence_2nd, out Option<int> option_POP_S_2nd) &&
                configure.BinFile.TryGetOption<StepTableType>(OptionItem.POP_Sentence_StepTableType, out Option<StepTableType> option_POP_S_T_1st) &&
                configure.BinFile.TryGetOption<StepTableType>(OptionItem.POP_Sentence_StepTableType_2nd, out Option<StepTableType> option_POP_S_T_2nd) &&
                (option_POP_S_1st.Value != option_POP_S_2nd.Value || option_POP_S_T_1st.Value != option_POP_S_T_2nd.Value))
                return false;

            return true;
        }

        /// <summary>
        /// 在 NY3 系列的最末端設備 Mode Switch 時，將規格缺漏的參數選項補齊。
        /// </summary>
        internal static void ReviseNY3ModeSwitch(ReviseConfigure configure)
        {
            // 檢查是否無檢測切換 (Disabled)
            if (configure.BinFile.TryGetOption<SwitchType>(OptionItem.ModeSwitch, out Option<SwitchType> option) && option.Value == SwitchType.Disabled)
            {
                // 設定欲修正的參數群，此為全域性參數。
                var reviseGlobalOptions = new List<Tuple<OptionItem, OptionItem>>()
                {
                    Tuple.Create(OptionItem.EL, OptionItem.EL_2nd),
                    Tuple.Create(OptionItem.UH, OptionItem.UH_2nd),
                    Tuple.Create(OptionItem.RI, OptionItem.RI_2nd),
                    Tuple.Create(OptionItem.Debounce, OptionItem.Debounce_2nd),
                    Tuple.Create(OptionItem.POPInterrupt, OptionItem.POPInterrupt_2nd)
                };

                // 處理 bin 檔裡的引腳參數集合。
                foreach (var pair in configure.BinFile.GetPins<KeyValuePair<PinType, IOption>>())
                {
                    // Only entries whose value is a Pin carry an Option dictionary to fill; any
                    // other IOption is skipped. For example, a pin with Debounce but no
                    // Debounce_2nd gains Debounce_2nd holding the Debounce value.
                    if (!(pair.Value is Pin pin)) continue;
                    // Copies each first-set value onto its _2nd counterpart, and only where the
                    // pin holds the first key but not the _2nd one.
                    foreach (var tuple in reviseGlobalOptions.Where(tuple => pin.Option.ContainsKey(tuple.Item1) && !pin.Option.ContainsKey(tuple.Item2)))
                        pin.Option.Add(tuple.Item2, pin.Option[tuple.Item1]);
                }

                // 處理 liveView json 中 basefile[bin] 的全域性參數集合。
                foreach (var tuple in reviseGlobalOptions.Where(tuple => configure.BaseViewBinFile.Option.ContainsKey(tuple.Item1) && !configure.BaseViewBinFile.Option.ContainsKey(tuple.Item2)))
                    configure.BaseViewBinFile.Option.Add(tuple.Item2, configure.BaseViewBinFile.Option[tuple.Item1]);
            }
        }

        internal static void ReviseNY3LVR(ReviseConfigure configure)
        {
            // Proceeds when LvrLevel is absent or set to V18; any other stored level leaves the
            // configuration alone.
            if (!configure.BinFile.TryGetOption<VoltageType>(OptionItem.LvrLevel, out Option<VoltageType> level) || level.Value == VoltageType.V18)
            {
                // Requires MountTool, a version below 3.60 and an OptionRegister entry for
                // LvrLevel. It writes the register's V15 option into the base view, or a new V15
                // Option when that lookup gives null.
                if (configure.ToolName == ToolId.MountTool.GetDescription() && configure.Version.CompareTo(3, 60) < 0 && configure.OptionRegister.ContainsKey(OptionItem.LvrLevel))
                    configure.BaseViewBinFile.Option.Add(OptionItem.LvrLevel, configure.OptionRegister[OptionItem.LvrLevel].GetOption(VoltageType.V15) ?? new Option<VoltageType>(VoltageType.V15));
            }
        }

        /// <summary>
        /// 用在 ac2sys 功能時，在 1.29.0.3 以前的 Quaneno13 版本中，
        /// OutputSignal 只在最基本輸出波型做開放，1.29.0.4 版本後才采用完整對
        /// 應表，為消除組合後測試版本性差異，故在此工作排程中執行修正。
        /// </summary>
        internal static void ReviseNY3OutputSignal(ReviseConfigure configure)
        {
            // Applies only to MountTool at version 3.70 or below.
            if (configure.ToolName == ToolId.MountTool.GetDescription() && configure.Version.CompareTo(3, 70) <= 0)
            {
                // Maps compact labels to spaced ones, so "2Hz" becomes "2 Hz". Unlisted values,
                // including ones already spaced, stay as they are, so a second run changes
                // nothing.
                var collection = new Dictionary<string, string>
                {
                    { "1/2dyn", "1/2 dyn" },
                    { "3/4dyn", "3/4 dyn" },
                    { "2Hz", "2 Hz" },
                    { "4Hz", "4 Hz" },
                    { "8Hz", "8 Hz" },
                    { "16Hz", "16 Hz" }
                };
                // First and second sentence sets get the same rewrite.
                foreach (var sentenceSet in new[] { configure.QSpeechBinFile.Sentences, configure.QSpeechBinFile.Sentences_2nd })
                {
                    foreach (var item in sentenceSet)
                    {
                        // Only NY3BaseStep steps are scanned; other step types are skipped.
                        foreach (var step in item.Value.OfType<NY3BaseStep>())
                        {
                            // Replacements are gathered into a new dictionary first, so the writes
                            // happen after the Keys scan finishes rather than during it.
                            foreach (var pair in step.OutputSignal.Keys.Where(pinType => collection.ContainsKey(step.OutputSignal[pinType])).ToDictionary(pinType => pinType, pinType => collection[step.OutputSignal[pinType]]))
                                step.OutputSignal[pair.Key] = pair.Value;
                        }
                    }
                }
            }
        }
    }
}
