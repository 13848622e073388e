/*
 * Per-chip utilities that copy settings from an origin QSpeechProject into a destination project
 * by overriding hooks of AbstractNY3ProjectUtility or of another chip's utility. Each copy hook
 * casts both projects' Option, or the Pins entry for one key, to the NY3 type and returns early if
 * either cast fails, then hands each origin/destination pair to QSpeechProjectFactory.SetValue.
 * SpecialTreatment works on the destination alone: when the last voice section, mute section or
 * sentence step is in use and the list is below capacity, it appends one more entry. Several
 * subclasses only narrow or extend inherited behaviour, and some override hooks with empty bodies
 * so that nothing is copied for those parts.
 */
namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// Copy rules for the PD chip, covering options, pins and trailing entries for voice sections,
    /// mute sections and both sentence pages.
    /// </summary>
    internal class NY3PDProjectUtility : AbstractNY3ProjectUtility
    {
        #region Private Methods
        /// <summary>
        /// Copies only ToggleOnOff.Key, while SetOption copies the ToggleOnOff value itself, so the
        /// key is handled by this separate hook.
        /// </summary>
        protected override void SetAfterOption(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            // The as casts give null instead of throwing when either project's option is not an
            // NY3Option, so the guard below ends the copy silently.
            Core.NY3Option origin = originProject.Option as Core.NY3Option;
            Core.NY3Option dest = destProject.Option as Core.NY3Option;
            if (origin == null || dest == null)
            {
                return;
            }

            QSpeechProjectFactory.SetValue(origin.ToggleOnOff.Key, dest.ToggleOnOff.Key);
        }
        /// <summary>
        /// Appends one entry to a list whose last entry is in use, as long as there is room. For
        /// example, with 3 voice sections, Max 4 and a last item that has a path, a fourth section
        /// is added; with Max 3, nothing changes.
        /// </summary>
        protected override void SpecialTreatment(Core.QSpeechProject destProject)
        {
            if (destProject.VoiceSection.Items.Count > 0)
            {
                var item = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];
                if (item != null)
                {
                    // A voice item counts as used if it has a non-empty path or a nonzero Mute
                    // value; an item with an empty path and Mute 0 stays as the last entry and
                    // nothing is added.
                    if (!string.IsNullOrEmpty(item.Path.Value) || item.Mute.Value != 0)
                    {
                        // Count + 1 <= Max allows the add only while below capacity: Count 3 with
                        // Max 4 adds, Count 4 with Max 4 does not.
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            destProject.AddVoiceSection((Quaneno.Core.VoiceEncodingFactor)(-1));
                        }
                    }
                }
            }
            if (destProject.MuteSection.Items.Count > 0)
            {
                var item = destProject.MuteSection.Items[destProject.MuteSection.Items.Count - 1];
                // For mute sections only the Mute value decides whether the last item is in use;
                // the new section takes that item's PlaySpeed, so the speed carries over.
                if (item != null && item.Mute.Value != 0)
                {
                    if (destProject.MuteSection.Items.Count + 1 <= destProject.MuteSection.Max)
                    {
                        destProject.AddMuteSection(0, item.PlaySpeed.Value);
                    }
                }
            }
            // Loops over both lists, the main sentence table and the page 2 table. The same body
            // serves both step tables.
            foreach (var sentence in new[] { destProject.Sentences, destProject.Sentences_Page2 })
            {
                // Both step tables are checked for each sentence list; ContainsKey skips a list
                // that has no entry for the table, and the Count test skips an empty table.
                foreach (var key in new[] { Bin.Core.Options.StepTableType.Table0, Bin.Core.Options.StepTableType.Table1 })
                {
                    if (sentence.Items.ContainsKey(key) && sentence.Items[key].Count > 0)
                    {
                        var item = sentence.Items[key][sentence.Items[key].Count - 1];
                        // A step counts as used when its Section value is non-null; the new step
                        // reuses the last step's SentenceNO, and the MaxStepCount test stops the
                        // add when the table is full.
                        if (item.Section.Value != null && sentence[key].Count + 1 <= sentence[key].MaxStepCount)
                        {
                            // Equals tells the two lists apart, because steps on the second page
                            // must go through AddStep_Page2 rather than AddStep.
                            if (!sentence.Equals(destProject.Sentences_Page2))
                            {
                                destProject.AddStep(key, item.SentenceNO, null);
                            }
                            else
                            {
                                destProject.AddStep_Page2(key, item.SentenceNO, null);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the PD option set field by field; when either option is not an NY3Option, nothing
        /// is copied.
        /// </summary>
        protected override void SetOption(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            Core.NY3Option origin = originProject.Option as Core.NY3Option;
            Core.NY3Option dest = destProject.Option as Core.NY3Option;
            if (origin == null || dest == null)
            {
                return;
            }

            QSpeechProjectFactory.SetValue(origin.VDD, dest.VDD);
            QSpeechProjectFactory.SetValue(origin.LVRVoltage, dest.LVRVoltage);
            QSpeechProjectFactory.SetValue(origin.PowerOnPlay, dest.PowerOnPlay);
            QSpeechProjectFactory.SetValue(origin.PowerOnLoop, dest.PowerOnLoop);
            QSpeechProjectFactory.SetValue(origin.InternalFeedback, dest.InternalFeedback);
            QSpeechProjectFactory.SetValue(origin.ToggleOnOff, dest.ToggleOnOff);
            QSpeechProjectFactory.SetValue(origin.POPInterrupt, dest.POPInterrupt);
            QSpeechProjectFactory.SetValue(origin.LVR, dest.LVR);
            QSpeechProjectFactory.SetValue(origin.PWM, dest.PWM);
            QSpeechProjectFactory.SetValue(origin.AntiNoise, dest.AntiNoise);
            QSpeechProjectFactory.SetValue(origin.MotorRecover, dest.MotorRecover);
            // MotorRecover, OneWire and SpecialSC are copied first as whole values and then member
            // by member, each with its own SetValue call.
            QSpeechProjectFactory.SetValue(origin.MotorRecover.Signal, dest.MotorRecover.Signal);
            QSpeechProjectFactory.SetValue(origin.MotorRecover.OutputPin, dest.MotorRecover.OutputPin);
            QSpeechProjectFactory.SetValue(origin.MotorRecover.InputPin, dest.MotorRecover.InputPin);
            QSpeechProjectFactory.SetValue(origin.OneWire, dest.OneWire);
            QSpeechProjectFactory.SetValue(origin.OneWire.Key, dest.OneWire.Key);
            QSpeechProjectFactory.SetValue(origin.PauseResume, dest.PauseResume);
            QSpeechProjectFactory.SetValue(origin.TableRandom, dest.TableRandom);
            QSpeechProjectFactory.SetValue(origin.OKY1Sentence, dest.OKY1Sentence);
            QSpeechProjectFactory.SetValue(origin.KeyPriority, dest.KeyPriority);
            QSpeechProjectFactory.SetValue(origin.SpecialSC, dest.SpecialSC);
            QSpeechProjectFactory.SetValue(origin.SpecialSC.Key, dest.SpecialSC.Key);
            QSpeechProjectFactory.SetValue(origin.POPInterrupt_2nd, dest.POPInterrupt_2nd);
        }
        /// <summary>
        /// Copies the settings of the one pin named by key; the NY3Pin casts and null guard skip
        /// keys whose pin is not an NY3Pin in either project.
        /// </summary>
        protected override void SetPin(Bin.Core.Options.PinType key, Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            Core.NY3Pin origin = originProject.Pins[key] as Core.NY3Pin;
            Core.NY3Pin dest = destProject.Pins[key] as Core.NY3Pin;
            if (origin == null || dest == null)
            {
                return;
            }

            QSpeechProjectFactory.SetValue(origin.IO, dest.IO);
            QSpeechProjectFactory.SetValue(origin.InputOption.InputType, dest.InputOption.InputType);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerMode.EL, dest.InputOption.TriggerMode.EL);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerMode.UH, dest.InputOption.TriggerMode.UH);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerMode.RI, dest.InputOption.TriggerMode.RI);
            QSpeechProjectFactory.SetValue(origin.InputOption.Debounce, dest.InputOption.Debounce);
            // TriggerFunction and Reset are copied only for keys where IsTriggerPin is true; every
            // other pin keeps the destination's own values for these two settings.
            if (IsTriggerPin(key))
            {
                QSpeechProjectFactory.SetValue(origin.InputOption.TriggerFunction, dest.InputOption.TriggerFunction);
            }
            // The PD pins carry SinkCurrent, where the LA copy below uses OutputCurrent.
            QSpeechProjectFactory.SetValue(origin.OutputOption.SinkCurrent, dest.OutputOption.SinkCurrent);
            QSpeechProjectFactory.SetValue(origin.OutputOption.OutputType, dest.OutputOption.OutputType);
            if (IsTriggerPin(key))
            {
                QSpeechProjectFactory.SetValue(origin.InputOption.Reset, dest.InputOption.Reset);
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds nothing, so PE projects are copied exactly as NY3CBProjectUtility copies them.
    /// </summary>
    internal class NY3PEProjectUtility : NY3CBProjectUtility
    {
    }

    /// <summary>
    /// Same copy as NY3DBProjectUtility, plus the EncodeType option.
    /// </summary>
    internal class NY3WAProjectUtility : NY3DBProjectUtility
    {
        #region Private Methods
        protected override void SetOption(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            Core.NY3Option origin = originProject.Option as Core.NY3Option;
            Core.NY3Option dest = destProject.Option as Core.NY3Option;
            if (origin == null || dest == null)
            {
                return;
            }

            // EncodeType is set before the inherited option copy runs. Because the null guard
            // returns first, base.SetOption is also skipped when either option is not an
            // NY3Option.
            QSpeechProjectFactory.SetValue(origin.EncodeType, dest.EncodeType);
            base.SetOption(originProject, destProject);
        }
        #endregion
    }

    /// <summary>
    /// Copy rules for the LA chip, which has a smaller feature set: no mute sections, no second
    /// sentence page and a single step table.
    /// </summary>
    internal class NY3LAProjectUtility : AbstractNY3ProjectUtility
    {
        #region Private Methods
        protected override void SetAfterOption(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            Core.NY3Option origin = originProject.Option as Core.NY3Option;
            Core.NY3Option dest = destProject.Option as Core.NY3Option;
            if (origin == null || dest == null)
            {
                return;
            }

            QSpeechProjectFactory.SetValue(origin.ToggleOnOff.Key, dest.ToggleOnOff.Key);
        }
        /// <summary>
        /// Unlike the PD version, this adds trailing entries only for voice sections and for Table0
        /// of the main sentence list; mute sections, Table1 and page 2 are left as they are.
        /// </summary>
        protected override void SpecialTreatment(Core.QSpeechProject destProject)
        {
            if (destProject.VoiceSection.Items.Count > 0)
            {
                var item = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.Path.Value) || item.Mute.Value != 0)
                    {
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            destProject.AddVoiceSection((Quaneno.Core.VoiceEncodingFactor)(-1));
                        }
                    }
                }
            }
            // Table0 is read directly with no ContainsKey check, so this assumes the main sentence
            // list always has a Table0 entry.
            if (destProject.Sentences.Items[Bin.Core.Options.StepTableType.Table0].Count > 0)
            {
                var item = destProject.Sentences.Items[Bin.Core.Options.StepTableType.Table0][destProject.Sentences.Items[Bin.Core.Options.StepTableType.Table0].Count - 1];
                // The same rule as for PD: a step with a non-null Section counts as in use, and a
                // step with that SentenceNO is added only while Count + 1 stays within
                // MaxStepCount.
                if (item.Section.Value != null && destProject.Sentences[Bin.Core.Options.StepTableType.Table0].Count + 1 <= destProject.Sentences[Bin.Core.Options.StepTableType.Table0].MaxStepCount)
                {
                    destProject.AddStep(Bin.Core.Options.StepTableType.Table0, item.SentenceNO, null);
                }
            }
        }
        /// <summary>
        /// The LA option set adds play speed, loop settings and PWM toggle settings; PWMToggle is
        /// copied as a whole value and then its Key, Debounce and PlayEndReset members one at a
        /// time.
        /// </summary>
        protected override void SetOption(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            Core.NY3Option origin = originProject.Option as Core.NY3Option;
            Core.NY3Option dest = destProject.Option as Core.NY3Option;
            if (origin == null || dest == null)
            {
                return;
            }

            QSpeechProjectFactory.SetValue(origin.VDD, dest.VDD);
            QSpeechProjectFactory.SetValue(origin.PlaySpeed, dest.PlaySpeed);
            QSpeechProjectFactory.SetValue(origin.PowerOnPlay, dest.PowerOnPlay);
            QSpeechProjectFactory.SetValue(origin.PowerOnLoop, dest.PowerOnLoop);
            QSpeechProjectFactory.SetValue(origin.LoopOnOff, dest.LoopOnOff);
            QSpeechProjectFactory.SetValue(origin.EdgeLoop, dest.EdgeLoop);
            QSpeechProjectFactory.SetValue(origin.LoopEnd, dest.LoopEnd);
            QSpeechProjectFactory.SetValue(origin.ToggleOnOff, dest.ToggleOnOff);
            QSpeechProjectFactory.SetValue(origin.POPInterrupt, dest.POPInterrupt);
            QSpeechProjectFactory.SetValue(origin.AntiNoise, dest.AntiNoise);
            QSpeechProjectFactory.SetValue(origin.PWMToggle, dest.PWMToggle);
            QSpeechProjectFactory.SetValue(origin.PWMToggle.Key, dest.PWMToggle.Key);
            QSpeechProjectFactory.SetValue(origin.PWMToggle.Debounce, dest.PWMToggle.Debounce);
            QSpeechProjectFactory.SetValue(origin.PWMToggle.PlayEndReset, dest.PWMToggle.PlayEndReset);
        }
        /// <summary>
        /// Every LA pin gets Reset and TriggerFunction copied without an IsTriggerPin check, and
        /// NoiseTrigger is copied from the pin itself rather than from its input options.
        /// </summary>
        protected override void SetPin(Bin.Core.Options.PinType key, Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
            Core.NY3Pin origin = originProject.Pins[key] as Core.NY3Pin;
            Core.NY3Pin dest = destProject.Pins[key] as Core.NY3Pin;
            if (origin == null || dest == null)
            {
                return;
            }

            QSpeechProjectFactory.SetValue(origin.IO, dest.IO);
            QSpeechProjectFactory.SetValue(origin.InputOption.InputType, dest.InputOption.InputType);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerMode.EL, dest.InputOption.TriggerMode.EL);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerMode.UH, dest.InputOption.TriggerMode.UH);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerMode.RI, dest.InputOption.TriggerMode.RI);
            QSpeechProjectFactory.SetValue(origin.InputOption.Debounce, dest.InputOption.Debounce);
            QSpeechProjectFactory.SetValue(origin.OutputOption.OutputCurrent, dest.OutputOption.OutputCurrent);
            QSpeechProjectFactory.SetValue(origin.OutputOption.OutputType, dest.OutputOption.OutputType);
            QSpeechProjectFactory.SetValue(origin.InputOption.Reset, dest.InputOption.Reset);
            QSpeechProjectFactory.SetValue(origin.InputOption.TriggerFunction, dest.InputOption.TriggerFunction);
            QSpeechProjectFactory.SetValue(origin.NoiseTrigger, dest.NoiseTrigger);
        }
        /// <summary>
        /// Left empty so that mute sections, the second POP sentence and page 2 sentences are not
        /// copied for LA; the destination keeps whatever it already had.
        /// </summary>
        protected override void SetMuteSection(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
        }

        protected override void POPSentence_2nd(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
        }

        protected override void SetSentences_Page2(Core.QSpeechProject originProject, Core.QSpeechProject destProject)
        {
        }
        #endregion
    }
}
