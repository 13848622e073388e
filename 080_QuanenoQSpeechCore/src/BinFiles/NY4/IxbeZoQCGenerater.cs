/*
 * Builds assembler source text for an NY4 speech project by filling a resource template, and
 * builds the matching hardware configure file. Build loads the template and runs a fixed sequence
 * of generator methods. Each one gathers name/value pairs or label lines from the project's
 * NY4Option, pins and sentence tables, then replaces one {#...} placeholder with EQU lines, DW
 * entries or macro calls. Three outputs share naming rules and must stay in step: the index tables
 * point at labels written by GeneraterASMSentenceTables, and the play steps point at the L_SPH_
 * labels written by GeneraterAsmVoiceFiles. CheckProjectForBuild throws on the first broken
 * project rule, and BuildConfigure maps option enums onto the chip body through the nested
 * converter classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Properties;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    /// <summary>
    /// Every generator method reads only its arguments and the static converter tables, and writes
    /// only the template string passed by ref, so one instance can build several projects in turn.
    /// </summary>
    internal class IxbeZoQCGenerater : IQCBuilder
    {
        /// <summary>
        /// ON and OFF are the only values written for switch-style EQU flags; numeric settings go
        /// through the converter classes instead.
        /// </summary>
        private const string ON = "ON";
        private const string OFF = "OFF";

        protected Tree_FlashDynamic Collection_FD { get; }

        protected Tree_Factor Collection_Factor { get; }

        protected Tree_PinName1 Collection_Pin { get; }
        protected Tree_PinName2 Collection_Pin2 { get; }
        protected Tree_PinName3 Collection_Pin3 { get; }
        protected Tree_PinName4 Collection_Pin4 { get; }

        protected Tree_MotorRecoverOutputSignal Collectionping_MotorRecoverOutputSignal { get; }

        protected Tree_MotorRecoverTime Collectionping_MotorRecoverTime { get; }

        protected Tree_StepOutputSignal Collectionping_StepOutputSignal { get; }

        private enum ModeSwitchType
        {
            Mode1,
            Mode2
        }

        public IxbeZoQCGenerater()
        {
            Collection_FD = new Tree_FlashDynamic();
            Collection_Factor = new Tree_Factor();

            Collection_Pin = new Tree_PinName1();
            Collection_Pin2 = new Tree_PinName2();
            Collection_Pin3 = new Tree_PinName3();
            Collection_Pin4 = new Tree_PinName4();

            Collectionping_MotorRecoverOutputSignal = new Tree_MotorRecoverOutputSignal();

            Collectionping_MotorRecoverTime = new Tree_MotorRecoverTime();

            Collectionping_StepOutputSignal = new Tree_StepOutputSignal();
        }

        /// <summary>
        /// 產生Bin檔資料
        /// </summary>
        /// <param name="project">專案</param>
        /// <returns>產生的資料</returns>
        public string Build(QSpeechProject project)
        {
            // Each later step replaces its own {#...} placeholder with string.Replace, which
            // replaces every occurrence and leaves the text unchanged when the placeholder is
            // absent. {#ICBODY} gets the chip's description text. The mode 1 and mode 2 pin blocks
            // are produced once per port A to D, with four pins per port, each into its own
            // placeholder, giving eight pin blocks in all.
            var qcResult = Properties.Resources.IxbeZoASMTemplate;

            // COMMON
            qcResult = qcResult.Replace("{#ICBODY}", project.Chip.Value.GetDescription());

            // PROJECT SETTINGS
            GeneraterASMProjectSettings(ref qcResult, project);

            // SPEECH SETTINGS
            GeneraterASMSpeechSettings(ref qcResult, project);

            // OUTPUT SETTINGS
            GeneraterASMOutputSettings(ref qcResult, project);

            // MOTOR RECOVER SETTINGS
            GeneraterASMMotorRecoverSettings(ref qcResult, project);

            // TEST MODE SETTINGS
            GeneraterASMTestModeSettings(ref qcResult, project);

            // RANDOM SETTINGS
            GeneraterASMRandomSettings(ref qcResult, project);

            // KEY TRIGGER SETTINGS
            GeneraterASMKeyTriggerSettings(ref qcResult, project);

            // MODE SWITCH SETTINGS
            GeneraterASMModeSwitchSettings(ref qcResult, project);

            // MODE1 SETTINGS
            GeneraterASMMode1Settings(ref qcResult, project);

            // MODE1 MODE PA IO Configuration
            GeneraterASMMode1ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3
            }, "{#MODE1_MODE_PA_IO_CONFIGURATION}");

            // MODE1 MODE PB IO Configuration
            GeneraterASMMode1ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3
            }, "{#MODE1_MODE_PB_IO_CONFIGURATION}");

            // MODE1 MODE PC IO Configuration
            GeneraterASMMode1ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PC0, PinType.PC1, PinType.PC2, PinType.PC3
            }, "{#MODE1_MODE_PC_IO_CONFIGURATION}");

            // MODE1 MODE PD IO Configuration
            GeneraterASMMode1ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PD0, PinType.PD1, PinType.PD2, PinType.PD3
            }, "{#MODE1_MODE_PD_IO_CONFIGURATION}");

            // MODE2 MODE PA IO Configuration
            GeneraterASMMode2ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3
            }, "{#MODE2_MODE_PA_IO_CONFIGURATION}");

            // MODE2 MODE PB IO Configuration
            GeneraterASMMode2ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3
            }, "{#MODE2_MODE_PB_IO_CONFIGURATION}");

            // MODE2 MODE PC IO Configuration
            GeneraterASMMode2ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PC0, PinType.PC1, PinType.PC2, PinType.PC3
            }, "{#MODE2_MODE_PC_IO_CONFIGURATION}");

            // MODE2 MODE PD IO Configuration
            GeneraterASMMode2ModeIOConfiguration(ref qcResult, project, new[] {
                PinType.PD0, PinType.PD1, PinType.PD2, PinType.PD3
            }, "{#MODE2_MODE_PD_IO_CONFIGURATION}");

            // MODE2 SETTINGS
            GeneraterASMMode2Settings(ref qcResult, project);

            // SENTENCE_TABLES_INDEX 第一張
            GeneraterASMSentenceTablesIndex(ref qcResult, project.Sentences.Items, "M1", "{#MODE1_SENTENCE_TABLES_INDEX}");

            // SENTENCE_TABLES_INDEX 第二張
            GeneraterASMSentenceTablesIndex(ref qcResult, project.Sentences_Page2.Items, "M2", "{#MODE2_SENTENCE_TABLES_INDEX}");

            // SENTENCE_TABLES
            GeneraterASMSentenceTables(ref qcResult, project);

            // VOICE FILES
            GeneraterAsmVoiceFiles(ref qcResult, project);

            // The result is the template after all the substitutions above; any placeholder not
            // handled by one of the steps stays in the text as written.
            return qcResult;
        }

        /// <summary>
        /// 產生專案設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMProjectSettings(ref string data, QSpeechProject project)
        {
            // Each entry becomes one line of the form key padded to 20 characters, then EQU, two
            // tabs and the value. Speech is ON when an enabled table on either page holds a Voice
            // step. DirectKey is ON when any pin is an input, and Output is ON when any pin is an
            // output. MotorRecover is ON when either motor is enabled. Random is ON when table
            // random is enabled, or some input pin uses the Normal trigger function in mode 1, or
            // mode switch is enabled and some input pin uses Normal in its second-mode options.
            var collection = new Dictionary<string, string>();
            // The as cast yields null when the option is not an NY4Option, and the first member
            // access then throws NullReferenceException; every generator here relies on the NY4
            // option shape.
            var option = project.Option as NY4Option;
            // Pin settings as supplied by OptionFactory; only their IO mode and the first- and
            // second-mode trigger functions feed the flags below.
            var pins = OptionFactory.GetPins(project);
            // Starts false, so Speech is OFF for a project whose enabled tables hold no Voice
            // step, including one with no enabled tables at all.
            var hasVoice = false;
            // Walks the page 1 and page 2 tables together and skips disabled tables. The foreach
            // casts each element to NY3Step, so an element of another type throws
            // InvalidCastException. A step without a section is passed over by the
            // null-conditional chain.
            foreach (var kvp in new[] { project.Sentences.Items.Where(steps => steps.Value.Enabled), project.Sentences_Page2.Items.Where(steps => steps.Value.Enabled) })
                foreach (var steps in kvp)
                    foreach (NY3Step step in steps.Value)
                        if (step.Section?.Value?.SectionType == SectionType.Voice)
                        {
                            hasVoice = true;
                            // break leaves only the innermost step loop; the remaining tables are
                            // still scanned, and that cannot clear the flag once it is true.
                            break;
                        }

            // 語音功能 ### OPTION SPEECH
            collection.Add("Speech", hasVoice ? ON : OFF);

            // 一般按鍵 ### OPTION DIRECT KEY
            collection.Add("DirectKey", pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input) ? ON : OFF);

            // 自動輸出入腳位 ### OPTION OUTPUT(INPUT)
            collection.Add("Output", pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Output) ? ON : OFF);

            // 馬達震動回饋 ### OPTION MOTOR RECOVER
            collection.Add("MotorRecover", option.MotorRecover1.Value == SwitchType.Enable || option.MotorRecover2.Value == SwitchType.Enable ? ON : OFF);

            // 音表隨機功能 ### OPTION RANDOM
            collection.Add("Random", option.TableRandom.Value != SwitchType.Enable && !pins.Any(
                    pin => pin.Value.IO.Value == PinIoModeType.Input &&
                        pin.Value.InputOption.TriggerFunction.Value == PinTriggerFunciton.Normal) &&
                    (option.ModeSwitch.Value != SwitchType.Enable || !pins.Any(
                        pin => pin.Value.IO.Value == PinIoModeType.Input &&
                          pin.Value.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.Normal))
                        ? OFF : ON);

            // 按鍵測試模式 ### OPTION TEST MODE
            collection.Add("TestMode", option.TestMode.Value == SwitchType.Enable ? ON : OFF);

            // 雙模模式 ### OPTION MODE SWITCH
            collection.Add("ModeSwitch", option.ModeSwitch.Value == SwitchType.Enable ? ON : OFF);

            // Write to data.
            data = data.Replace("{#PROJECT_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生語音設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMSpeechSettings(ref string data, QSpeechProject project)
        {
            // Volume and pause each get an enable flag, a port control symbol, a port data symbol
            // and a bit symbol, all built from the selected key pin.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // VOLUME
            collection.Add("SPH_VolCtrl", option.VolumeSelect.Value == SwitchType.Enable ? ON : OFF);
            // When volume select is not enabled, PA0 is analysed instead, so the symbols are still
            // defined. A key pin whose description is PB2 gives P_PB_Ctrl on this line, P_PB_Data
            // on the next and C_Bit2 after that.
            collection.Add("P_SPH_VolCtrl", "P_P" + AnalysisPin(option.VolumeSelect.Value == SwitchType.Enable ? option.VolumeSelect.Key.Value : PinType.PA0).Item1 + "_Ctrl");
            // Computed the same way as the control symbol, so both name the same port letter.
            collection.Add("P_SPH_VolData", "P_P" + AnalysisPin(option.VolumeSelect.Value == SwitchType.Enable ? option.VolumeSelect.Key.Value : PinType.PA0).Item1 + "_Data");
            // Item2 is the single digit after the port letter, so only bits 0 to 9 can appear. A
            // description the regex does not match gives C_Bit0.
            collection.Add("C_SPH_Vol", "C_Bit" + AnalysisPin(option.VolumeSelect.Value == SwitchType.Enable ? option.VolumeSelect.Key.Value : PinType.PA0).Item2);

            // Both volume levels are written even when volume select is disabled.
            // VolumeTypeConverter maps L0 to L15 onto 0 to 15, and any other value onto 0.
            collection.Add("D_SPH_VolLevH", $"{VolumeTypeConverter.Convert(option.VolumeSelect.InputHigh.Value)}");
            collection.Add("D_SPH_VolLevL", $"{VolumeTypeConverter.Convert(option.VolumeSelect.InputLow.Value)}");

            // PAUSE
            collection.Add("SPH_Pause", option.PauseResume.Value == SwitchType.Enable ? ON : OFF);
            // Pause uses the same rule as volume: the configured key when enabled, PA0 otherwise.
            collection.Add("P_SPH_PauseCtrl", "P_P" + AnalysisPin(option.PauseResume.Value == SwitchType.Enable ? option.PauseResume.Key.Value : PinType.PA0).Item1 + "_Ctrl");
            collection.Add("P_SPH_PauseData", "P_P" + AnalysisPin(option.PauseResume.Value == SwitchType.Enable ? option.PauseResume.Key.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_SPH_Pause", "C_Bit" + AnalysisPin(option.PauseResume.Value == SwitchType.Enable ? option.PauseResume.Key.Value : PinType.PA0).Item2);

            // Write to data.
            data = data.Replace("{#SPEECH_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生PinOutput設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMOutputSettings(ref string data, QSpeechProject project)
        {
            // These flags depend on which step output signals the sentence tables actually use,
            // not on how the pins are configured.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;
            // Distinct list of signals: the Contains test before Add keeps each signal once,
            // however many steps use it.
            var outputSignals = new List<StepOutputSignalType>();

            // Only enabled tables on both pages and steps with a section count, and a signal is
            // taken when its entry is enabled and not None. OUT_Qio is ON when any collected
            // signal is in the chip's QIO set. OUT_StopPlus is ON when either stop pulse is used.
            // Each LED frequency or fraction flag is ON when its own signal is used.
            foreach (var kvp in new[] { project.Sentences.Items.Where(steps => steps.Value.Enabled), project.Sentences_Page2.Items.Where(steps => steps.Value.Enabled) })
                foreach (var steps in kvp)
                    foreach (var step in steps.Value.Where(step => step.Section.Value != null))
                        foreach (var outputSignal in step.OutputSignal.Where(outputSignal => outputSignal.Value.Enabled && outputSignal.Value.Value != StepOutputSignalType.None))
                            if (!outputSignals.Contains(outputSignal.Value.Value))
                                outputSignals.Add(outputSignal.Value.Value);

            // Q-I/O ### OUTPUT - Q I/O
            collection.Add("OUT_Qio", ChipFactory.QIO_SIGNAL(project).Any(outputSignal => outputSignals.Contains(outputSignal)) ? ON : OFF);

            // STOP+ ### OUTPUT - BUSY SIGNAL
            collection.Add("OUT_StopPlus", new[] { StepOutputSignalType.Stop_HighPulse, StepOutputSignalType.Stop_LowPulse }.Any(outputSignal => outputSignals.Contains(outputSignal)) ? ON : OFF);

            // 1.5Hz ### OUTPUT - 1.5Hz LED
            collection.Add("OUT_1p5Hz", outputSignals.Contains(StepOutputSignalType.LED_SinkSignal_15) ? ON : OFF);

            // 3.0Hz ### OUTPUT - 3.0Hz LED
            collection.Add("OUT_3p0Hz", outputSignals.Contains(StepOutputSignalType.LED_SinkSignal_30) ? ON : OFF);

            // 6.0Hz ### OUTPUT - 6.0Hz LED
            collection.Add("OUT_6p0Hz", outputSignals.Contains(StepOutputSignalType.LED_SinkSignal_60) ? ON : OFF);

            // 12.0Hz ### OUTPUT - 12.0Hz LED
            collection.Add("OUT_12p0Hz", outputSignals.Contains(StepOutputSignalType.LED_SinkSignal_120) ? ON : OFF);

            // 1 / 4 ### OUTPUT - 1/4 LED
            collection.Add("OUT_1qrFDOut", outputSignals.Contains(StepOutputSignalType.LED_FlashDynamic_Signal_14) ? ON : OFF);

            // 1 / 2 ### OUTPUT - 1/2 LED
            collection.Add("OUT_2qrFDOut", outputSignals.Contains(StepOutputSignalType.LED_FlashDynamic_Signal_12) ? ON : OFF);

            // 3 / 4 ### OUTPUT - 3/4 LED
            collection.Add("OUT_3qrFDOut", outputSignals.Contains(StepOutputSignalType.LED_FlashDynamic_Signal_34) ? ON : OFF);

            // Write to data.
            data = data.Replace("{#OUTPUT_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生馬達震動回饋設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMMotorRecoverSettings(ref string data, QSpeechProject project)
        {
            // Each motor gets an output type, input and output port/bit symbols, and a time.
            // D_MRCV1_Type is 0 when motor 1 is disabled, otherwise 1, 2 or 3 from
            // RecoverSignalTypeConverter, so an enabled motor never writes 0. Both time lines use
            // the shared MotorRecoverTime while either motor is enabled, and T400MS otherwise,
            // which TimeTypeConverter writes as 4.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // MOTOR1
            // OUTPUT TYPE
            collection.Add("D_MRCV1_Type", string.Format("{0}", option.MotorRecover1.Value != SwitchType.Enable ? (byte)0 : RecoverSignalTypeConverter.Convert(option.MotorRecover1.Signal.Value)));

            // INPUT
            collection.Add("P_MRCV1_InCtrl", "P_P" + AnalysisPin(option.MotorRecover1.Value == SwitchType.Enable ? option.MotorRecover1.InputPin.Value : PinType.PA0).Item1 + "_Ctrl");
            // Same port letter as P_MRCV1_InCtrl, taken from the motor's input pin, or from PA0
            // when the motor is disabled.
            collection.Add("P_MRCV1_InData", "P_P" + AnalysisPin(option.MotorRecover1.Value == SwitchType.Enable ? option.MotorRecover1.InputPin.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_MRCV1_In", "C_Bit" + AnalysisPin(option.MotorRecover1.Value == SwitchType.Enable ? option.MotorRecover1.InputPin.Value : PinType.PA0).Item2);

            // OUTPUT
            collection.Add("P_MRCV1_OutCtrl", "P_P" + AnalysisPin(option.MotorRecover1.Value == SwitchType.Enable ? option.MotorRecover1.OutputPin.Value : PinType.PA0).Item1 + "_Ctrl");
            // Output symbols come from the motor's OutputPin and, like the input symbols, use PA0
            // when the motor is disabled.
            collection.Add("P_MRCV1_OutData", "P_P" + AnalysisPin(option.MotorRecover1.Value == SwitchType.Enable ? option.MotorRecover1.OutputPin.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_MRCV1_Out", "C_Bit" + AnalysisPin(option.MotorRecover1.Value == SwitchType.Enable ? option.MotorRecover1.OutputPin.Value : PinType.PA0).Item2);

            // SETTING TIME
            collection.Add("D_MRCV1_Time", $"{TimeTypeConverter.Convert(option.MotorRecover1.Value == SwitchType.Enable || option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecoverTime.Value : TimeType.T400MS)}");

            // MOTOR2
            // OUTPUT TYPE
            collection.Add("D_MRCV2_Type", string.Format("{0}", option.MotorRecover2.Value != SwitchType.Enable ? (byte)0 : RecoverSignalTypeConverter.Convert(option.MotorRecover2.Signal.Value)));

            // INPUT
            collection.Add("P_MRCV2_InCtrl", "P_P" + AnalysisPin(option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecover2.InputPin.Value : PinType.PA0).Item1 + "_Ctrl");
            // Motor 2 repeats the motor 1 rules with its own enable switch, signal type and pins.
            collection.Add("P_MRCV2_InData", "P_P" + AnalysisPin(option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecover2.InputPin.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_MRCV2_In", "C_Bit" + AnalysisPin(option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecover2.InputPin.Value : PinType.PA0).Item2);

            // OUTPUT
            collection.Add("P_MRCV2_OutCtrl", "P_P" + AnalysisPin(option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecover2.OutputPin.Value : PinType.PA0).Item1 + "_Ctrl");
            // Motor 2 output symbols use its OutputPin, or PA0 when motor 2 is disabled.
            collection.Add("P_MRCV2_OutData", "P_P" + AnalysisPin(option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecover2.OutputPin.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_MRCV2_Out", "C_Bit" + AnalysisPin(option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecover2.OutputPin.Value : PinType.PA0).Item2);

            // SETTING TIME
            collection.Add("D_MRCV2_Time", $"{TimeTypeConverter.Convert(option.MotorRecover1.Value == SwitchType.Enable || option.MotorRecover2.Value == SwitchType.Enable ? option.MotorRecoverTime.Value : TimeType.T400MS)}");

            // Write to data.
            data = data.Replace("{#MOTOR_RECOVER_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生測試模式設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMTestModeSettings(ref string data, QSpeechProject project)
        {
            // Only the test-mode key's port and bit symbols are written here; the TestMode ON/OFF
            // flag itself comes from GeneraterASMProjectSettings.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // INPUT
            collection.Add("P_TSM_InCtrl", "P_P" + AnalysisPin(option.TestMode.Value == SwitchType.Enable ? option.TestMode.Key.Value : PinType.PA0).Item1 + "_Ctrl");
            // A disabled test mode still defines these symbols, built from PA0.
            collection.Add("P_TSM_InData", "P_P" + AnalysisPin(option.TestMode.Value == SwitchType.Enable ? option.TestMode.Key.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_TSM_In", "C_Bit" + AnalysisPin(option.TestMode.Value == SwitchType.Enable ? option.TestMode.Key.Value : PinType.PA0).Item2);

            // Write to data.
            data = data.Replace("{#TEST_MODE_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生音表亂數設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMRandomSettings(ref string data, QSpeechProject project)
        {
            // RAND_TblRandOKY1 follows the table-random option alone, unlike the project-level
            // Random flag, which the input pins' trigger functions can also turn on.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // MODE SWITCH
            collection.Add("RAND_TblRandOKY1", option.TableRandom.Value == SwitchType.Enable ? ON : OFF);
            // Written as OFF whatever the project holds.
            collection.Add("RAND_TblRandOKY2", OFF);

            // Write to data.
            data = data.Replace("{#RANDOM_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生一般按鍵觸發設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMKeyTriggerSettings(ref string data, QSpeechProject project)
        {
            // The key trigger level goes through OutputInitialTypeConverter, where High writes 0
            // and Low writes 1; a value outside that table writes 1.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // TRIGGER FLAG
            collection.Add("DKEY_KeyTrigger", $"{OutputInitialTypeConverter.Convert(option.KeyTrigger.Value)}");

            // Write to data.
            data = data.Replace("{#KEY TRIGGER_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生雙模切換選擇設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMModeSwitchSettings(ref string data, QSpeechProject project)
        {
            // Writes the port and bit of the mode switch key, or of PA0 when mode switch is
            // disabled; the ModeSwitch flag itself comes from GeneraterASMProjectSettings.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // INPUT
            collection.Add("P_MSW_InCtrl", "P_P" + AnalysisPin(option.ModeSwitch.Value == SwitchType.Enable ? option.ModeSwitch.Key.Value : PinType.PA0).Item1 + "_Ctrl");
            collection.Add("P_MSW_InData", "P_P" + AnalysisPin(option.ModeSwitch.Value == SwitchType.Enable ? option.ModeSwitch.Key.Value : PinType.PA0).Item1 + "_Data");
            collection.Add("C_MSW_In", "C_Bit" + AnalysisPin(option.ModeSwitch.Value == SwitchType.Enable ? option.ModeSwitch.Key.Value : PinType.PA0).Item2);

            // Write to data.
            data = data.Replace("{#MODE_SWITCH_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生MODE1設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMMode1Settings(ref string data, QSpeechProject project)
        {
            // POP loop and POP interrupt are ON only while power-on play is also enabled.
            // D_M1_PopSTC is 0 for Stc_A and 1 for Stc_B, and it falls back to Stc_A, that is 0,
            // when power-on play is off.
            var collection = new Dictionary<string, string>();
            // D_M1_PopStcNum writes the POP sentence value itself, and 0 when power-on play is
            // Disable or the value is negative. The OKY numbers are the key pin's Range plus one:
            // Range 0 gives 1 and Range 4 gives 5. A disabled OKY, a key pin that is missing or a
            // negative Range gives 0. Volume init, debounce and short debounce are written as the
            // fixed values 15, 12 and 2.
            var option = project.Option as NY4Option;
            // OKY numbers are looked up in this collection by the OKY key pin; ContainsKey guards
            // the indexer, so a missing pin yields 0 instead of throwing.
            var pins = OptionFactory.GetPins(project);

            // POP ### Power On Play
            collection.Add("M1_POP", option.PowerOnPlay.Value == SwitchType.Enable ? ON : OFF);

            // POP LOOP ### Power On Loop
            collection.Add("M1_PopLoop", option.PowerOnPlay.Value == SwitchType.Enable && option.PowerOnLoop.Value == SwitchType.Enable ? ON : OFF);

            // POP INTERRUPT ### Power On Play Interrupt
            collection.Add("M1_PopInt", option.PowerOnPlay.Value == SwitchType.Enable && option.POPInterrupt.Value == SwitchType.Enable ? ON : OFF);

            // POP STC ### Power On Sentence Table Category
            collection.Add("D_M1_PopSTC", $"{StepTableTypeConverter.Convert(option.PowerOnPlay.Value == SwitchType.Enable ? project.Sentences.POPSentence.SentenceType.Value : StepTableType.Stc_A)}");

            // POP STC NO ### Power On Sentence Table Number
            collection.Add("D_M1_PopStcNum", $"{(option.PowerOnPlay.Value == SwitchType.Disable || project.Sentences.POPSentence.Value < 0 ? 0 : project.Sentences.POPSentence.Value)}");

            // OKY1 STC NO ### OKY1 Sentence Table Number
            collection.Add("D_M1_StcNumOKY1", $"{(option.Oky1Select.Value == SwitchType.Enable && pins.ContainsKey(option.Oky1Select.Key.Value) && pins[option.Oky1Select.Key.Value].Range.Value >= 0 ? pins[option.Oky1Select.Key.Value].Range.Value + 1 : 0)}");

            // OKY2 STC NO ### OKY2 Sentence Table Number
            collection.Add("D_M1_StcNumOKY2", $"{(option.Oky2Select.Value == SwitchType.Enable && pins.ContainsKey(option.Oky2Select.Key.Value) && pins[option.Oky2Select.Key.Value].Range.Value >= 0 ? pins[option.Oky2Select.Key.Value].Range.Value + 1 : 0)}");

            // VOL INIT ### Volume Initial Setting
            collection.Add("D_M1_VolInit", "15");

            // Debounce Timer
            collection.Add("D_M1_DbTime", "12");

            // Short Debounce Timer
            collection.Add("D_M1_SDbTime", "2");

            // Write to data.
            data = data.Replace("{#MODE1_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生雙模輸出入設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        /// <param name="pinTypes">使用的腳位</param>
        /// <param name="key">寫入位置</param>
        private void GeneraterASMMode1ModeIOConfiguration(ref string data, QSpeechProject project, PinType[] pinTypes, string key)
        {
            // Writes 18 EQU lines per pin in pinTypes, each named D_M1 plus the pin description
            // plus a suffix, such as D_M1PA0_Used for a pin described as PA0. Build passes four
            // pins per call, so each placeholder receives 72 lines. StcNum is the pin's Range plus
            // one when the range is enabled and not negative, and 0 otherwise.
            var collection = new Dictionary<string, string>();
            // The option is read only for the OKY1 and OKY2 selections that decide each pin's
            // OkyFunc value.
            var option = project.Option as NY4Option;

            // A pin counts as used only when the project holds it and it is an NY4Pin. Otherwise
            // the else branch writes fixed values: unused, output, voice config, edge trigger,
            // continue-hold for hold and retrigger, OKY trigger function, every switch off, and
            // STC Stc_A with number 0. OkyFunc is computed from the options in both branches, so
            // an unused pin can still be marked 1 or 2. A pin listed twice in pinTypes repeats its
            // keys and makes Dictionary.Add throw ArgumentException.
            foreach (var pinType in pinTypes)
                if (project.Pins.ContainsKey(pinType) && project.Pins[pinType] is NY4Pin pin)
                {
                    // USED ### Used
                    collection.Add($"D_M1{pinType.GetDescription()}_Used", "1");

                    // IO ### I/O
                    collection.Add($"D_M1{pinType.GetDescription()}_IO", $"{PinIoModeTypeConverter.Convert(pin.IO.Value)}");

                    // CFG ### Output Cfg Select
                    collection.Add($"D_M1{pinType.GetDescription()}_Cfg", $"{PinOutputTypeConverter.Convert(pin.OutputOption.OutputType.Value)}");

                    // EL ### Toggle Mode Selection
                    collection.Add($"D_M1{pinType.GetDescription()}_TrigMode", $"{PinTriggerMode1Converter.Convert(pin.InputOption.TriggerMode.EL.Value)}");

                    // UH ### Hold Mode Setting
                    collection.Add($"D_M1{pinType.GetDescription()}_TrigHold", $"{PinTriggerMode2Converter.Convert(pin.InputOption.TriggerMode.UH.Value)}");

                    // RI ### Retrigger Selection
                    collection.Add($"D_M1{pinType.GetDescription()}_ReTrig", $"{PinTriggerMode3Converter.Convert(pin.InputOption.TriggerMode.RI.Value)}");

                    // TOGGLE ### Toggle Select
                    collection.Add($"D_M1{pinType.GetDescription()}_Toggle", $"{SwitchTypeConverter.Convert(pin.InputOption.Toggle.Value)}");

                    // SHORTDB ### Short debounce Function
                    collection.Add($"D_M1{pinType.GetDescription()}_ShortDb", $"{DebounceTypeConverter.Convert(pin.InputOption.Debounce.Value)}");

                    // SOUND CTL ### Sound Control Select
                    collection.Add($"D_M1{pinType.GetDescription()}_SoundCtrl", "0");

                    // STC ### Sentene
                    collection.Add($"D_M1{pinType.GetDescription()}_STC", $"{StepTableTypeConverter.Convert(pin.Range.Enabled ? pin.Range.SentenceType.Value : StepTableType.Stc_A)}");

                    // STC NO ### Sentene No.
                    collection.Add($"D_M1{pinType.GetDescription()}_StcNum", $"{(pin.Range.Enabled && pin.Range.Value >= 0 ? pin.Range.Value + 1 : 0)}");

                    // OKY Function ### OKY Function
                    collection.Add($"D_M1{pinType.GetDescription()}_OkyFunc", $"{OKYFunctionConverter.Convert(pinType, option.Oky1Select, option.Oky2Select)}");

                    // OKY Reset ### OKY Reset
                    collection.Add($"D_M1{pinType.GetDescription()}_OkyReset", $"{SwitchTypeConverter.Convert(pin.InputOption.Reset.Value)}");

                    // OKY Trigger ### OKY Trigger Modes
                    collection.Add($"D_M1{pinType.GetDescription()}_OkyTrig", $"{PinTriggerFuncitonConverter.Convert(pin.InputOption.TriggerFunction.Value)}");

                    // 連播 ### Sentence Sequeuntial
                    collection.Add($"D_M1{pinType.GetDescription()}_LvSqe", $"{SwitchTypeConverter.Convert(pin.InputOption.SentenceSeq.Value)}");

                    // Edge Loop ### Edge Loop
                    collection.Add($"D_M1{pinType.GetDescription()}_EdgeLoop", $"{SwitchTypeConverter.Convert(pin.InputOption.EdgeLoop.Value)}");

                    // Loop ON/OFF ### Loop On/Off
                    collection.Add($"D_M1{pinType.GetDescription()}_LoopOnOff\t", $"{SwitchTypeConverter.Convert(pin.InputOption.LoopOnOff.Value)}");

                    // Loop END ### Loop End
                    collection.Add($"D_M1{pinType.GetDescription()}_LoopEnd", $"{SwitchTypeConverter.Convert(pin.InputOption.LoopEnd.Value)}");
                }
                else
                {
                    // USED ### Used
                    collection.Add($"D_M1{pinType.GetDescription()}_Used", "0");

                    // IO ### I/O
                    collection.Add($"D_M1{pinType.GetDescription()}_IO", $"{PinIoModeTypeConverter.Convert(PinIoModeType.Output)}");

                    // CFG ### Output Cfg Select
                    collection.Add($"D_M1{pinType.GetDescription()}_Cfg", $"{PinOutputTypeConverter.Convert(PinOutputType.Voice)}");

                    // EL ### Toggle Mode Selection
                    collection.Add($"D_M1{pinType.GetDescription()}_TrigMode", $"{PinTriggerMode1Converter.Convert(PinTriggerMode1.Edge)}");

                    // UH ### Hold Mode Setting
                    collection.Add($"D_M1{pinType.GetDescription()}_TrigHold", $"{PinTriggerMode2Converter.Convert(PinTriggerMode2.ContinueHold)}");

                    // RI ### Retrigger Selection
                    collection.Add($"D_M1{pinType.GetDescription()}_ReTrig", $"{PinTriggerMode3Converter.Convert(PinTriggerMode3.ContinueHold)}");

                    // TOGGLE ### Toggle Select
                    collection.Add($"D_M1{pinType.GetDescription()}_Toggle", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // SHORTDB ### Short debounce Function
                    collection.Add($"D_M1{pinType.GetDescription()}_ShortDb", $"{DebounceTypeConverter.Convert(DebounceType.Disable)}");

                    // SOUND CTL ### Sound Control Select
                    collection.Add($"D_M1{pinType.GetDescription()}_SoundCtrl", "0");

                    // STC ### Sentene
                    collection.Add($"D_M1{pinType.GetDescription()}_STC", $"{StepTableTypeConverter.Convert(StepTableType.Stc_A)}");

                    // STC NO ### Sentene No.
                    collection.Add($"D_M1{pinType.GetDescription()}_StcNum", "0");

                    // OKY Function ### OKY Function
                    collection.Add($"D_M1{pinType.GetDescription()}_OkyFunc", $"{OKYFunctionConverter.Convert(pinType, option.Oky1Select, option.Oky2Select)}");

                    // OKY Reset ### OKY Reset
                    collection.Add($"D_M1{pinType.GetDescription()}_OkyReset", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // OKY Trigger ### OKY Trigger Modes
                    collection.Add($"D_M1{pinType.GetDescription()}_OkyTrig", $"{PinTriggerFuncitonConverter.Convert(PinTriggerFunciton.OKY)}");

                    // 連播 ### Sentence Sequeuntial
                    collection.Add($"D_M1{pinType.GetDescription()}_LvSqe", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // Edge Loop ### Edge Loop
                    collection.Add($"D_M1{pinType.GetDescription()}_EdgeLoop", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // Loop ON/OFF ### Loop On/Off
                    collection.Add($"D_M1{pinType.GetDescription()}_LoopOnOff\t", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // Loop END ### Loop End
                    collection.Add($"D_M1{pinType.GetDescription()}_LoopEnd", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");
                }

            // Write to data.
            data = data.Replace(key, string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生雙模輸出入設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        /// <param name="pinTypes">使用的腳位</param>
        /// <param name="key">寫入位置</param>
        private void GeneraterASMMode2ModeIOConfiguration(ref string data, QSpeechProject project, PinType[] pinTypes, string key)
        {
            // Uses the same 18-line layout as the mode 1 block with a D_M2 prefix. Trigger mode,
            // hold, retrigger, toggle, reset, trigger function, sequential play, loop settings and
            // the sentence number come from the pin's InputOption_2nd and Range_2nd. IO and output
            // config are shared with mode 1.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;

            // Unused or non-NY4 pins get the same fixed values as in the mode 1 block, and OkyFunc
            // again comes from the OKY selections.
            foreach (var pinType in pinTypes)
                if (project.Pins.ContainsKey(pinType) && project.Pins[pinType] is NY4Pin pin)
                {
                    // Used
                    collection.Add($"D_M2{pinType.GetDescription()}_Used", "1");

                    // IO
                    collection.Add($"D_M2{pinType.GetDescription()}_IO", $"{PinIoModeTypeConverter.Convert(pin.IO.Value)}");

                    // CFG
                    collection.Add($"D_M2{pinType.GetDescription()}_Cfg", $"{PinOutputTypeConverter.Convert(pin.OutputOption.OutputType.Value)}");

                    // EL
                    collection.Add($"D_M2{pinType.GetDescription()}_TrigMode", $"{PinTriggerMode1Converter.Convert(pin.InputOption_2nd.TriggerMode.EL.Value)}");

                    // UH
                    collection.Add($"D_M2{pinType.GetDescription()}_TrigHold", $"{PinTriggerMode2Converter.Convert(pin.InputOption_2nd.TriggerMode.UH.Value)}");

                    // RI
                    collection.Add($"D_M2{pinType.GetDescription()}_ReTrig", $"{PinTriggerMode3Converter.Convert(pin.InputOption_2nd.TriggerMode.RI.Value)}");

                    // TOGGLE
                    collection.Add($"D_M2{pinType.GetDescription()}_Toggle", $"{SwitchTypeConverter.Convert(pin.InputOption_2nd.Toggle.Value)}");

                    // SHORTDB
                    collection.Add($"D_M2{pinType.GetDescription()}_ShortDb", $"{DebounceTypeConverter.Convert(pin.InputOption.Debounce.Value)}");

                    // SOUND CTL
                    collection.Add($"D_M2{pinType.GetDescription()}_SoundCtrl", "0");

                    // STC
                    collection.Add($"D_M2{pinType.GetDescription()}_STC", $"{StepTableTypeConverter.Convert(pin.Range_2nd.Enabled ? pin.Range_2nd.SentenceType.Value : StepTableType.Stc_A)}");

                    // STC NO
                    collection.Add($"D_M2{pinType.GetDescription()}_StcNum", $"{(pin.Range_2nd.Enabled && pin.Range_2nd.Value >= 0 ? pin.Range_2nd.Value + 1 : 0)}");

                    // OKY Function ### OKY Function
                    collection.Add($"D_M2{pinType.GetDescription()}_OkyFunc", $"{OKYFunctionConverter.Convert(pinType, option.Oky1Select, option.Oky2Select)}");

                    // OKY Reset ### OKY Reset
                    collection.Add($"D_M2{pinType.GetDescription()}_OkyReset", $"{SwitchTypeConverter.Convert(pin.InputOption_2nd.Reset.Value)}");

                    // OKY Trigger ### OKY Trigger Modes
                    collection.Add($"D_M2{pinType.GetDescription()}_OkyTrig", $"{PinTriggerFuncitonConverter.Convert(pin.InputOption_2nd.TriggerFunction.Value)}");

                    // 連播 ### Sentence Sequeuntial
                    collection.Add($"D_M2{pinType.GetDescription()}_LvSqe", $"{SwitchTypeConverter.Convert(pin.InputOption_2nd.SentenceSeq.Value)}");

                    // Edge Loop ### Edge Loop
                    collection.Add($"D_M2{pinType.GetDescription()}_EdgeLoop", $"{SwitchTypeConverter.Convert(pin.InputOption_2nd.EdgeLoop.Value)}");

                    // Loop ON/OFF ### Loop On/Off
                    collection.Add($"D_M2{pinType.GetDescription()}_LoopOnOff\t", $"{SwitchTypeConverter.Convert(pin.InputOption_2nd.LoopOnOff.Value)}");

                    // Loop END ### Loop End
                    collection.Add($"D_M2{pinType.GetDescription()}_LoopEnd", $"{SwitchTypeConverter.Convert(pin.InputOption_2nd.LoopEnd.Value)}");
                }
                else
                {
                    // USED
                    collection.Add($"D_M2{pinType.GetDescription()}_Used", "0");

                    // IO
                    collection.Add($"D_M2{pinType.GetDescription()}_IO", $"{PinIoModeTypeConverter.Convert(PinIoModeType.Output)}");

                    // CFG
                    collection.Add($"D_M2{pinType.GetDescription()}_Cfg", $"{PinOutputTypeConverter.Convert(PinOutputType.Voice)}");

                    // EL
                    collection.Add($"D_M2{pinType.GetDescription()}_TrigMode", $"{PinTriggerMode1Converter.Convert(PinTriggerMode1.Edge)}");

                    // UH
                    collection.Add($"D_M2{pinType.GetDescription()}_TrigHold", $"{PinTriggerMode2Converter.Convert(PinTriggerMode2.ContinueHold)}");

                    // RI
                    collection.Add($"D_M2{pinType.GetDescription()}_ReTrig", $"{PinTriggerMode3Converter.Convert(PinTriggerMode3.ContinueHold)}");

                    // TOGGLE
                    collection.Add($"D_M2{pinType.GetDescription()}_Toggle", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // SHORTDB
                    collection.Add($"D_M2{pinType.GetDescription()}_ShortDb", $"{DebounceTypeConverter.Convert(DebounceType.Disable)}");

                    // SOUND CTL
                    collection.Add($"D_M2{pinType.GetDescription()}_SoundCtrl", "0");

                    // STC
                    collection.Add($"D_M2{pinType.GetDescription()}_STC", $"{StepTableTypeConverter.Convert(StepTableType.Stc_A)}");

                    // STC NO
                    collection.Add($"D_M2{pinType.GetDescription()}_StcNum", "0");

                    // OKY Function ### OKY Function
                    collection.Add($"D_M2{pinType.GetDescription()}_OkyFunc", $"{OKYFunctionConverter.Convert(pinType, option.Oky1Select, option.Oky2Select)}");

                    // OKY Reset ### OKY Reset
                    collection.Add($"D_M2{pinType.GetDescription()}_OkyReset", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // OKY Trigger ### OKY Trigger Modes
                    collection.Add($"D_M2{pinType.GetDescription()}_OkyTrig", $"{PinTriggerFuncitonConverter.Convert(PinTriggerFunciton.OKY)}");

                    // 連播 ### Sentence Sequeuntial
                    collection.Add($"D_M2{pinType.GetDescription()}_LvSqe", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // Edge Loop ### Edge Loop
                    collection.Add($"D_M2{pinType.GetDescription()}_EdgeLoop", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // Loop ON/OFF ### Loop On/Off
                    collection.Add($"D_M2{pinType.GetDescription()}_LoopOnOff\t", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");

                    // Loop END ### Loop End
                    collection.Add($"D_M2{pinType.GetDescription()}_LoopEnd", $"{SwitchTypeConverter.Convert(SwitchType.Disable)}");
                }

            // Write to data.
            data = data.Replace(key, string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生MODE2設定
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMMode2Settings(ref string data, QSpeechProject project)
        {
            // M2_POP is ON only when mode switch and second-mode power-on play are both enabled.
            // Loop and interrupt each need second-mode power-on play plus their own switch. The
            // POP table type and number come from Sentences_Page2, with the same Stc_A and 0
            // fallbacks as mode 1.
            var collection = new Dictionary<string, string>();
            var option = project.Option as NY4Option;
            // Mode 2 OKY numbers use the key pin's Range_2nd plus one, and give 0 for a disabled
            // OKY, a missing pin or a negative range; the fixed values 15, 12 and 2 match mode 1.
            var pins = OptionFactory.GetPins(project);

            // POP ### Power On Play
            collection.Add("M2_POP", option.ModeSwitch.Value == SwitchType.Enable && option.PowerOnPlay_2nd.Value == SwitchType.Enable ? ON : OFF);

            // POP LOOP ### Power On Loop
            collection.Add("M2_PopLoop", option.PowerOnPlay_2nd.Value == SwitchType.Enable && option.PowerOnLoop_2nd.Value == SwitchType.Enable ? ON : OFF);

            // POP INTERRUPT ### Power On Play Interrupt
            collection.Add("M2_PopInt", option.PowerOnPlay_2nd.Value == SwitchType.Enable && option.POPInterrupt_2nd.Value == SwitchType.Enable ? ON : OFF);

            // POP STC ### Power On Sentence Table Category
            collection.Add("D_M2_PopSTC", $"{StepTableTypeConverter.Convert(option.PowerOnPlay_2nd.Value == SwitchType.Enable ? project.Sentences_Page2.POPSentence.SentenceType.Value : StepTableType.Stc_A)}");

            // POP STC NO ### Power On Sentence Table Number
            collection.Add("D_M2_PopStcNum", $"{(option.PowerOnPlay_2nd.Value == SwitchType.Disable || project.Sentences_Page2.POPSentence.Value < 0 ? 0 : project.Sentences_Page2.POPSentence.Value)}");

            // OKY1 STC NO ### OKY1 Sentence Table Number
            collection.Add("D_M2_StcNumOKY1", $"{(option.Oky1Select.Value == SwitchType.Enable && pins.ContainsKey(option.Oky1Select.Key.Value) && pins[option.Oky1Select.Key.Value].Range_2nd.Value >= 0 ? pins[option.Oky1Select.Key.Value].Range_2nd.Value + 1 : 0)}");

            // OKY2 STC NO ### OKY2 Sentence Table Number
            collection.Add("D_M2_StcNumOKY2", $"{(option.Oky2Select.Value == SwitchType.Enable && pins.ContainsKey(option.Oky2Select.Key.Value) && pins[option.Oky2Select.Key.Value].Range_2nd.Value >= 0 ? pins[option.Oky2Select.Key.Value].Range_2nd.Value + 1 : 0)}");

            // VOL INIT ### Volume Initial Setting
            collection.Add("D_M2_VolInit", "15");

            // Debounce Timer
            collection.Add("D_M2_DbTime", "12");

            // Short Debounce Timer
            collection.Add("D_M2_SDbTime", "2");

            // Write to data.
            data = data.Replace("{#MODE2_SETTINGS}", string.Join("\n", collection.Select((list) => $"{TabAddress(list.Key, 20)}EQU\t\t{list.Value}")));
        }

        /// <summary>
        /// 產生指標檔
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="items">音表</param>
        /// <param name="mode">模式</param>
        /// <param name="key">寫入位置</param>
        private void GeneraterASMSentenceTablesIndex(ref string data, Dictionary<StepTableType, NY3StepTable> items, string mode, string key)
        {
            // Writes one address table per table type: a label, then two DW words for each
            // sentence-ending step, in table order.
            var sentenceTables = new List<string>();

            // Labels for both Stc_A and Stc_B are written even when a table is disabled; a
            // disabled table then has a label and no entries. items must hold both keys, or the
            // indexer throws KeyNotFoundException.
            foreach (var sentenceType in new[] { StepTableType.Stc_A, StepTableType.Stc_B })
            {
                // The label uses the enum name, so mode M1 with Stc_A gives T_M1Stc_A_AddrByIdx:.
                sentenceTables.Add($"T_{mode}{sentenceType}_AddrByIdx:");
                if (items[sentenceType].Enabled)
                {
                    // Only steps flagged IsEndStep add entries, so a sentence's position in this
                    // list follows the order its last step appears in the table.
                    foreach (var step in items[sentenceType].Where((step) => step.IsEndStep))
                    {
                        // SentenceNO is formatted to three digits, so sentence 7 of Stc_A in mode
                        // M1 refers to T_M1Stc_A_STC007, the label that GeneraterASMSentenceTables
                        // writes at that sentence's first step.
                        sentenceTables.Add($"\tDW (Low(T_{mode}{sentenceType}_STC{step.SentenceNO:D3}))");
                        // The Mid part of the same label address follows the Low part, so each
                        // sentence takes two words in the table.
                        sentenceTables.Add($"\tDW (Mid(T_{mode}{sentenceType}_STC{step.SentenceNO:D3}))");
                    }
                }
            }

            // Lines are joined with \n, the separator every block in this class uses.
            data = data.Replace(key, string.Join("\n", sentenceTables));
        }

        /// <summary>
        /// 產生表格
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterASMSentenceTables(ref string data, QSpeechProject project)
        {
            // Writes every sentence of both pages as a label followed by output and play-step
            // macro lines, ending each sentence with M_STC_End.
            var sentenceTables = new List<string>();
            // Keys M1 and M2 must match the mode strings that Build passes to
            // GeneraterASMSentenceTablesIndex, or the index entries name labels that are never
            // defined.
            var sentences = new Dictionary<string, Option_Sentence> { { "M1", project.Sentences }, { "M2", project.Sentences_Page2 } };

            // Only enabled tables and steps with a section are written; the page 1 tables come
            // first, then page 2, each in Stc_A then Stc_B order.
            foreach (var kvp in sentences)
                foreach (var sentenceType in (new[] { StepTableType.Stc_A, StepTableType.Stc_B }).Where(type => kvp.Value[type].Enabled))
                    foreach (var step in kvp.Value[sentenceType].Where(step => step.Section?.Value != null))
                    {
                        // The label is written only at the step whose SentenceIndex is 0, and the
                        // later steps of that sentence follow under it.
                        if (step.SentenceIndex == 0)
                            sentenceTables.Add($"T_{kvp.Key}{sentenceType}_STC{step.SentenceNO:D3}:");

                        // The comment line in the output numbers steps from 1, so SentenceIndex 0
                        // appears as step 1.
                        sentenceTables.Add($";\tSentence{step.SentenceNO:D3} step {step.SentenceIndex + 1}");
                        // Port A output codes for PA0 to PA3 in that order. If PA0 carries the
                        // 1.5Hz sink signal and PA3 a QIO signal outside the code table, the line
                        // reads P_PortA, 4, 0, 0, 15.
                        sentenceTables.Add($"\t\t{TabAddress("M_STC_Output", 16)}\tP_PortA, {string.Join(", ", GeneraterASMOutputSignal(project, step.OutputSignal, new[] { PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3 }))}");
                        // Port B codes come from PB0 to PB3 in the same way; the step lines carry
                        // no output codes for ports C and D.
                        sentenceTables.Add($"\t\t{TabAddress("M_STC_Output", 16)}\tP_PortB, {string.Join(", ", GeneraterASMOutputSignal(project, step.OutputSignal, new[] { PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3 }))}");

                        // Mute length in play counts: (Mute + BaseMute) times 1000, divided by the
                        // play speed and rounded up. With a sum of 9 at speed 1000 this is 9000.
                        // It is computed for every step but used only for mute steps. A speed of
                        // zero makes the quotient non-finite and Convert.ToInt32 throws
                        // OverflowException.
                        var total = Convert.ToInt32(Math.Ceiling(((step.Section.Value.Mute.Value + step.Section.Value.BaseMute) * 1000d) / (int)step.PlaySpeed.Value));

                        // 靜音大於4095
                        if (step.Section.Value.SectionType == SectionType.Mute && total > 4095)
                            sentenceTables.Add($"\t\tfor max_mute_count = 1 to {total / 4095}");

                        // A single mute step holds at most 4095. Continuing the example, 9000
                        // gives a loop from 1 to 2 (9000 / 4095) around one step of 4095, then,
                        // after endfor, a step of 810 (9000 % 4095). A total of 8190 gives the
                        // loop and no remainder step, and 3000 gives one plain step of 3000. Voice
                        // steps instead play L_SPH_ plus the section index at the step's speed.
                        if (step.Section.Value.SectionType == SectionType.Mute)
                            sentenceTables.Add($"\t\t{TabAddress("M_STC_PlayStep", 16)}\t0, {(total > 4095 ? 4095 : total)}, 0");
                        else
                            sentenceTables.Add($"\t\t{TabAddress("M_STC_PlayStep", 16)}\t{$"L_SPH_{step.Section.Value.Index}"}, {(int)step.PlaySpeed.Value}, 0");

                        // 靜音大於4095
                        if (step.Section.Value.SectionType == SectionType.Mute && total > 4095)
                        {
                            // endfor closes the loop opened before the play step and is written
                            // only under the same mute-and-over-4095 test, so the loop lines
                            // always come in pairs.
                            sentenceTables.Add($"\t\tendfor");

                            // A remainder of zero means the loop already covered the whole count,
                            // so no extra step is written.
                            if (total % 4095 != 0)
                                sentenceTables.Add($"\t\t{TabAddress("M_STC_PlayStep", 16)}\t0, {total % 4095}, 0");
                        }

                        // M_STC_End follows the step flagged IsEndStep, closing the sentence whose
                        // label the index table points at.
                        if (step.IsEndStep)
                            sentenceTables.Add($"\t\tM_STC_End");
                    }

            // Replaces {#SENTENCE_TABLES} with all sentences of both pages as one block.
            data = data.Replace("{#SENTENCE_TABLES}", string.Join("\n", sentenceTables));
        }

        /// <summary>
        /// 產生語音檔案
        /// </summary>
        /// <param name="data">Bin檔資料區</param>
        /// <param name="project">專案</param>
        private void GeneraterAsmVoiceFiles(ref string data, QSpeechProject project)
        {
            // Each voice section gets a label and an #includata line. The labels use the same
            // L_SPH_ plus Index form as the play steps, so any section index a step uses must
            // appear in this list.
            var voiceFiles = new List<string>();
            foreach (var section in project.VoiceSection.Items)
            {
                // Labels follow the order of project.VoiceSection.Items; duplicate indexes would
                // produce duplicate labels.
                voiceFiles.Add($"L_SPH_{section.Index}:");
                // The included file name is the label with the Nyi extension added by
                // CombineExtension.
                voiceFiles.Add($"\t\t#includata \"{$"L_SPH_{section.Index}".CombineExtension(FileType.Nyi)}\"");
            }

            // With no voice sections the placeholder is replaced by an empty string.
            data = data.Replace("{#VOICE_FILES}", string.Join("\n", voiceFiles));
        }

        /// <summary>
        /// 產生輸出訊號
        /// </summary>
        /// <param name="project">專案</param>
        /// <param name="outputSignals">輸出腳位</param>
        /// <param name="pinTypes">使用的腳位</param>
        /// <returns>產生的資料表</returns>
        private static List<string> GeneraterASMOutputSignal(QSpeechProject project, Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> outputSignals, PinType[] pinTypes)
        {
            // Fixed codes for the known signals: None is 0, the flash-dynamic 1/4, 1/2 and 3/4
            // signals are 1 to 3, the four sink frequencies are 4 to 7, busy low and high are 8
            // and 9, and the low and high stop pulses are 10 and 11.
            var collection = new Dictionary<StepOutputSignalType, string>
            {
                { StepOutputSignalType.None, "0" },
                { StepOutputSignalType.LED_FlashDynamic_Signal_14, "1" },
                { StepOutputSignalType.LED_FlashDynamic_Signal_12, "2" },
                { StepOutputSignalType.LED_FlashDynamic_Signal_34, "3" },
                { StepOutputSignalType.LED_SinkSignal_15, "4" },
                { StepOutputSignalType.LED_SinkSignal_30, "5" },
                { StepOutputSignalType.LED_SinkSignal_60, "6" },
                { StepOutputSignalType.LED_SinkSignal_120, "7" },
                { StepOutputSignalType.Busy_LowActive, "8" },
                { StepOutputSignalType.Busy_HighActive, "9" },
                { StepOutputSignalType.Stop_LowPulse, "10" },
                { StepOutputSignalType.Stop_HighPulse, "11" }
            };
            var option = project.Option as NY4Option;
            // The chip's QIO signal list; a signal that is in this list and not in the code table
            // above is written as 15.
            var qio_signals = ChipFactory.QIO_SIGNAL(project);

            var result = new List<string>();
            // Gives one code per pin, in pinTypes order. A pin with no entry, or with a disabled
            // entry, gets 0. A signal in the table gets its table code, and a QIO signal gets 15.
            // Anything else gets 0. The table is checked first, so a signal that appears in both
            // gets its table code.
            foreach (var pin in pinTypes)
                if (!outputSignals.ContainsKey(pin) || !outputSignals[pin].Enabled)
                    result.Add("0");
                else if (collection.ContainsKey(outputSignals[pin].Value))
                    result.Add(collection[outputSignals[pin].Value]);
                else if (qio_signals.Any(type => type == outputSignals[pin].Value))
                    result.Add("15");
                else
                    result.Add("0");
            // Always holds as many items as pinTypes, since every branch adds exactly one code, so
            // each M_STC_Output line carries four codes.
            return result;
        }

        /// <summary>
        /// 增加地址編排
        /// </summary>
        /// <param name="data">資料</param>
        /// <returns>判定結果</returns>
        private static string TabAddress(string data, int offset)
        {
            var result = data;
            // Pads with spaces on the right up to offset characters. Speech, 6 characters long,
            // gains 14 spaces at offset 20. A string already at or beyond the offset comes back
            // unchanged, so the EQU after a long key starts later in its line.
            while (result.Length < offset)
                result = $"{result} ";
            return result;
        }

        /// <summary>
        /// 分析腳位
        /// </summary>
        /// <param name="pin">腳位</param>
        /// <returns>分析結果</returns>
        private static Tuple<string, string> AnalysisPin(PinType pin)
        {
            // Expects a description made of P, one capital letter and one digit; a description of
            // PB3 gives the pair (B, 3).
            var regex = new Regex(@"^P([A-Z])(\d)$");
            // Only the enum's description text is inspected, not the enum value.
            var value = pin.GetDescription();
            var match = regex.Match(value);
            if (match.Success)
                return Tuple.Create(match.Groups[1].Value, match.Groups[2].Value);
            // A description that does not match, such as one with two digits after the letter,
            // falls back to (A, 0), the same result as a pin described as PA0.
            return Tuple.Create("A", "0");
        }

        /// <summary>
        /// 依據規則檢查專案
        /// </summary>
        /// <param name="project">專案</param>
        public void CheckProjectForBuild(QSpeechProject project)
        {
            // Rules are checked in order, and the first failure throws an Exception carrying
            // MessageFactory's text, so later rules are not reached. An empty or whitespace client
            // name fails first. Only page 1 tables are checked for counts and missing sections.
            // After that, with mode switch enabled, an enabled page 2 Stc_A or Stc_B table with no
            // sentences throws E0051.
            var option = project.Option as NY4Option;
            // Project Client Name
            if (project.Info.Client.Value.Trim() == string.Empty)
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009));

            // Sentence
            foreach (var sentenceTable in project.Sentences.Items.Where((stepTable) => stepTable.Value.Enabled))
            {
                // A sentence count above the table's maximum throws E0052, with the maximum in the
                // message.
                if (sentenceTable.Value.SentenceCount > sentenceTable.Value.MaxSentenceCount)
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, $"{sentenceTable.Value.MaxSentenceCount}"));

                // Each sentence is a collection of steps checked against the table's step limit;
                // more than MaxStepCount steps throws E0053.
                foreach (var sentence in sentenceTable.Value.SentenceCollection)
                {
                    if (sentence.Count > sentenceTable.Value.MaxStepCount)
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, $"{sentenceTable.Value.MaxStepCount}"));

                    // The first step without a section throws W0006, with the table's option text
                    // and the step index formatted to three digits, such as 004.
                    foreach (var step in sentence.Where((step) => step.Section.Value == null))
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText(project.Chip.ICSeries, sentenceTable.Key), $"{step.StepIndex:D3}"));
                }
            }

            // 雙模模式下檢查X4
            if (project.Sentences_Page2[StepTableType.Stc_A].Enabled && project.Sentences_Page2[StepTableType.Stc_A].SentenceCount < 1 && option.ModeSwitch.Value == SwitchType.Enable)
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0051));

            // 雙模模式下檢查X5
            if (project.Sentences_Page2[StepTableType.Stc_B].Enabled && project.Sentences_Page2[StepTableType.Stc_B].SentenceCount < 1 && option.ModeSwitch.Value == SwitchType.Enable)
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0051));
        }

        /// <summary>
        /// 建立設定檔
        /// </summary>
        /// <param name="project">專案</param>
        /// <returns>設定檔</returns>
        public AbstractConfigureFile BuildConfigure(QSpeechProject project)
        {
            //辨認確認可用
            var content = MaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text) as IxbeZoMaskRom;
            // 基本設定
            var option = project.Option as NY4Option;

            // Hardware options are filled only when the chip body is an IxbeZoMaskRom and the
            // option is an NY4Option.
            if (content != null && option != null)
            {
                // VDD Voltage Select
                content.VddVoltage = VoltageTypeConverter.Convert(option.VDD.Value);

                // PWM Drive Capability Select
                content.PwmCurrent = PWMTypeConverter.Convert(option.PWM.Value);

                // PWM Sound Quality Optimization
                content.PwmHighQuality = QualityTypeConverter.Convert(option.PWMSoundQuality.Value);

                // Audio Output Type
                content.AudioOutputToBuzzer = SwitchTypeConverter.Convert(option.AudioOutputToBuzzer.Value) == 0 ? OptionSwitch.Disable : OptionSwitch.Enable;

                // Pin Assignment
                foreach (var pinItem in content.Pins.OfType<IxbeZoMicronPin>())
                {
                    // Pins of other types are skipped by OfType. Pull-up starts as Enable for each
                    // chip pin. PullHighR is set for every pin from the project-wide resistor
                    // option. PB0 alone becomes the reset pin when Reset is enabled.
                    var optionPullUp = OptionSwitch.Enable;

                    // Matches project pins by comparing the description with port plus number, so
                    // MicronPort PB with Feet 0 matches a description of PB0. A pull-low input
                    // switches pull-up to Disable, and the scan stops at the first matching pin
                    // that is not pull-low, which keeps the value set so far.
                    foreach (NY4Pin pin in project.Pins.Where(item => item.Key.GetDescription() == $"{pinItem.Port}{pinItem.Feet}").Select(item => item.Value as NY4Pin).Where(item => item != null))
                        if (pin.InputOption.InputType.Value == PinInputType.PullLowInput)
                            optionPullUp = OptionSwitch.Disable;
                        else
                            break;

                    // Pull Up
                    pinItem.PullHigh = optionPullUp;

                    // Pull Up Resistor
                    pinItem.PullHighR = ResistanceTypeConverter.Convert(option.PullHighResistor.Value);

                    // Reset Pin Type
                    if (option.Reset.Value == SwitchType.Enable && pinItem.Port == MicronPort.PB && pinItem.Feet == 0)
                        pinItem.Type = MicronPinType.ResetFlashON;
                }
            }

            // Builds the configure file from the chip body's Id and the block data that
            // ConfigBlockConverter produces from the body, including the option and pin changes
            // made above.
            return new IxbeZoConfigureFile(content.Id, ConfigBlockConverter.ConvertFrom(content));
        }

        #region TypeConverter
        /// <summary>
        /// Maps VolumeType L0 to L15 onto the bytes 0 to 15 and back. Every converter below follows
        /// this same pattern of a forward table with a default for unknown input.
        /// </summary>
        protected internal static class VolumeTypeConverter
        {
            /// <summary>
            /// Fallback for both directions: an unknown level writes 0, and an unknown byte reads
            /// as L0.
            /// </summary>
            private static VolumeType DEFAULT_VALUE { get { return VolumeType.L0; } }

            /// <summary>
            /// Values are unique, so the reverse lookup has exactly one answer per byte from 0 to
            /// 15.
            /// </summary>
            private static readonly Dictionary<VolumeType, byte> COLLECTION = new Dictionary<VolumeType, byte>
            {
                {VolumeType.L0, 0},
                {VolumeType.L1, 1},
                {VolumeType.L2, 2},
                {VolumeType.L3, 3},
                {VolumeType.L4, 4},
                {VolumeType.L5, 5},
                {VolumeType.L6, 6},
                {VolumeType.L7, 7},
                {VolumeType.L8, 8},
                {VolumeType.L9, 9},
                {VolumeType.L10, 10},
                {VolumeType.L11, 11},
                {VolumeType.L12, 12},
                {VolumeType.L13, 13},
                {VolumeType.L14, 14},
                {VolumeType.L15, 15}
            };

            internal static byte Convert(VolumeType value)
            {
                // An unknown enum value is replaced by DEFAULT_VALUE before the lookup, and the
                // default is itself a key, so this never throws KeyNotFoundException.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static VolumeType Convert(byte value)
            {
                // ContainsValue lets an unmatched byte skip the scan and return the default, so 16
                // reads as L0; a matched byte returns the first key holding it.
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Signal_S1 to Signal_S3 map to 1 to 3. 0 is not in the table, so Convert((byte)0) reads
        /// back as Signal_S1, while the motor writer writes 0 for a disabled motor without passing
        /// through this class.
        /// </summary>
        protected internal static class RecoverSignalTypeConverter
        {
            private static RecoverSignalType DEFAULT_VALUE { get { return RecoverSignalType.Signal_S1; } }

            private static readonly Dictionary<RecoverSignalType, byte> COLLECTION = new Dictionary<RecoverSignalType, byte>
            {
                {RecoverSignalType.Signal_S1, 1},
                {RecoverSignalType.Signal_S2, 2},
                {RecoverSignalType.Signal_S3, 3},
            };

            internal static byte Convert(RecoverSignalType value)
            {
                // An unknown signal type writes 1, the same byte as Signal_S1.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static RecoverSignalType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Stc_A is 0 and Stc_B is 1; any other value writes 0, the same byte that disabled
        /// power-on play and unused pins write.
        /// </summary>
        protected internal static class StepTableTypeConverter
        {
            private static StepTableType DEFAULT_VALUE { get { return StepTableType.Stc_A; } }

            private static readonly Dictionary<StepTableType, byte> COLLECTION = new Dictionary<StepTableType, byte>
            {
                {StepTableType.Stc_A, 0},
                {StepTableType.Stc_B, 1},
            };

            internal static byte Convert(StepTableType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static StepTableType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Output is 0 and Input is 1, and an unknown IO mode writes 1 as an input; unused pins
        /// explicitly pass Output and so write 0.
        /// </summary>
        protected internal static class PinIoModeTypeConverter
        {
            private static PinIoModeType DEFAULT_VALUE { get { return PinIoModeType.Input; } }

            private static readonly Dictionary<PinIoModeType, byte> COLLECTION = new Dictionary<PinIoModeType, byte>
            {
                {PinIoModeType.Output, 0},
                {PinIoModeType.Input, 1},
            };

            internal static byte Convert(PinIoModeType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinIoModeType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Voice is 0 and Output is 1; unknown values, and the fixed config of unused pins, both
        /// write 0 as Voice.
        /// </summary>
        protected internal static class PinOutputTypeConverter
        {
            private static PinOutputType DEFAULT_VALUE { get { return PinOutputType.Voice; } }

            private static readonly Dictionary<PinOutputType, byte> COLLECTION = new Dictionary<PinOutputType, byte>
            {
                {PinOutputType.Voice, 0},
                {PinOutputType.Output, 1},
            };

            internal static byte Convert(PinOutputType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinOutputType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Logic is 0 and Edge is 1; the default is Logic, while unused pins explicitly pass Edge
        /// and write 1.
        /// </summary>
        protected internal static class PinTriggerMode1Converter
        {
            private static PinTriggerMode1 DEFAULT_VALUE { get { return PinTriggerMode1.Logic; } }

            private static readonly Dictionary<PinTriggerMode1, byte> COLLECTION = new Dictionary<PinTriggerMode1, byte>
            {
                {PinTriggerMode1.Logic, 0},
                {PinTriggerMode1.Edge, 1},
            };

            internal static byte Convert(PinTriggerMode1 value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinTriggerMode1 Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Latch is 0 and ContinueHold is 1; an unknown hold mode writes 0 as Latch.
        /// </summary>
        protected internal static class PinTriggerMode2Converter
        {
            private static PinTriggerMode2 DEFAULT_VALUE { get { return PinTriggerMode2.Latch; } }

            private static readonly Dictionary<PinTriggerMode2, byte> COLLECTION = new Dictionary<PinTriggerMode2, byte>
            {
                {PinTriggerMode2.Latch, 0},
                {PinTriggerMode2.ContinueHold, 1},
            };

            internal static byte Convert(PinTriggerMode2 value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinTriggerMode2 Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Ignore is 0 and ContinueHold is 1; an unknown retrigger mode writes 0 as Ignore.
        /// </summary>
        protected internal static class PinTriggerMode3Converter
        {
            private static PinTriggerMode3 DEFAULT_VALUE { get { return PinTriggerMode3.Ignore; } }

            private static readonly Dictionary<PinTriggerMode3, byte> COLLECTION = new Dictionary<PinTriggerMode3, byte>
            {
                {PinTriggerMode3.Ignore, 0},
                {PinTriggerMode3.ContinueHold, 1},
            };

            internal static byte Convert(PinTriggerMode3 value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinTriggerMode3 Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Disable is 0 and Enable is 1. Because the default is Enable, an unrecognised switch
        /// writes 1 and an unrecognised byte reads as Enable. BuildConfigure treats 0 as Disable
        /// for the buzzer option.
        /// </summary>
        protected internal static class SwitchTypeConverter
        {
            private static SwitchType DEFAULT_VALUE { get { return SwitchType.Enable; } }

            private static readonly Dictionary<SwitchType, byte> COLLECTION = new Dictionary<SwitchType, byte>
            {
                {SwitchType.Disable, 0},
                {SwitchType.Enable, 1}
            };

            internal static byte Convert(SwitchType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static SwitchType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Disable is 0 and Enable is 1; unlike SwitchTypeConverter, unknown input here falls back
        /// to Disable and writes 0.
        /// </summary>
        protected internal static class DebounceTypeConverter
        {
            private static DebounceType DEFAULT_VALUE { get { return DebounceType.Disable; } }

            private static readonly Dictionary<DebounceType, byte> COLLECTION = new Dictionary<DebounceType, byte>
            {
                {DebounceType.Disable, 0},
                {DebounceType.Enable, 1}
            };

            internal static byte Convert(DebounceType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static DebounceType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Returns 2 when the pin is OKY2's key, 1 when it is OKY1's key, and 0 otherwise. OKY2 is
        /// tested first, so a pin chosen for both gets 2. A selection that is not enabled never
        /// matches, whatever its key.
        /// </summary>
        protected internal static class OKYFunctionConverter
        {
            internal static byte Convert(PinType value, ListRuleOption_Toggle<SwitchType> oky1, ListRuleOption_Toggle<SwitchType> oky2)
            {
                if (oky2.Value == SwitchType.Enable && oky2.Key.Value == value)
                    return 2;
                if (oky1.Value == SwitchType.Enable && oky1.Key.Value == value)
                    return 1;
                return 0;
            }
        }
        /// <summary>
        /// Normal is 0 and OKY is 1; an unknown trigger function writes 0 as Normal, while unused
        /// pins explicitly write OKY, 1.
        /// </summary>
        protected internal static class PinTriggerFuncitonConverter
        {
            private static PinTriggerFunciton DEFAULT_VALUE { get { return PinTriggerFunciton.Normal; } }

            private static readonly Dictionary<PinTriggerFunciton, byte> COLLECTION = new Dictionary<PinTriggerFunciton, byte>
            {
                {PinTriggerFunciton.Normal, 0},
                {PinTriggerFunciton.OKY, 1}
            };

            internal static byte Convert(PinTriggerFunciton value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinTriggerFunciton Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// High writes 0 and Low writes 1; the default is Low, so an unknown level writes 1 and an
        /// unknown byte reads as Low.
        /// </summary>
        protected internal static class OutputInitialTypeConverter
        {
            private static OutputInitialType DEFAULT_VALUE { get { return OutputInitialType.Low; } }

            private static readonly Dictionary<OutputInitialType, byte> COLLECTION = new Dictionary<OutputInitialType, byte>
            {
                {OutputInitialType.High, 0},
                {OutputInitialType.Low, 1}
            };

            internal static byte Convert(OutputInitialType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static OutputInitialType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// T400MS to T700MS write 4 to 7; an unknown time writes 4, the same byte the motor
        /// generator uses when both motors are off.
        /// </summary>
        protected internal static class TimeTypeConverter
        {
            private static TimeType DEFAULT_VALUE { get { return TimeType.T400MS; } }

            private static readonly Dictionary<TimeType, byte> COLLECTION = new Dictionary<TimeType, byte>
            {
                {TimeType.T400MS, 4},
                {TimeType.T500MS, 5},
                {TimeType.T600MS, 6},
                {TimeType.T700MS, 7}
            };

            internal static byte Convert(TimeType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static TimeType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Maps onto the chip's VddVoltage enum instead of a byte; an unknown value gives
        /// ThreePointThreeVolts.
        /// </summary>
        protected internal static class VoltageTypeConverter
        {
            private static VoltageType DEFAULT_VALUE { get { return VoltageType.ThreePointThreeVolts; } }

            private static readonly Dictionary<VoltageType, VddVoltage> COLLECTION = new Dictionary<VoltageType, VddVoltage>
            {
                {VoltageType.FiveVolts, VddVoltage.FiveVolts},
                {VoltageType.ThreePointThreeVolts, VddVoltage.ThreePointThreeVolts}
            };

            internal static VddVoltage Convert(VoltageType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static VoltageType Convert(VddVoltage value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// High maps to HighCurrent, Quality to NormalCurrent and Low to HalfCurrent; unknown
        /// values give NormalCurrent, and an unknown current reads back as Quality.
        /// </summary>
        protected internal static class PWMTypeConverter
        {
            private static PWMTypes DEFAULT_VALUE { get { return PWMTypes.Quality; } }

            private static readonly Dictionary<PWMTypes, PwmCurrent> COLLECTION = new Dictionary<PWMTypes, PwmCurrent>
            {
                {PWMTypes.High, PwmCurrent.HighCurrent},
                {PWMTypes.Quality, PwmCurrent.NormalCurrent},
                {PWMTypes.Low, PwmCurrent.HalfCurrent}
            };

            internal static PwmCurrent Convert(PWMTypes value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PWMTypes Convert(PwmCurrent value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// Normal maps to OptionSwitch.Disable and High to OptionSwitch.Enable, which sets
        /// PwmHighQuality on the chip body; unknown values give Disable.
        /// </summary>
        protected internal static class QualityTypeConverter
        {
            private static QualityType DEFAULT_VALUE { get { return QualityType.Normal; } }

            private static readonly Dictionary<QualityType, OptionSwitch> COLLECTION = new Dictionary<QualityType, OptionSwitch>
            {
                {QualityType.Normal, OptionSwitch.Disable},
                {QualityType.High, OptionSwitch.Enable}
            };

            internal static OptionSwitch Convert(QualityType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static QualityType Convert(OptionSwitch value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }
        /// <summary>
        /// K1200 and K100 map onto the PullHighR values of the same names, and unknown values give
        /// K1200; BuildConfigure applies the result to every chip pin alike.
        /// </summary>
        protected internal static class ResistanceTypeConverter
        {
            private static ResistanceType DEFAULT_VALUE { get { return ResistanceType.K1200; } }

            private static readonly Dictionary<ResistanceType, PullHighR> COLLECTION = new Dictionary<ResistanceType, PullHighR>
            {
                {ResistanceType.K1200 , PullHighR.K1200},
                {ResistanceType.K100 , PullHighR.K100}
            };

            internal static PullHighR Convert(ResistanceType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static ResistanceType Convert(PullHighR value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                return DEFAULT_VALUE;
            }

        }

        #endregion
    }
}
