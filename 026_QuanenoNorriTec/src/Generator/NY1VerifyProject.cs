/*
 * Checks a project before generation and stops at the first problem, returning false with a
 * message for the user. Verify runs the checks in a fixed order: client information, sections,
 * input pins, power-on play, then whether every step's section exists. A project with several
 * problems therefore reports only the first one in that order. The checks walk pins, sentence
 * groups, sentences and steps, taking the group name's prefix before the first underscore as the
 * pin name and an EndSentenceName of "0" as not set. Chip rules come from ChipSpecification and
 * the IC name, and 03A/03B chips get different messages or exemptions.
 */
using System.Linq;
using Quaneno.Action.Core;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Generator
{
    internal class NY1VerifyProject
    {
        public bool Verify(NY1ProjectFile project, out string errorMessage)
        {
            if (!VerifyInformation(project, out errorMessage)) return false;

            if (!VerifySection(project, out errorMessage)) return false;

            if (!VerifyPins(project, out errorMessage)) return false;

            if (!VerifyPopNumber(project, out errorMessage)) return false;

            if (!VerifySentenceUsed(project, out errorMessage)) return false;

            return true;
        }

        private bool VerifyInformation(NY1ProjectFile project, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (project.Informations.Client == string.Empty)
            {
                errorMessage = "Client Name is not set!";
                return false;
            }

            return true;
        }

        private bool VerifyPopNumber(NY1ProjectFile project, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Nothing to check when power-on play is off.
            if (!project.Settings.EnPowerOnPlay) return true;
            foreach (var pin in project.Pins)
            {
                foreach (var sentenceGroup in pin.SentenceGroup)
                {
                    // A POP group with end sentence "0" has no sentence chosen; the first such
                    // group decides the result.
                    if (sentenceGroup.Name.Contains("POP") && sentenceGroup.EndSentenceName == "0")
                    {
                        var seriesName = project.IcName.ToString();

                        // Exempt case: all pins are outputs, OKY is low-active and the IC name
                        // ends in 03A or 03B. The method then returns true without looking at any
                        // further groups.
                        if (ProjectServices.IsAllOutputPins() && project.Settings.Oky1OptionInfo.IsLowActive && (seriesName.EndsWith("03A") || seriesName.EndsWith("03B")))
                        {
                            return true;
                        }

                        // Builds a message such as "POP sentence is not set!" from the name
                        // prefix; groups other than Page0 get "(2nd mode)" inserted.
                        errorMessage = sentenceGroup.Name.Remove(sentenceGroup.Name.IndexOf('_')) + " sentence is " + (sentenceGroup.Name.Contains("Page0") ? string.Empty : "(2nd mode)") + "not set!";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails for the first group of the given pin whose end sentence is "0". For OKY and OKY2
        /// this applies only when that pin is an input and not every pin is an output; for other
        /// pin names it always applies.
        /// </summary>
        private bool VerifyPinNumber(NY1ProjectFile project, PinNames pinNames, out string errorMessage)
        {
            errorMessage = string.Empty;
            foreach (var pin in project.Pins)
            {
                foreach (var sentenceGroup in pin.SentenceGroup)
                {
                    if (string.Compare(sentenceGroup.Name.Remove(sentenceGroup.Name.IndexOf('_')), pinNames.ToString()) == 0 && sentenceGroup.EndSentenceName == "0")
                    {
                        // && binds tighter than ||, so this reads as (OKY and OKY is an input) or
                        // (OKY2 and OKY2 is an input).
                        if (pinNames == PinNames.OKY && project.Settings.Oky1OptionInfo.IsInput || pinNames == PinNames.OKY2 && project.Settings.Oky2OptionInfo.IsInput)
                        {
                            // continue moves on to the next group, so a project in which every pin
                            // is an output accepts unset OKY ranges.
                            if (project.IsAllOutputPins()) continue;

                            // Chips other than 03A/03B report a random or sequential range, taken
                            // from the matching pin's EnRandom. 03A/03B chips report a TG sentence
                            // instead.
                            if (!project.IcName.ToString().Contains("03A") && !project.IcName.ToString().Contains("03B"))
                            {
                                string playbackMode = string.Empty;
                                if (sentenceGroup.Name.Contains("OKY2"))
                                {
                                    if (project.Settings.Oky2OptionInfo.EnRandom) playbackMode = "random";
                                    else playbackMode = "sequential";
                                        
                                }
                                else
                                {
                                    if (project.Settings.Oky1OptionInfo.EnRandom) playbackMode = "random";
                                    else playbackMode = "sequential";
                                }

                                errorMessage = ChipSpecification.GetPinText(sentenceGroup.Name.Remove(sentenceGroup.Name.IndexOf('_'))) + " " + playbackMode + " range is " + (sentenceGroup.Name.Contains("Page0") ? string.Empty : "(2nd mode) ") + "not set!";
                            }
                            else errorMessage = "TG sentence is not set!";
                            return false;
                        }

                        // An OKY or OKY2 pin that is not an input matches neither branch and is
                        // accepted.
                        if (pinNames != PinNames.OKY && pinNames != PinNames.OKY2)
                        {
                            errorMessage = ChipSpecification.GetPinText(sentenceGroup.Name.Remove(sentenceGroup.Name.IndexOf('_'))) + " sentence is " + (sentenceGroup.Name.Contains("Page0") ? string.Empty : "(2nd mode) ") + "not set!";
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only chip pins whose type is not O are checked, and their names must parse as PinNames
        /// or Enum.Parse throws. OKY and OKY2 get the table check before the end-sentence check.
        /// </summary>
        private bool VerifyPins(NY1ProjectFile project, out string errorMessage)
        {
            errorMessage = string.Empty;

            foreach (var pin in ChipSpecification.ChipInfo.Io.Pins)
            {
                if (pin.Type != PinTypes.O)
                {
                    var pinName = (PinNames)System.Enum.Parse(typeof(PinNames), pin.Name);
                    if (pinName == PinNames.OKY || pinName == PinNames.OKY2)
                    {
                        if (!VerifyTable(project, pinName, out errorMessage)) return false;
                    }

                    if (!VerifyPinNumber(project, pinName, out errorMessage)) return false;
                }
            }
            return true;
        }

        private bool VerifySection(NY1ProjectFile project, out string errorMessage)
        {
            var isSectionUsed = false;
            var maxMuteLength = ProjectServices.GetMaxMuteLength();
            errorMessage = string.Empty;

            // Rejects more sections than the chip's table allows.
            if (project.Sections.Count > ChipSpecification.ChipInfo.Table.SectionNumber)
            {
                errorMessage = $"Section count is over maximum {ChipSpecification.ChipInfo.Table.SectionNumber}!";
                return false;
            }

            foreach (var section in project.Sections)
            {
                // Only mute sections are bounded by the maximum mute length; the message prints
                // the limit with thousands separators.
                if (section.IsMute && section.Length > maxMuteLength)
                {
                    errorMessage = "Mute section " + section.Name + " length is over maximum " + maxMuteLength.ToString("N0") + "!";
                    return false;
                }
            }

            // Every section must be used by at least one step somewhere in the project, with names
            // compared ignoring case. The flag checks at each loop level stop the search as soon
            // as one use is found.
            foreach (var section in project.Sections)
            {
                isSectionUsed = false;
                foreach (var pin in project.Pins)
                {
                    if (isSectionUsed) break;

                    foreach (var sentenceGroup in pin.SentenceGroup)
                    {
                        if (isSectionUsed) break;

                        foreach (var sentence in sentenceGroup.Sentences)
                        {
                            if (isSectionUsed) break;

                            foreach (var step in sentence.Steps)
                            {
                                if (isSectionUsed) break;

                                if (string.Compare(section.Name, step.SectionName, true) == 0)
                                {
                                    isSectionUsed = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!isSectionUsed)
                {
                    errorMessage = "Section " + section.Name + " is not used!";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every step's section name must equal a section name exactly, with case counted. The
        /// reported step number is the step's 1-based position in its sentence.
        /// </summary>
        private bool VerifySentenceUsed(NY1ProjectFile project, out string errorMessage)
        {
            errorMessage = string.Empty;

            foreach (var pin in project.Pins)
            {
                foreach (var sentenceGroup in pin.SentenceGroup)
                {
                    foreach (var sentence in sentenceGroup.Sentences)
                    {
                        foreach (var step in sentence.Steps)
                        {
                            var isSentencedInSection = false;
                            foreach (var section in project.Sections)
                            {
                                if (section.Name == step.SectionName)
                                {
                                    isSentencedInSection = true;
                                    break;
                                }
                            }

                            if (!isSentencedInSection)
                            {
                                var stepIndex = sentence.Steps.IndexOf(step) + 1;
                                errorMessage = string.Format("Please reset section in step {0} of sentence {1}.", stepIndex, sentence.Name);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For groups of the given pin, and only for OKY and OKY2, this fails when the group has no
        /// sentences or when any step has a null or empty section name. stepIndex counts from 0
        /// across all sentences of one group, so the fifth step in the group is reported as "Step
        /// 004".
        /// </summary>
        private bool VerifyTable(NY1ProjectFile project, PinNames pinName, out string errorMessage)
        {
            errorMessage = string.Empty;

            foreach (var pin in project.Pins)
            {
                foreach (var sentenceGroup in pin.SentenceGroup)
                {
                    var stepIndex = 0;
                    var pinText = sentenceGroup.Name.Remove(sentenceGroup.Name.IndexOf('_'));

                    if (string.Compare(pinText, pinName.ToString()) == 0)
                    {
                        if (pinName == PinNames.OKY || pinName == PinNames.OKY2)
                        {
                            if (sentenceGroup.Sentences.Count == 0)
                            {
                                if (!project.IcName.ToString().Contains("03A") && !project.IcName.ToString().Contains("03B"))
                                {
                                    errorMessage = ChipSpecification.GetPinText(pinText) + " sentence " + (sentenceGroup.Name.Contains("Page0") ? string.Empty : "(2nd mode) ") + " can not be empty!";
                                }
                                else errorMessage = "Sentence can not be empty!";
                                return false;
                            }

                            foreach (var sentence in sentenceGroup.Sentences)
                            {
                                foreach (var step in sentence.Steps)
                                {
                                    if (string.IsNullOrEmpty(step.SectionName))
                                    {
                                        errorMessage = "Step " + stepIndex.ToString("000") + " of sentence " + sentence.Name + (sentenceGroup.Name.Contains("Page0") ? string.Empty : " (2nd mode) ") + " is empty!";
                                        return false;
                                    }
                                    stepIndex++;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
