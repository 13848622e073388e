/*
 * Keeps NY4B-series step output-signal settings consistent with each step's assigned section and
 * with the signals the chip series offers, and carries section removal and play-speed changes to
 * the steps of both sentence pages. ModifyOutputSignalList rebuilds a pin's option list, while
 * ModifyOutputSignal clears a chosen QIO value once the section is no longer WAV. RemoveSection
 * and SectionPlaySpeeeSection walk the same two step tables and match steps to the section by
 * reference.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class GlobalRule_NY4B
    {
        public static void ModifyOutputSignalList(ChipSeries series, NY3Step step, NY4Pin pin)
        {
            // The pin's flag is copied first, so a virtual-path section can override it to false
            // below; in that case the option list is left as it is.
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
            }
            else if (pin.OutputSignalEnabled && step.Section.Value != null)
            {
                var items = step.OutputSignal[pin.PinType];
                StepOutputSignalType[] signals;
                // Adds every series signal except None that is not yet listed, each enabled;
                // entries already present are not replaced.
                if (OptionFactory.GetOutputSignal(series, out signals))
                {
                    var removesignal = (from output in signals where output != StepOutputSignalType.None where !items.List.ContainsKey(output) select output);
                    foreach (var output in removesignal)
                    {
                        items.List[output] = new BaseOption<StepOutputSignalType>(output, true, series);
                    }
                }
                // When Item1 is true, the Item2 signal is offered only for WAV sections and is
                // removed for any other audio type.
                var sig = OptionFactory.GetQIOSignal(series, pin.PinType);
                if (sig.Item1)
                {
                    if (step.Section.Value.AudionType == FileType.WAV)
                    {
                        if (!items.List.ContainsKey(sig.Item2))
                        {
                            items.List[sig.Item2] = new BaseOption<StepOutputSignalType>(sig.Item2, true, series);

                        }
                    }
                    else
                    {
                        if (items.List.ContainsKey(sig.Item2))
                        {
                            items.List.Remove(sig.Item2);
                        }
                    }
                }
                // The keys are copied to an array so entries can be removed while iterating.
                var keys = items.List.Keys.ToArray();
                foreach (var key in keys)
                {
                    // A key is kept if it is None, equals Item2, or appears in signals; for
                    // example, with signals {A, B} and list {None, A, C, Item2}, only C is
                    // removed.
                    bool exist = key != StepOutputSignalType.None && key != sig.Item2;
                    if (exist)
                    {
                        foreach (var signal in signals)
                        {
                            if (key == signal)
                            {
                                exist = false;
                            }
                        }
                    }
                    if (exist)
                    {
                        items.List.Remove(key);
                    }
                }

                // Sorting restores a stable order after the additions and removals above.
                items.List.Sort();
            }
            else
            {
                // With output disabled or no section assigned, only the None entry is left.
                var removesignal = (from key in step.OutputSignal[pin.PinType].List.Keys.ToArray() where key != StepOutputSignalType.None select key);
                foreach (var signal in removesignal)
                {
                    step.OutputSignal[pin.PinType].List.Remove(signal);
                }
            }
        }

        public static void ModifyOutputSignal(QSpeechProject project, NY3Step step, PinType type)
        {
            if (step.Section.Value == null)
            {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
            else
            {
                if (step.Section.Value.AudionType != FileType.WAV)
                {
                    // For example, a step set to QIO3 whose section is not WAV falls back to None.
                    if (QIOItems.Any(item => item == step.OutputSignal[type].Value))
                    {
                        step.OutputSignal[type].Value = StepOutputSignalType.None;
                    }
                }
            }
        }

        public static StepOutputSignalType[] QIOItems
        {
            // A new array is built on every read, so callers cannot change a shared copy.
            get { return new StepOutputSignalType[] { StepOutputSignalType.QIO1, StepOutputSignalType.QIO2, StepOutputSignalType.QIO3, StepOutputSignalType.QIO4, StepOutputSignalType.QIO5, StepOutputSignalType.QIO6, StepOutputSignalType.QIO7, StepOutputSignalType.QIO8 }; }
        }

        public static void IsSupportFile(string path)
        {
            EncodeFactory.IsSupportFile(ChipSeries.NY4BB, path);
        }

        public static void RemoveSection(QSpeechProject project, NY3Section section)
        {
            // Both sentence pages are gathered so a single loop covers every step table.
            var tables = new List<Dictionary<StepTableType, NY3StepTable>>
            {
                project.Sentences.Items,
                project.Sentences_Page2.Items
            };
            foreach (var table in tables)
            {
                foreach (var item in table)
                {
                    foreach (var step in item.Value)
                    {
                        // The object casts force a reference comparison, so only steps holding
                        // this exact section instance match.
                        if ((object)step.Section.Value == (object)section)
                        {
                            step.Section.Value = null;
                        }
                    }
                }
            }
            // The ROM total is recomputed because the unassigned steps no longer count the
            // section's data.
            project.CaculateTotalRomSize();
        }

        public static void SectionPlaySpeeeSection(QSpeechProject project, NY3Section section)
        {
            // When play-speed sync is on, the steps are left unchanged; otherwise each step using
            // the section copies its speed.
            if (project.PlaySpeedSync.Value == SwitchType.Off)
            {
                var tables = new List<Dictionary<StepTableType, NY3StepTable>>
                {
                    project.Sentences.Items,
                    project.Sentences_Page2.Items
                };
                foreach (var table in tables)
                {
                    foreach (var item in table)
                    {
                        foreach (var step in item.Value)
                        {
                            if ((object)step.Section.Value == (object)section)
                            {
                                step.PlaySpeed.Value = section.PlaySpeed.Value;
                            }
                        }
                    }
                }
            }
        }
    }
}
