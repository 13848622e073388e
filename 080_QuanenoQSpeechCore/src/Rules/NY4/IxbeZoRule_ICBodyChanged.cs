/*
 * Brings a project in line with a newly chosen IC body. The ROM and program ROM sizes come from
 * the body, and the output-signal rules run for every pin on both sentence pages. The enabled pin
 * count is then compared with the number of pins the body supports. On a mismatch, each NY4 pin's
 * enabled flag is set from the supported list and the option rules are reapplied. When fewer pins
 * are supported than were enabled, most options are also forced off and step outputs on disabled
 * pins are cleared.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using System;
using System.Linq;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class IxbeZoRule_ICBodyChanged : AbstractRule<ICBody>
    {
        public IxbeZoRule_ICBodyChanged(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            // The recommended ROM size is written both as the recommendation and as the active ROM
            // size, which replaces any size chosen earlier.
            var 推薦ROM大小需求_編碼適應力 = IxbeZoRule.ROMS.GetROMSize(Value, true);
            Project.Chip.RecommedIC_RomSize = 推薦ROM大小需求_編碼適應力;
            Project.Chip.RomSize = 推薦ROM大小需求_編碼適應力;

            Project.Chip.ProgramRomSize = ChipFactory.GetProgramROMSize(Value); // 程式ROM
            // Holds the pin keys the new body supports, looked up by the body's description text;
            // only its length and its membership are used below.
            var 當前型號支援Pin清單 = ChipFactory.DisplayPins(Project, Value.GetDescription());

            // Counts the pins enabled before this change. For example, a body listing 8 pins with
            // 10 enabled enters both blocks below, while one listing 12 with 10 enabled enters
            // only the first.
            var 原本指定型號與官方不符合的Pin數量 = Project.Pins.Where(pin => pin.Value.Enabled).Count();

            var option = Project.Option as NY4Option;
            // A project whose option is not NY4Option stops here, after the ROM sizes above have
            // already been written.
            if (option == null) throw new Exception("option to NY4 error!!");

            IxbeZoRule.OPTION_ResetRule(Value, option);

            // Output signals are re-evaluated for every pin on both pages, whether or not the pin
            // count changed.
            foreach (var pin in Project.Pins.Select(pin => pin.Value as NY4Pin))
            {
                IxbeZoRule.OutputSignalRule(Project.Sentences, option, pin, Project);
                IxbeZoRule.OutputSignalRule(Project.Sentences_Page2, option, pin, Project);
            }

            // Runs only when the supported count differs from the enabled count; equal counts
            // leave pin flags and the remaining options as they are.
            if (當前型號支援Pin清單.Length != 原本指定型號與官方不符合的Pin數量)
            {
                foreach (var pair in Project.Pins)
                {
                    var projectPin = pair.Value as NY4Pin;
                    if (projectPin != null)
                    {
                        // Pins that are not NY4Pin keep their flag; for the rest, membership in
                        // the supported list decides it, so supported pins that were disabled come
                        // back on.
                        projectPin.Enabled = 當前型號支援Pin清單.Contains(pair.Key);
                    }
                }

                // Reset全部的Option
                IxbeZoRule.OPTION_MotorRecover1Rule(Project.Chip.Value, option);
                IxbeZoRule.OPTION_MotorRecover2Rule(Project.Chip.Value, option);
                // The two motor-recover rules above are given Project.Chip.Value, while these
                // rules are given the new body Value.
                IxbeZoRule.OPTION_Oky1SelectRule(Value, option);
                IxbeZoRule.OPTION_Oky2SelectRule(Value, option);
                IxbeZoRule.OPTION_ModeSwitchRule(Value, option);
                IxbeZoRule.OPTION_PauseResumeRule(Value, option);
                IxbeZoRule.OPTION_TestModeRule(Value, option);
                IxbeZoRule.OPTION_ResetRule(Value, option);
                IxbeZoRule.OPTION_VolumeSelectRule(Value, option);

                // A shrinking pin set also forces the matrix features off, disables the listed
                // switches and moves keys and motor-recover pins to fixed pins.
                if (當前型號支援Pin清單.Length < 原本指定型號與官方不符合的Pin數量)
                {
                    option.MatrixCombination.Enabled = false;
                    option.MatrixGnd.Enabled = false;
                    option.MatrixGnd.Value = SwitchType.Disable;
                    option.MatrixCombination.Value = MatrixCombinationType.None;
                    option.MotorRecover1.Value = SwitchType.Disable;
                    option.MotorRecover2.Value = SwitchType.Disable;
                    option.Oky1Select.Value = SwitchType.Disable;
                    option.Oky2Select.Value = SwitchType.Disable;
                    option.Reset.Value = SwitchType.Disable;
                    option.TestMode.Value = SwitchType.Disable;
                    option.PackageTest.Value = SwitchType.Disable;
                    option.ModeSwitch.Value = SwitchType.Disable;
                    option.PowerOnPlay.Value = SwitchType.Disable;
                    option.PowerOnPlay_2nd.Value = SwitchType.Disable;
                    option.PowerOnLoop.Value = SwitchType.Disable;
                    option.PowerOnLoop_2nd.Value = SwitchType.Disable;
                    option.POPInterrupt.Value = SwitchType.Disable;
                    option.POPInterrupt_2nd.Value = SwitchType.Disable;
                    option.TableRandom.Value = SwitchType.Disable;
                    option.PauseResume.Value = SwitchType.Disable;
                    option.VolumeSelect.Value = SwitchType.Disable;
                    option.VolumeSelect.Key.Value = PinType.P51_1;
                    option.TestMode.Key.Value = PinType.P51_1;
                    option.PauseResume.Key.Value = PinType.P51_1;
                    option.ModeSwitch.Key.Value = PinType.P47;
                    option.MotorRecover2.InputPin.Value = PinType.P48;
                    option.MotorRecover2.OutputPin.Value = PinType.P50;
                    option.MotorRecover1.InputPin.Value = PinType.P51_1;
                    option.MotorRecover1.OutputPin.Value = PinType.P47;
                    option.Oky2Select.Key.Value = PinType.P48;
                    option.Oky1Select.Key.Value = PinType.P50;

                    // Pin options are rebuilt after the keys above have been reassigned.
                    IxbeZoRule.InitializePinOption(Project);

                    StepTableType[] stepTableTypes = new StepTableType[]
                    {
                        StepTableType.Table1, StepTableType.Table2
                    };

                    // Only the first page's Table1 and Table2 are scanned; an output keyed by a
                    // pin that is absent from Project.Pins is left unchanged.
                    foreach (var stepTableType in stepTableTypes)
                    {
                        foreach (var step in Project.Sentences.Items[stepTableType])
                        {
                            foreach (var output in step.OutputSignal)
                            {
                                if (Project.Pins.ContainsKey(output.Key)
                                    && Project.Pins[output.Key].Enabled == false)
                                {
                                    output.Value.Value = StepOutputSignalType.None;
                                }
                            }
                        }
                    }

                    Project.Sentences.POPSentence.Enabled = false;
                    Project.Sentences_Page2.POPSentence.Enabled = false;
                    Project.Sentences.POPSentence.SentenceType.Enabled = false;
                    Project.Sentences_Page2.POPSentence.SentenceType.Enabled = false;

                    Project.CaculateTotalRomSize();
                    // Oky1Select ends up Enabled, which overrides the Disable set earlier in this
                    // block.
                    option.Oky1Select.Value = SwitchType.Enable;
                }
            }
        }
    }
}
