/*
 * Reacts to the mode switch turning on or off by enabling or disabling the second sentence page
 * and rerunning the NY2 option rules. It splits each OKY table's sentence capacity between the two
 * pages and reruns the per-pin rules. It then resets sentence types and range lists for the
 * single-pin, POP, JUMP, OKY and matrix groups, before a final OKY step-table refresh. Everything
 * after the page toggle needs the option to be an NY2Option.
 */
namespace Quaneno.QTone.Core.Rules
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Core.Factory;
    using System;
    using System.Linq;

    /// <summary>
    /// Value holds the new switch state; the code treats ON as one case and every other value as
    /// off.
    /// </summary>
    internal class NY2CARule_ModeSwitch_Changed : AbstractRule<SwitchType>
    {

        public NY2CARule_ModeSwitch_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This runs before the option type check, so the second page's Enabled flag follows
            // the switch even when the option is not an NY2Option.
            this.Project.Sentences_Page2.Enabled = Value == SwitchType.ON;            
            NY2Option option = this.Project.Option as NY2Option;
            if (option != null)
            {
                // The option set starts with the mode-switch key rule and adds the POP and JUMP
                // sentence rules and OPTION_POPModeSwitch_Rule, which the matrix, key and motor
                // handlers do not call. OPTION_ModeSwitch_Rule itself is not called.
                NY2CARule.OPTION_ModeSwitch_Key_Rule(base.Project, option);
                NY2CARule.OPTION_AlarmSnooze_Rule(base.Project, option);
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_Rule(base.Project, option);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(option);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Rule(base.Project, option);
                NY2CARule.OPTION_EdgeLoop_Rule(base.Project, option);
                NY2CARule.OPTION_Toggle_Key_Rule(base.Project, option);
                NY2CARule.OPTION_VoiceSelect_Rule(base.Project, option);
                NY2CARule.OPTION_MatrixCombination_Rule(base.Project, option);
                NY2CARule.OPTION_InternalFeedback_Rule(base.Project, option);
                NY2CARule.SENTENCE_POPSentences_Rule(base.Project, option);
                NY2CARule.SENTENCE_JumpSentences_Rule(base.Project, option);
                NY2CARule.OPTION_POPModeSwitch_Rule(option);
                
                //Single                
                this.Project.Sentences[StepTableType.OKY1].MaxSentenceCount = Value == SwitchType.ON ? ChipSeriesFactory.GetMaxSentenceCount(this.Project.Chip.ICSeries, StepTableType.OKY1) / 2 : ChipSeriesFactory.GetMaxSentenceCount(this.Project.Chip.ICSeries, StepTableType.OKY1);
                // As for OKY1 above, ON gives page one half of the chip's maximum for the table
                // and OFF gives it the full maximum. For a maximum of 16, ON gives 8 here and 8 on
                // page two. Integer division makes a maximum of 15 give 7 and 7.
                this.Project.Sentences[StepTableType.OKY2].MaxSentenceCount = Value == SwitchType.ON ? ChipSeriesFactory.GetMaxSentenceCount(this.Project.Chip.ICSeries, StepTableType.OKY2) / 2 : ChipSeriesFactory.GetMaxSentenceCount(this.Project.Chip.ICSeries, StepTableType.OKY2);

                // Page two's limits mirror page one's halves when ON and drop to zero when OFF, so
                // page two's capacity is zero while the switch is off.
                this.Project.Sentences_Page2[StepTableType.OKY1].MaxSentenceCount = Value == SwitchType.ON ? ChipSeriesFactory.GetMaxSentenceCount(this.Project.Chip.ICSeries, StepTableType.OKY1) / 2 : 0;
                this.Project.Sentences_Page2[StepTableType.OKY2].MaxSentenceCount = Value == SwitchType.ON ? ChipSeriesFactory.GetMaxSentenceCount(this.Project.Chip.ICSeries, StepTableType.OKY2) / 2 : 0;
                
                // The new limits are already in place before this loop, so each NY2Pin's
                // sentence-range rules run after the capacity split.
                foreach (NY2Pin pin in from localPin in (from localPin in this.Project.Pins select localPin.Value)
                    where localPin is NY2Pin
                    select localPin)
                {
                    NY2CARule.PIN_PinIOMode_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_EL_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2CARule.PIN_TriggerMode_IR_Rule(option, pin);
                    NY2CARule.PIN_Debounce_Rule(option, pin);
                    NY2CARule.SENTENCE_SentenceRange_Rule(option, pin);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(option, pin);
                }
                // Called here after the pin pass and again at the very end after all resets, so
                // the step table is refreshed against both the intermediate and the final state.
                NY2CARule.OKYStepTableRule(base.Project);
                
                // Each reset is issued twice, with the final flag false and then true, so both
                // flag values are processed. The numbers B 5, C 4, D 3 and E 2 are passed as
                // given.
                NY2CARule.ResetSentenceType(base.Project, PinType.B, 5, false);
                NY2CARule.ResetSentenceType(base.Project, PinType.B, 5, true);
                NY2CARule.ResetSentenceType(base.Project, PinType.C, 4, false);
                NY2CARule.ResetSentenceType(base.Project, PinType.C, 4, true);
                NY2CARule.ResetSentenceType(base.Project, PinType.D, 3, false);
                NY2CARule.ResetSentenceType(base.Project, PinType.D, 3, true);
                NY2CARule.ResetSentenceType(base.Project, PinType.E, 2, false);
                NY2CARule.ResetSentenceType(base.Project, PinType.E, 2, true);

                // The POP and JUMP groups take no pin or number, only the same false/true flag
                // pair.
                NY2CARule.ResetSentenceType_POP(base.Project, false);
                NY2CARule.ResetSentenceType_POP(base.Project, true);

                NY2CARule.ResetSentenceType_JUMP(base.Project, false);
                NY2CARule.ResetSentenceType_JUMP(base.Project, true);

                // Pin A (OKY) is paired with the OKY1 table and pin F (OKY2) with the OKY2 table.
                NY2CARule.ResetRangeList_OKY(base.Project, PinType.A, StepTableType.OKY1, false);
                // Sentence types are reset for every single-pin group before any range list is
                // rebuilt, starting with the two OKY pins.
                NY2CARule.ResetRangeList_OKY(base.Project, PinType.A, StepTableType.OKY1, true);
                NY2CARule.ResetRangeList_OKY(base.Project, PinType.F, StepTableType.OKY2, false);
                NY2CARule.ResetRangeList_OKY(base.Project, PinType.F, StepTableType.OKY2, true);

                // Range lists for B through E reuse the same pin-number pairs as the sentence-type
                // resets above.
                NY2CARule.ResetRangeList(base.Project, PinType.B, 5, false);
                NY2CARule.ResetRangeList(base.Project, PinType.B, 5, true);
                NY2CARule.ResetRangeList(base.Project, PinType.C, 4, false);
                NY2CARule.ResetRangeList(base.Project, PinType.C, 4, true);
                NY2CARule.ResetRangeList(base.Project, PinType.D, 3, false);
                NY2CARule.ResetRangeList(base.Project, PinType.D, 3, true);
                NY2CARule.ResetRangeList(base.Project, PinType.E, 2, false);
                NY2CARule.ResetRangeList(base.Project, PinType.E, 2, true);

                NY2CARule.ResetRangeList_POP(base.Project, false);
                NY2CARule.ResetRangeList_POP(base.Project, true);

                NY2CARule.ResetRangeList_JUMP(base.Project, false);
                NY2CARule.ResetRangeList_JUMP(base.Project, true);


                //Matrix
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.C, PinType.E, 5, false);
                // Matrix resets take two pins and a number. C, B, F and A each pair with E for 5
                // to 8 and with D for 9 to 12, and C and B pair with VDD for 13 and 14.
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.C, PinType.E, 5, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.B, PinType.E, 6, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.B, PinType.E, 6, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.F, PinType.E, 7, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.F, PinType.E, 7, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.A, PinType.E, 8, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.A, PinType.E, 8, true);

                NY2CARule.MatrixResetSentenceType(base.Project, PinType.C, PinType.D, 9, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.C, PinType.D, 9, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.B, PinType.D, 10, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.B, PinType.D, 10, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.F, PinType.D, 11, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.F, PinType.D, 11, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.A, PinType.D, 12, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.A, PinType.D, 12, true);
                
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.C, PinType.VDD, 13, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.C, PinType.VDD, 13, true);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.B, PinType.VDD, 14, false);
                NY2CARule.MatrixResetSentenceType(base.Project, PinType.B, PinType.VDD, 14, true);

                // Matrix range lists reuse exactly the same pin pairs and numbers as the matrix
                // sentence-type resets, again once per flag value.
                NY2CARule.MatrixResetRangeList(base.Project, PinType.C, PinType.E, 5, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.C, PinType.E, 5, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.B, PinType.E, 6, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.B, PinType.E, 6, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.F, PinType.E, 7, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.F, PinType.E, 7, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.A, PinType.E, 8, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.A, PinType.E, 8, true);

                NY2CARule.MatrixResetRangeList(base.Project, PinType.C, PinType.D, 9, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.C, PinType.D, 9, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.B, PinType.D, 10, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.B, PinType.D, 10, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.F, PinType.D, 11, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.F, PinType.D, 11, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.A, PinType.D, 12, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.A, PinType.D, 12, true);

                NY2CARule.MatrixResetRangeList(base.Project, PinType.C, PinType.VDD, 13, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.C, PinType.VDD, 13, true);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.B, PinType.VDD, 14, false);
                NY2CARule.MatrixResetRangeList(base.Project, PinType.B, PinType.VDD, 14, true);


                // This second refresh runs after every sentence type and range list has been
                // reset.
                NY2CARule.OKYStepTableRule(base.Project);
            }
        }
    }
}
