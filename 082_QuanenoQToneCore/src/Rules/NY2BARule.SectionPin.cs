/*
 * Rules that react after a section is removed, a section's play speed changes, a pin's I/O mode or
 * output type changes, or a step's section changes. Each Excuse reads the fields its base class
 * holds (Project, Section, Pin, Step, Value, ExValue), which must be set before the call, and
 * pushes the change through GlobalRule and NY2BARule helpers. The two pin rules look the pin up in
 * Project.Pins and do nothing unless the project option is an NY2Option and the pin is an NY2Pin.
 * In each step loop, the allowed output-signal list of that step is rebuilt before the step's
 * chosen signal is checked against it.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2BARule_RemoveSection : AbstractSectionRule<NY2Section>
    {
        public NY2BARule_RemoveSection( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            // Removal is delegated whole to GlobalRule; the rule adds nothing beyond passing the
            // project and the Section field.
            GlobalRule.RemoveSection( Project, Section );
        }
    }

    internal class NY2BARule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY2BARule_SectionPlaySpeedChanged( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            // Only the section stored in the Section field is passed on; the Value held by the
            // base class is not read here.
            GlobalRule.SectionPlaySpeeeSection( Project, Section );
        }
    }

    internal class NY2BARule_IOMode_Changed : AbstractPinRule<PinIoModeType>
    {
        public NY2BARule_IOMode_Changed( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            var defaultOption = (Project.Option as NY2Option);
            // A missing key gives null rather than throwing, so an unknown pin, like a non-NY2
            // option, skips the whole rule.
            var ny2Pin = (Project.Pins.ContainsKey( Pin ) ? Project.Pins[ Pin ] : null ) as NY2Pin;
            if ( defaultOption != null && ny2Pin != null )
            {
                // The option-level toggle key rule runs before the per-pin rules, and it receives
                // the project as well as the option.
                NY2BARule.OPTION_Toggle_Key_Rule( Project, defaultOption );

                // After the I/O mode changes, this pin's trigger modes, input type, debounce,
                // output type, connection type, output signal and sentence range are all
                // re-derived from the option, in this order.
                NY2BARule.PIN_TriggerMode_EL_Rule( defaultOption, ny2Pin );
                NY2BARule.PIN_TriggerMode_UH_Rule( defaultOption, ny2Pin );
                NY2BARule.PIN_TriggerMode_IR_Rule( defaultOption, ny2Pin );
                NY2BARule.PIN_InputType_Rule( defaultOption, ny2Pin );
                NY2BARule.PIN_Debounce_Rule( defaultOption, ny2Pin );
                NY2BARule.PIN_OutputType_Rule( defaultOption, ny2Pin );
                NY2BARule.PIN_ConnectedType_Rule( defaultOption, ny2Pin );
                NY2BARule.OutputSignal_Rule( defaultOption, ny2Pin );
                NY2BARule.SENTENCE_SentenceRange_Rule( defaultOption, ny2Pin );

                foreach ( var step in Project.Sentences[ StepTableType.Main ] )
                {
                    // The last argument is true only when internal feedback is On and this pin is
                    // P2; with it, the allowed output-signal list of this step is rebuilt for this
                    // pin.
                    GlobalRule.ModifyOutputSignalList( Project.Chip.ICSeries, step, ny2Pin, defaultOption.InternalFeedback.Value == SwitchType.On && ( ny2Pin.PinType == PinType.P2 ) );
                    // A pin switched to Input without OutputSignalEnabled2 has its output signal
                    // cleared to None in every main-table step.
                    if ( Value == PinIoModeType.Input && !ny2Pin.OutputSignalEnabled2 )
                    {
                        step.OutputSignal[ Pin ].Value = StepOutputSignalType.None;
                    }
                }

                // Reset on/off is re-evaluated for every NY2Pin in the project, not only the
                // changed one; OfType drops any pin that is not an NY2Pin.
                foreach ( var item in Project.Pins.Select( localPin => localPin.Value ).OfType<NY2Pin>() )
                {
                    NY2BARule.PIN_ResetOnOff_Rule( Project, defaultOption, item );
                }
            }
        }
    }

    internal class NY2BARule_StepSection_Changed : AbstractStepRule<NY2Section>
    {
        public NY2BARule_StepSection_Changed( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            // The step's play speed, tempo and envelope length are re-checked against the new
            // section before any pin work.
            GlobalRule.OPTION_Step_PlaySpeed_Rule( Step );
            GlobalRule.OPTION_Step_PlayTempo_Rule( Step );
            GlobalRule.OPTION_Step_EnvelopeLengt_Rule( Step );

            var defaultOption = Project.Option as NY2Option;
            foreach ( var item in Project.Pins )
            {
                // Without an NY2Option the list rebuild is skipped, but ModifyOutputSignal still
                // runs for every pin.
                if ( defaultOption != null )
                {
                    // The direct cast expects every pin value in Project.Pins to be an NY2Pin.
                    var ny2Pin = (NY2Pin)item.Value;
                    GlobalRule.ModifyOutputSignalList( Project.Chip.ICSeries, Step, ny2Pin, defaultOption.InternalFeedback.Value == SwitchType.On && ( item.Key == PinType.P2 ) );
                }

                GlobalRule.ModifyOutputSignal( Step, item.Key );
            }

            // The ROM total is recalculated once, after all pins of this step have been handled.
            Project.CaculateTotalRomSize();
        }
    }

    internal class NY2BARule_PIN_PinOutputType_Changed : AbstractPinRule<PinOutputType>
    {
        public NY2BARule_PIN_PinOutputType_Changed( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            // ExValue is the previous output type and Value the new one; each is mapped to the
            // step output signal that OptionFactory gives for that type on this chip series.
            var exStepOutputSignalType = OptionFactory.GetOutputSignal( Project.Chip.ICSeries, ExValue );
            var stepOutputSignalType = OptionFactory.GetOutputSignal( Project.Chip.ICSeries, Value );
            var ny2Option = Project.Option as NY2Option;
            var pin = ( Project.Pins.ContainsKey( Pin ) ? Project.Pins[ Pin ] : null ) as NY2Pin;
            if ( ny2Option != null && pin != null )
            {
                NY2BARule.PIN_ConnectedType_Rule( ny2Option, pin );

                foreach ( var step in Project.Sentences[ StepTableType.Main ] )
                {
                    var localNy2Pin = Project.Pins.ContainsKey( Pin ) ? (NY2Pin)Project.Pins[ Pin ] : null;
                    if ( localNy2Pin != null )
                    {
                        GlobalRule.ModifyOutputSignalList( Project.Chip.ICSeries, step, localNy2Pin, ny2Option.InternalFeedback.Value == SwitchType.On && ( Pin == PinType.P2 ) );
                    }
                    // A step moves to the new type's signal only if it still held the signal
                    // mapped from the old type, or its value is no longer in the rebuilt list.
                    // Example: old type maps to A, new to B; a step on A becomes B, while a step
                    // on C that the list still holds stays C.
                    if ( step.OutputSignal[ Pin ].Value == exStepOutputSignalType || !step.OutputSignal[ Pin ].List.ContainsKey( step.OutputSignal[ Pin ].Value ) )
                    {
                        step.OutputSignal[ Pin ].Value = stepOutputSignalType;
                    }

                    // If the new type's signal is not in the list either, the value falls back to
                    // None.
                    if ( !step.OutputSignal[ Pin ].List.ContainsKey( step.OutputSignal[ Pin ].Value ) )
                    {
                        step.OutputSignal[ Pin ].Value = StepOutputSignalType.None;
                    }
                }
            }
        }
    }
}
