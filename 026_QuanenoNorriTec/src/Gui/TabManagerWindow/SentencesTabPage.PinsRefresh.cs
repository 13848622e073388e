/*
 * Keeps the sentence drop-downs of one sentences tab in step with the chip model, the pin settings
 * and the stored start and end sentences of each trigger group. A single private method switches
 * on the tab's Name to pick a layout (OKY or OKY2, page 0 or page 1), then on the chip family,
 * then on the OKY1 mode and each pin's input setting. For each trigger it either fills the combo
 * box and checks the stored end against the new list, or writes "0" back and disables the
 * controls. OKY lists run from "1" to the count from GetOKYSelectSentencesCount, while IO1, IO2
 * and POP lists are the strings returned by GetIOSelectSentencesCount. The method shares
 * totalCount, currentSentences and projectData with the rest of the partial class. A final pass
 * sets OKY ranges to "1" when all pins are outputs, so that pass always has the last word on those
 * ranges.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    /// <summary>
    /// Tab 頁面: 語句
    /// </summary>
    public partial class SentencesTabPage : TabPage
    {
        #region -- @Step: Refresh Combox and On/Off --
        /// <summary>
        /// Rebuilds the sentence drop-downs of this tab and brings the stored sentence ranges in
        /// line with them. Which controls are touched depends on this tab's Name (trigger and
        /// page), the chip model and the pin settings. A stored end sentence that the rebuilt list
        /// no longer offers is reset to "0". A trigger that cannot be used in the current setup has
        /// both start and end set to "0". Calling this changes project data as well as the UI.
        /// </summary>
        private void RefreshPinsSetting(Project.IProject ProjectData)
        {

            // The tab's Name picks the trigger and page. A name not listed here leaves every
            // control unchanged, but the OKY block after the switch still runs.
            switch (this.Name)
            {
                // Page 0 uses the G1 controls for every trigger. The chip model picks one of three
                // layouts below. A chip in none of the three lists leaves all G1 controls and
                // stored ranges as they were, and only the OKY pass after the switch applies to
                // it.
                case "OKY_Page0":
                    // EV, NY1B007A, NY1B107A, NY1B207A, NY1C007A and Unknow share one layout: OKY,
                    // IO1, IO2 and power-on play on page 0.
                    if (ProjectData.IcName == IcSeries.EV ||
                        ProjectData.IcName == IcSeries.NY1B007A ||
                        ProjectData.IcName == IcSeries.NY1B107A ||
                        ProjectData.IcName == IcSeries.NY1B207A ||
                        ProjectData.IcName == IcSeries.NY1C007A ||
                        ProjectData.IcName == IcSeries.Unknown)
                    {
                        // In low-active OKY mode with all other pins as outputs, only OKY can
                        // trigger. IO1, IO2 and POP are reset and disabled below, even if their
                        // pins are set as inputs.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // The group box is switched on before the lookup. In this mode the OKY
                            // area is therefore enabled even when no "OKY" script or "OKY_Page0"
                            // group exists. The branches inside the lookup switch only the label
                            // and the combo box.
                            G1OKYGroupBox.Enabled = true;
                            // This is paired with the ResumeDrawing call after the loops. The
                            // loops exit only through break, so both calls always run. A return or
                            // a throw placed between them would leave the combo box without its
                            // matching resume.
                            G1OKYCombox.SuspendDrawing();

                            // The lookup takes the first script named "OKY" and, inside it, the
                            // first group named "OKY_Page0". If neither is found, the combo box is
                            // left as it was, though its group box has already been enabled.
                            foreach (IScript Script in projectData.Pins)
                            {
                                // String == in C# is an ordinal, case-sensitive comparison. Only a
                                // script named exactly "OKY" is used; "oky" or "OKY " is passed
                                // over.
                                if (Script.Name == "OKY")
                                {
                                    // SentenceGroup holds the per-page groups of this script. The
                                    // loop stops at the first entry named "OKY_Page0" and ignores
                                    // any later duplicate.
                                    foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                    {
                                        if (Sentence.Name == "OKY_Page0")
                                        {
                                            // A group with no sentences cannot offer a range. Its
                                            // start and end are reset to "0" in the else branch
                                            // and its controls are disabled.
                                            if (Sentence.Sentences.Count > 0)
                                            {
                                                // Both are switched on here because the empty-group
                                                // branch below switches them off. Without this, a
                                                // group that gains sentences after an earlier empty
                                                // refresh would keep a greyed label and combo box.
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;
                                                // The list holds the numbers "1" to totalCount as
                                                // strings. For example, a totalCount of 3 gives "1",
                                                // "2", "3". A totalCount of zero or less adds
                                                // nothing, which the empty-list branch below
                                                // handles.
                                                totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                // Clearing first keeps the list from growing across
                                                // refreshes. Without it, two refreshes with
                                                // totalCount 3 would leave six items, "1" to "3"
                                                // twice. Clearing also drops the current selection,
                                                // which is then set again from the stored end below.
                                                G1OKYCombox.Items.Clear();

                                                // For example, a totalCount of 4 gives the items
                                                // "1", "2", "3" and "4" in that order, so the item
                                                // at index i holds the text of i + 1.
                                                for (int number = 1; number <= totalCount; number++)
                                                {
                                                    G1OKYCombox.Items.Add(number.ToString());
                                                }

                                                // The list can only be empty here when totalCount is
                                                // below 1 even though the group holds sentences.
                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    // Contains compares with string equality, so the
                                                    // stored end must be the exact decimal text. "3"
                                                    // matches an item, but "03" or " 3" does not.
                                                    if (G1OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        // The selection comes from the stored value and not
                                                        // from the old on-screen choice. For example, a
                                                        // stored end of "2" with totalCount 3 selects the
                                                        // second item, whatever was shown before.
                                                        G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // "0" never appears in a list that starts at "1", so
                                                        // it marks the end as unset. Only the end is reset
                                                        // here; the start sentence is kept.
                                                        Sentence.EndSentenceName = "0";
                                                        // With SelectedItem set to null no item is chosen,
                                                        // so the box shows nothing while the stored end is
                                                        // "0".
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // This path is reached only when the group has
                                                    // sentences but totalCount is below 1, for example
                                                    // 0. The end goes to "0", and the start is kept as
                                                    // in the stale-end case.
                                                    Sentence.EndSentenceName = "0";
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    // The combo box is disabled after its items are
                                                    // cleared, so the user cannot open an empty list.
                                                    // The stored start sentence is not touched on this
                                                    // path.
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                // Unlike the stale-end case above, both start and
                                                // end are reset when the group has no sentences.
                                                SetSentenceStartEnd("OKY"
                                                    , "OKY_Page0"
                                                    , "0"
                                                    , "0");
                                                // The label is switched off together with the combo
                                                // box. The group box, enabled before the lookup,
                                                // stays on.
                                                G1OKYLabel.Enabled = false;
                                                G1OKYCombox.SelectedText = "";
                                                G1OKYCombox.Items.Clear();
                                                G1OKYCombox.Enabled = false;
                                            }

                                            // These breaks leave only the loops, so the
                                            // ResumeDrawing call after them is always reached.
                                            break;
                                        }
                                        
                                    }

                                    // This break leaves the script loop after the first script
                                    // named "OKY", whether or not that script had an "OKY_Page0"
                                    // group. Later scripts with the same name are never searched.
                                    break;
                                }
                                
                            }

                            // This is paired with the SuspendDrawing call before the loops. It
                            // runs whether or not a matching script and group were found.
                            G1OKYCombox.ResumeDrawing();

                            // In this mode IO1, IO2 and POP are never offered. Their page-0 ranges
                            // go back to "0" so no stale range stays stored for a trigger the user
                            // cannot set.
                            SetSentenceStartEnd("IO1"
                                , "IO1_Page0", "0", "0");
                            // The IO1 box is emptied as well as the stored range, so it cannot
                            // show a number that the model now holds as "0". The combo box's own
                            // Enabled flag is left unchanged; only the group box is switched off
                            // below.
                            G1IO1ComboBox.SelectedText = "";
                            G1IO1ComboBox.Items.Clear();

                            // When Io3 later becomes an input outside this mode, the Io3 branch
                            // switches this group box and the combo box on again.
                            G1IO1GroupBox.Enabled = false;

                            // IO2_Page0 is found by script name "IO2" and group name. Its model
                            // range is changed even though the IO2 list is not rebuilt in this
                            // mode.
                            SetSentenceStartEnd("IO2"
                                , "IO2_Page0", "0", "0");
                            G1IO2ComboBox.SelectedText = "";
                            G1IO2ComboBox.Items.Clear();
                            // The IO2 area stays disabled until a later refresh in which this
                            // low-active all-output mode no longer holds and Io4 is an input.
                            G1IO2GroupBox.Enabled = false;              


                            // POP is cleared here even when power-on play is enabled. In
                            // low-active all-output mode this branch is taken, so the
                            // EnPowerOnPlay test in the else branch is never reached.
                            SetSentenceStartEnd("POP"
                                , "POP_Page0", "0", "0");
                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();

                            G1POPGroupBox.Enabled = false;
                        }
                        else
                        {
                            // If OKY1 is an input, the OKY list is filled just as in the
                            // low-active branch. IO1, IO2 and POP are then decided by their own
                            // settings below instead of being cleared.
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                // The label is switched on here before the lookup, while the
                                // low-active branch switches it on only for a non-empty group. The
                                // empty-group case below still switches it off again.
                                G1OKYLabel.Enabled = true;
                                G1OKYGroupBox.Enabled = true;

                                // This is the same first-match lookup as the low-active branch:
                                // the first "OKY" script, then its first "OKY_Page0" group.
                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY_Page0")
                                            {
                                                // The same three outcomes follow as above. A valid
                                                // stored end is selected, a stale end becomes "0",
                                                // and an empty group has its start and end reset.
                                                if (Sentence.Sentences.Count > 0)
                                                {
                                                    G1OKYLabel.Enabled = true;
                                                    G1OKYCombox.Enabled = true;
                                                    // totalCount is a member of this class and not a
                                                    // local. This call overwrites whatever count an
                                                    // earlier step or another method left in it.
                                                    totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                    G1OKYCombox.Items.Clear();

                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G1OKYCombox.Items.Add(number.ToString());
                                                    }

                                                    if (G1OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G1OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            // The stale end is written straight to the group. No
                                                            // other method is called, so for OKY_Page0 only
                                                            // EndSentenceName changes on this path.
                                                            Sentence.EndSentenceName = "0";
                                                            G1OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                        G1OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // SetSentenceStartEnd finds the group again by
                                                    // script and group name; the loop variable Sentence
                                                    // is not passed to it.
                                                    SetSentenceStartEnd("OKY"
                                                        , "OKY_Page0"
                                                        , "0"
                                                        , "0");
                                                    G1OKYLabel.Enabled = false;
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }

                                                break;
                                            }
                                            
                                        }

                                        break;
                                    }
                                    
                                }

                                G1OKYCombox.ResumeDrawing();

                            }
                            else
                            {
                                // If OKY1 is not an input but all other pins are outputs, the OKY
                                // list is still filled from OKY_Page0. The group box is then
                                // enabled below whenever that list has items.
                                if (ProjectServices.IsAllOutputPins())
                                {
                                    // As in the other lookups, only the first "OKY" script and its
                                    // first "OKY_Page0" group are used. The group box is not
                                    // touched inside this lookup.
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "OKY_Page0")
                                                {
                                                    if (Sentence.Sentences.Count > 0)
                                                    {
                                                        // The label is switched on only on this path. The
                                                        // empty case below leaves the label as it is.
                                                        G1OKYLabel.Enabled = true;
                                                        G1OKYCombox.Enabled = true;
                                                        totalCount = GetOKYSelectSentencesCount("OKY_Page0");

                                                        // As elsewhere, clearing before adding means the
                                                        // item count after the loop equals totalCount when
                                                        // it is positive and is zero otherwise. The
                                                        // group-box check below reads that count.
                                                        G1OKYCombox.Items.Clear();

                                                        for (int number = 1; number <= totalCount; number++)
                                                        {
                                                            G1OKYCombox.Items.Add(number.ToString());
                                                        }

                                                        // Unlike the other OKY branches, the stored end is
                                                        // selected without a Contains test and is never
                                                        // reset to "0" here, so the stored value stays
                                                        // exactly as it was.
                                                        G1OKYCombox.SelectedItem = Sentence.EndSentenceName;

                                                    }
                                                    else
                                                    {
                                                        // With no sentences, only the display is cleared.
                                                        // Neither the stored range nor the label changes on
                                                        // this path, and the empty list then switches the
                                                        // group box off in the check below.
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();

                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise the OKY page-0 range is cleared to "0" and the
                                    // list emptied, which leaves the group box disabled below.
                                    SetSentenceStartEnd("OKY"
                                        , "OKY_Page0"
                                        , "0"
                                        , "0");

                                    // Emptying the items is what makes the count check below
                                    // switch the group box off on this path.
                                    G1OKYCombox.SelectedText = "";
                                    G1OKYCombox.Items.Clear();
                                }

                                // For this chip family, the group box state follows only whether
                                // the OKY list ended up with any items.
                                if (G1OKYCombox.Items.Count <= 0)
                                {
                                    // For example, three sentences with totalCount 3 leave three
                                    // items and switch the group box on, while an empty group
                                    // leaves none and switches it off. If no "OKY_Page0" group is
                                    // found, the items left from the previous refresh are counted
                                    // instead.
                                    G1OKYGroupBox.Enabled = false;
                                }
                                else
                                {
                                    G1OKYGroupBox.Enabled = true;
                                }
                            }

                            // The Io3 setting decides whether the IO1 trigger is offered.
                            if (ProjectData.Settings.Io3.IsInput)
                            {
                                // The group box is switched on first. This undoes a disable left
                                // by a previous refresh in which Io3 was not an input or the
                                // low-active all-output mode held.
                                G1IO1GroupBox.Enabled = true;
                                // This is paired with the ResumeDrawing call at the end of this
                                // branch. Only break statements come in between, so the pair
                                // always completes.
                                G1IO1ComboBox.SuspendDrawing();

                                // The combo box may have been disabled by an earlier empty list.
                                // It is switched on before the new list is known and switched off
                                // again below only if the list turns out empty.
                                G1IO1ComboBox.Enabled = true;
                                // Clearing happens before GetIOSelectSentencesCount is called, so
                                // the items reflect only the values returned now.
                                G1IO1ComboBox.Items.Clear();

                                // Items are added exactly as returned, so the offered numbers need
                                // not start at "1". The stored end must match one of these strings
                                // exactly to stay selected.
                                List<string> NumberList = GetIOSelectSentencesCount("IO1_Page0");
                                // For example, a returned list of "2", "3" and "5" becomes three
                                // items in that order. A stored end of "5" then stays selected,
                                // while a stored "4" is not among them and is reset to "0" below.
                                foreach (string Number in NumberList)
                                {
                                    G1IO1ComboBox.Items.Add(Number);
                                }

                                // If no numbers are returned, the IO1 range is reset to "0" and
                                // the combo box disabled, while the group box stays enabled.
                                if (G1IO1ComboBox.Items.Count > 0)
                                {
                                    // The stored end is checked against the list only when the
                                    // list has items. The first "IO1" script and its first
                                    // "IO1_Page0" group are used.
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        // The list is built without the group. If no "IO1" script
                                        // or "IO1_Page0" group exists, the items stay filled,
                                        // nothing is selected and no stored value changes.
                                        if (Script.Name == "IO1")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "IO1_Page0")
                                                {
                                                    if (G1IO1ComboBox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1IO1ComboBox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // As with OKY, "0" marks an end that the current
                                                        // list does not offer. The start sentence is left as
                                                        // it is.
                                                        Sentence.EndSentenceName = "0";
                                                        G1IO1ComboBox.SelectedItem = null;
                                                    }
                                                    break;
                                                }
                                            }
                                            // This break leaves the script loop after the first
                                            // "IO1" script, even when its page-0 group was not
                                            // found.
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // With no numbers to offer, both start and end of IO1_Page0
                                    // return to "0". The stale-end case above keeps the start
                                    // instead.
                                    SetSentenceStartEnd("IO1"
                                        , "IO1_Page0"
                                        , "0"
                                        , "0");
                                    // SelectedText and Items are both cleared, so no text from the
                                    // previous list stays in the box.
                                    G1IO1ComboBox.SelectedText = "";
                                    G1IO1ComboBox.Items.Clear();
                                    G1IO1ComboBox.Enabled = false;
                                }

                                // This is paired with the SuspendDrawing call at the top of this
                                // branch and runs on both the filled and the empty path.
                                G1IO1ComboBox.ResumeDrawing();

                            }
                            else
                            {
                                // If Io3 is not an input, IO1 cannot trigger. Its range is reset
                                // and its group box disabled.
                                SetSentenceStartEnd("IO1"
                                    , "IO1_Page0"
                                    , "0"
                                    , "0");
                                // The stored range is reset first and then the display. The combo
                                // box's Enabled flag is not changed; only the group box is
                                // switched off below.
                                G1IO1ComboBox.SelectedText = "";
                                G1IO1ComboBox.Items.Clear();

                                G1IO1GroupBox.Enabled = false;
                            }

                            // The Io4 setting decides whether the IO2 trigger is offered. It
                            // follows the same rules as IO1 above.
                            if (ProjectData.Settings.Io4.IsInput)
                            {
                                // IO2 reads Io4 to decide whether it may trigger. The steps below
                                // mirror the IO1 block one for one, with the IO2 controls and the
                                // "IO2_Page0" key.
                                G1IO2GroupBox.Enabled = true;
                                G1IO2ComboBox.SuspendDrawing();

                                G1IO2ComboBox.Enabled = true;
                                G1IO2ComboBox.Items.Clear();

                                // Whatever strings the call returns become the items unchanged and
                                // in the same order. For example, a returned "1" and "4" offer
                                // only those two ends.
                                List<string> NumberList = GetIOSelectSentencesCount("IO2_Page0");
                                foreach (string Number in NumberList)
                                {
                                    G1IO2ComboBox.Items.Add(Number);
                                }

                                if (G1IO2ComboBox.Items.Count > 0)
                                {
                                    // The "IO2" script and its "IO2_Page0" group are found by
                                    // first match, as for IO1. If either is missing, the new items
                                    // are left with nothing selected.
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "IO2")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "IO2_Page0")
                                                {
                                                    if (G1IO2ComboBox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1IO2ComboBox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // A stored end that is not among the returned
                                                        // strings becomes "0", for example "7" when only "1"
                                                        // and "4" are offered. The start is kept.
                                                        Sentence.EndSentenceName = "0";
                                                        G1IO2ComboBox.SelectedItem = null;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty return resets both ends of IO2_Page0 and disables
                                    // only the combo box.
                                    SetSentenceStartEnd("IO2"
                                        , "IO2_Page0"
                                        , "0"
                                        , "0");
                                    G1IO2ComboBox.SelectedText = "";
                                    G1IO2ComboBox.Items.Clear();
                                    G1IO2ComboBox.Enabled = false;
                                }


                                // This closes the SuspendDrawing call made at the top of this Io4
                                // branch, on both the filled and the empty path.
                                G1IO2ComboBox.ResumeDrawing();
                            }
                            else
                            {
                                // When Io4 is not an input, IO2_Page0 goes back to "0" and the G1
                                // IO2 group box is switched off.
                                SetSentenceStartEnd("IO2"
                                    , "IO2_Page0"
                                    , "0"
                                    , "0");
                                G1IO2ComboBox.SelectedText = "";
                                G1IO2ComboBox.Items.Clear();
                                G1IO2GroupBox.Enabled = false;
                            }

                            // POP is offered only when power-on play is enabled and not assigned
                            // to OKY1. If either condition fails, the POP page-0 range is reset to
                            // "0" and its group box disabled.
                            if (projectData.Settings.EnPowerOnPlay == true && projectData.Settings.EnPowerOnForOky1 == false)
                            {
                                // The POP group box is switched on before its list is known. An
                                // empty list below disables only the combo box.
                                G1POPGroupBox.Enabled = true;
                                G1POPComboBox.SuspendDrawing();

                                G1POPComboBox.Enabled = true;
                                G1POPComboBox.Items.Clear();

                                // POP numbers come from the same call as the IO lists, keyed by
                                // "POP_Page0".
                                List<string> NumberList = GetIOSelectSentencesCount("POP_Page0");
                                // For example, a returned "3" alone gives the single item "3". A
                                // stored end of "3" is then selected, and any other stored end
                                // becomes "0".
                                foreach (string Number in NumberList)
                                {
                                    G1POPComboBox.Items.Add(Number);
                                }

                                if (G1POPComboBox.Items.Count > 0)
                                {
                                    // The first "POP" script and its first "POP_Page0" group are
                                    // used, as for the IO triggers.
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "POP")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "POP_Page0")
                                                {
                                                    if (G1POPComboBox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1POPComboBox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1POPComboBox.SelectedItem = null;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty POP list resets both ends of POP_Page0 to "0",
                                    // while a stale end above resets only the end.
                                    SetSentenceStartEnd("POP"
                                        , "POP_Page0"
                                        , "0"
                                        , "0");
                                    G1POPComboBox.SelectedText = "";
                                    G1POPComboBox.Items.Clear();
                                    G1POPComboBox.Enabled = false;
                                }

                                G1POPComboBox.ResumeDrawing();
                            }
                            else
                            {
                                // With power-on play off or given to OKY1, POP_Page0 is cleared
                                // and the POP group box is switched off. The combo box's own
                                // Enabled flag is left as it was.
                                SetSentenceStartEnd("POP"
                                    , "POP_Page0"
                                    , "0"
                                    , "0");
                                G1POPComboBox.SelectedText = "";
                                G1POPComboBox.Items.Clear();
                                G1POPGroupBox.Enabled = false;
                            }
                        }


                        // For this chip family, the demo group is enabled regardless of pin
                        // settings. Its list counts currentSentences, not any trigger group.
                        G1DemoGroupBox.Enabled = true;
                        // currentSentences is a member of this class and is not read from any
                        // trigger group here. The demo list length therefore does not depend on
                        // the pin settings or on OKY_Page0.
                        if (currentSentences.Count > 0)
                        {
                            G1DemoComboBox.Enabled = true;
                            // The current selection is saved as text before Items.Clear, because
                            // clearing the items drops the selection.
                            string CurrentDemoNumber = string.Empty;
                            // A null SelectedItem means nothing was chosen. CurrentDemoNumber then
                            // stays empty and no selection is restored below.
                            if (G1DemoComboBox.SelectedItem != null)
                            {
                                CurrentDemoNumber = G1DemoComboBox.SelectedItem.ToString();
                            }

                            G1DemoComboBox.Items.Clear();
                            // For example, with 5 current sentences the list is "1" to "5". A
                            // previous selection of "4" is restored; a previous "6" leaves nothing
                            // selected.
                            for (int number = 1; number <= currentSentences.Count; number++)
                            {
                                G1DemoComboBox.Items.Add(number.ToString());
                            }

                            if (CurrentDemoNumber != string.Empty && G1DemoComboBox.Items.Contains(CurrentDemoNumber))
                            {
                                G1DemoComboBox.SelectedItem = CurrentDemoNumber;
                            }
                        }
                        else
                        {
                            // With no current sentences, the demo list is emptied and disabled,
                            // but its group box stays enabled.
                            G1DemoComboBox.Items.Clear();
                            G1DemoComboBox.Enabled = false;
                        }

                    }
                    else if (ProjectData.IcName == IcSeries.NY1B005A ||
                             ProjectData.IcName == IcSeries.NY1B105A)
                    {
                        // NY1B005A and NY1B105A have no IO2 in this layout. Only OKY, IO1 and POP
                        // are handled, and the IO2 controls are never touched.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {

                            // This follows the same low-active all-output pattern as the first
                            // family: the group box is switched on before the lookup, then the
                            // page-0 OKY list is rebuilt and the stored end is checked against it.
                            G1OKYGroupBox.Enabled = true;
                            G1OKYCombox.SuspendDrawing();

                            // First "OKY" script, first "OKY_Page0" group, as in every OKY lookup
                            // in this method.
                            foreach (IScript Script in projectData.Pins)
                            {
                                if (Script.Name == "OKY")
                                {
                                    foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                    {
                                        if (Sentence.Name == "OKY_Page0")
                                        {
                                            // The result depends on the sentence count. With none,
                                            // start and end are reset through SetSentenceStartEnd;
                                            // with some, the list is rebuilt from
                                            // GetOKYSelectSentencesCount.
                                            if (Sentence.Sentences.Count > 0)
                                            {
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;
                                                // totalCount is overwritten here. After the refresh
                                                // it holds whatever the last OKY lookup that ran
                                                // stored in it.
                                                totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                G1OKYCombox.Items.Clear();

                                                // For example, a totalCount of 2 gives "1" and "2".
                                                // A stored end of "2" stays selected, while a stored
                                                // "3" becomes "0".
                                                for (int number = 1; number <= totalCount; number++)
                                                {
                                                    G1OKYCombox.Items.Add(number.ToString());
                                                }

                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    if (G1OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // Sentences are present but the count is not above
                                                    // 0, so only the end goes to "0".
                                                    Sentence.EndSentenceName = "0";
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                // Both ends of OKY_Page0 return to "0", and the
                                                // label is switched off together with the combo box.
                                                SetSentenceStartEnd("OKY"
                                                    , "OKY_Page0"
                                                    , "0"
                                                    , "0");
                                                G1OKYLabel.Enabled = false;
                                                G1OKYCombox.SelectedText = "";
                                                G1OKYCombox.Items.Clear();
                                                G1OKYCombox.Enabled = false;
                                            }
                                            break;
                                        }
                                    }
                                    break;
                                }

                            }

                            G1OKYCombox.ResumeDrawing();

                            // In low-active all-output mode on these chips, only IO1 and POP are
                            // reset; there is no IO2 range to clear.
                            SetSentenceStartEnd("IO1"
                                , "IO1_Page0", "0", "0");
                            // On these chips the IO1 area is blocked in low-active all-output mode
                            // in the same way as for the first family: the stored range, the items
                            // and the group box are all cleared.
                            G1IO1ComboBox.SelectedText = "";
                            G1IO1ComboBox.Items.Clear();

                            G1IO1GroupBox.Enabled = false;

                            // POP_Page0 is reset here regardless of the power-on play settings,
                            // which are tested only when this mode does not hold.
                            SetSentenceStartEnd("POP"
                                , "POP_Page0", "0", "0");
                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();

                            G1POPGroupBox.Enabled = false;
                        }
                        else
                        {
                            // Unlike the first family, the label is not switched before the
                            // lookup; it follows the sentence count inside the lookup.
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                G1OKYGroupBox.Enabled = true;
                                // This SuspendDrawing is matched by the ResumeDrawing call after
                                // the loops.
                                G1OKYCombox.SuspendDrawing();

                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY_Page0")
                                            {
                                                if (Sentence.Sentences.Count > 0)
                                                {
                                                    G1OKYLabel.Enabled = true;
                                                    G1OKYCombox.Enabled = true;
                                                    // This is the same count and rebuild as in the
                                                    // low-active branch above. The combo box ends up
                                                    // holding "1" to totalCount, or nothing.
                                                    totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                    G1OKYCombox.Items.Clear();

                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G1OKYCombox.Items.Add(number.ToString());
                                                    }

                                                    if (G1OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G1OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G1OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                        G1OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // Both ends of OKY_Page0 return to "0" when the
                                                    // group has no sentences.
                                                    SetSentenceStartEnd("OKY"
                                                        , "OKY_Page0"
                                                        , "0"
                                                        , "0");
                                                    G1OKYLabel.Enabled = false;
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }

                                                break;
                                            }
                                        }

                                        break;
                                    }
                                }

                                G1OKYCombox.ResumeDrawing();

                            }
                            else
                            {
                                // On these chips, when OKY1 is not an input and all other pins are
                                // outputs, the OKY page-0 range is first set to "1" and "1". The
                                // list is then rebuilt, so the selection below picks the stored
                                // end, which is now "1".
                                if (ProjectServices.IsAllOutputPins())
                                {
                                    // The range is set to "1" and "1" before the lookup, even if
                                    // OKY_Page0 turns out to have no sentences. For an empty group
                                    // this stored "1" stays, because the display branch below and
                                    // the pass after the switch both leave an empty group's range
                                    // alone.
                                    SetSentenceStartEnd("OKY"
                                        , "OKY_Page0"
                                        , "1"
                                        , "1");

                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "OKY_Page0")
                                                {
                                                    if (Sentence.Sentences.Count > 0)
                                                    {
                                                        G1OKYLabel.Enabled = true;
                                                        G1OKYCombox.Enabled = true;
                                                        // The count is fetched after the range was set to
                                                        // "1". Whenever totalCount is 1 or more, the list
                                                        // therefore contains "1" and the selection below
                                                        // finds it.
                                                        totalCount = GetOKYSelectSentencesCount("OKY_Page0");

                                                        G1OKYCombox.Items.Clear();

                                                        for (int number = 1; number <= totalCount; number++)
                                                        {
                                                            G1OKYCombox.Items.Add(number.ToString());
                                                        }

                                                        // The stored end was just set to "1", so with
                                                        // totalCount of 1 or more this selects the first
                                                        // item. With an empty list no item matches and
                                                        // nothing is selected.
                                                        G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // An empty group only loses its displayed items
                                                        // here; the range set to "1" above is kept.
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }

                                    }
                                }
                                else
                                {
                                    // If not all pins are outputs, the OKY page-0 range is cleared
                                    // to "0".
                                    SetSentenceStartEnd("OKY"
                                        , "OKY_Page0"
                                        , "0"
                                        , "0");

                                    // Clearing the items keeps the disabled OKY box from showing
                                    // numbers that no longer match the stored "0".
                                    G1OKYCombox.SelectedText = "";
                                    G1OKYCombox.Items.Clear();
                                }

                                // For these chips, the OKY group box is disabled in this branch
                                // whatever the list holds. This differs from the first chip
                                // family, which enables it whenever the list has items.
                                G1OKYGroupBox.Enabled = false;
                            }
                            // IO1 follows the same Io3 rules as in the first chip family.
                            if (ProjectData.Settings.Io3.IsInput)
                            {
                                // On these chips IO1 is offered from the Io3 setting, with the
                                // same list, match and reset rules as the first family; only IO2
                                // is absent.
                                G1IO1GroupBox.Enabled = true;
                                G1IO1ComboBox.SuspendDrawing();

                                G1IO1ComboBox.Enabled = true;
                                G1IO1ComboBox.Items.Clear();

                                // The IO1 numbers come from the "IO1_Page0" key. An empty result
                                // leads to the reset path below.
                                List<string> NumberList = GetIOSelectSentencesCount("IO1_Page0");
                                foreach (string Number in NumberList)
                                {
                                    G1IO1ComboBox.Items.Add(Number);
                                }

                                if (G1IO1ComboBox.Items.Count > 0)
                                {
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "IO1")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "IO1_Page0")
                                                {
                                                    if (G1IO1ComboBox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1IO1ComboBox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // The returned list decides what counts as valid. A
                                                        // stored end that is missing from it becomes "0",
                                                        // and the start stays.
                                                        Sentence.EndSentenceName = "0";
                                                        G1IO1ComboBox.SelectedItem = null;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // When no numbers are returned, both ends of IO1_Page0 are
                                    // cleared and only the combo box is disabled; the group box
                                    // stays on.
                                    SetSentenceStartEnd("IO1"
                                        , "IO1_Page0"
                                        , "0"
                                        , "0");
                                    G1IO1ComboBox.SelectedText = "";
                                    G1IO1ComboBox.Items.Clear();
                                    G1IO1ComboBox.Enabled = false;
                                }


                                G1IO1ComboBox.ResumeDrawing();

                            }
                            else
                            {
                                // When Io3 is not an input, IO1 cannot trigger on these chips
                                // either. The range and list are cleared and the group box is
                                // switched off.
                                SetSentenceStartEnd("IO1"
                                    , "IO1_Page0"
                                    , "0"
                                    , "0");
                                G1IO1ComboBox.SelectedText = "";
                                G1IO1ComboBox.Items.Clear();

                                G1IO1GroupBox.Enabled = false;
                            }

                            // POP follows the same power-on play rules as in the first chip
                            // family.
                            if (projectData.Settings.EnPowerOnPlay == true && projectData.Settings.EnPowerOnForOky1 == false)
                            {
                                // POP on these chips repeats the block of the first family: group
                                // box and combo box on, list from "POP_Page0", and the stored end
                                // checked against it.
                                G1POPGroupBox.Enabled = true;
                                G1POPComboBox.SuspendDrawing();


                                G1POPComboBox.Enabled = true;
                                G1POPComboBox.Items.Clear();

                                List<string> NumberList = GetIOSelectSentencesCount("POP_Page0");
                                foreach (string Number in NumberList)
                                {
                                    G1POPComboBox.Items.Add(Number);
                                }

                                // An empty returned list takes the else branch and resets both
                                // ends of POP_Page0. A non-empty list only checks the stored end.
                                if (G1POPComboBox.Items.Count > 0)
                                {
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "POP")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "POP_Page0")
                                                {
                                                    if (G1POPComboBox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1POPComboBox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1POPComboBox.SelectedItem = null;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SetSentenceStartEnd("POP"
                                        , "POP_Page0"
                                        , "0"
                                        , "0");
                                    G1POPComboBox.SelectedText = "";
                                    G1POPComboBox.Items.Clear();
                                    G1POPComboBox.Enabled = false;
                                }

                                G1POPComboBox.ResumeDrawing();
                            }
                            else
                            {
                                // With power-on play off or assigned to OKY1, POP_Page0 is cleared
                                // and its group box is switched off.
                                SetSentenceStartEnd("POP"
                                    , "POP_Page0"
                                    , "0"
                                    , "0");
                                G1POPComboBox.SelectedText = "";
                                G1POPComboBox.Items.Clear();
                                G1POPGroupBox.Enabled = false;
                            }
                        }


                        // The demo list is rebuilt the same way as for the first chip family,
                        // keeping the previous selection if it still exists.
                        G1DemoGroupBox.Enabled = true;
                        // The demo list here does not depend on which OKY branch ran above; it
                        // always follows the length of currentSentences.
                        if (currentSentences.Count > 0)
                        {
                            G1DemoComboBox.Enabled = true;
                            string CurrentDemoNumber = string.Empty;
                            if (G1DemoComboBox.SelectedItem != null)
                            {
                                // SelectedItem holds one of the number strings added earlier.
                                // ToString therefore returns text such as "4" that can be compared
                                // with the new items.
                                CurrentDemoNumber = G1DemoComboBox.SelectedItem.ToString();
                            }

                            G1DemoComboBox.Items.Clear();
                            for (int number = 1; number <= currentSentences.Count; number++)
                            {
                                G1DemoComboBox.Items.Add(number.ToString());
                            }

                            // For example, if currentSentences drops from 5 to 3 and "5" was
                            // chosen before, the new list is "1" to "3" and nothing is selected.
                            if (CurrentDemoNumber != string.Empty && G1DemoComboBox.Items.Contains(CurrentDemoNumber))
                            {
                                G1DemoComboBox.SelectedItem = CurrentDemoNumber;
                            }
                        }
                        else
                        {
                            G1DemoComboBox.Items.Clear();
                            // With the list empty, the combo box is switched off while the group
                            // box stays enabled.
                            G1DemoComboBox.Enabled = false;
                        }
                    }
                    else if (ProjectData.IcName == IcSeries.NY1A003A ||
                             ProjectData.IcName == IcSeries.NY1A103A ||
                             ProjectData.IcName == IcSeries.NY1A003B ||
                             ProjectData.IcName == IcSeries.NY1A103B)
                    {
                        // NY1A003A, NY1A103A, NY1A003B and NY1A103B have only OKY and POP on this
                        // page. The IO1 and IO2 controls and ranges are never touched for them.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // The group box is switched on before the lookup, as for the other
                            // families. Whether the combo box is usable then depends on the
                            // OKY_Page0 sentences.
                            G1OKYGroupBox.Enabled = true;
                            G1OKYCombox.SuspendDrawing();
                            // First "OKY" script, first "OKY_Page0" group. If either is missing,
                            // nothing in the list changes.
                            foreach (IScript Script in projectData.Pins)
                            {
                                if (Script.Name == "OKY")
                                {
                                    foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                    {
                                        if (Sentence.Name == "OKY_Page0")
                                        {
                                            if (Sentence.Sentences.Count > 0)
                                            {
                                                // The OKY label is not toggled for this chip family,
                                                // unlike the other families.
                                                G1OKYCombox.Enabled = true;
                                                // For example, a totalCount of 5 gives "1" to "5". A
                                                // stored end of "5" is kept, while "6" becomes "0".
                                                totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                G1OKYCombox.Items.Clear();

                                                for (int number = 1; number <= totalCount; number++)
                                                {
                                                    G1OKYCombox.Items.Add(number.ToString());
                                                }

                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    if (G1OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // This path is reached only when sentences are
                                                    // present and totalCount is below 1. The end becomes
                                                    // "0" and the start is kept.
                                                    Sentence.EndSentenceName = "0";
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                // With no sentences, both start and end are reset
                                                // and the combo box disabled. The group box stays
                                                // enabled.
                                                SetSentenceStartEnd("OKY"
                                                    , "OKY_Page0"
                                                    , "0"
                                                    , "0");
                                                G1OKYCombox.SelectedText = "";
                                                G1OKYCombox.Items.Clear();
                                                G1OKYCombox.Enabled = false;
                                            }
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }

                            G1OKYCombox.ResumeDrawing();

                            // In low-active all-output mode, only POP needs clearing on these
                            // chips.
                            SetSentenceStartEnd("POP"
                                , "POP_Page0", "0", "0");
                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();

                            // The POP group box stays off until a refresh in which this mode no
                            // longer holds and power-on play is on and not assigned to OKY1.
                            G1POPGroupBox.Enabled = false;
                        }
                        else
                        {
                            // OKY1 as an input fills the list with the same rules as above.
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                // With OKY1 as an input, the group box is switched on and the list
                                // is rebuilt. The label is not touched on this path either.
                                G1OKYGroupBox.Enabled = true;
                                G1OKYCombox.SuspendDrawing();
                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY_Page0")
                                            {
                                                if (Sentence.Sentences.Count > 0)
                                                {

                                                    G1OKYCombox.Enabled = true;
                                                    // As in the other branches, totalCount is
                                                    // overwritten and the list is cleared before it is
                                                    // filled again.
                                                    totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                    G1OKYCombox.Items.Clear();

                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G1OKYCombox.Items.Add(number.ToString());
                                                    }

                                                    if (G1OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G1OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G1OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G1OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                        G1OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // An empty group has both ends cleared and only its
                                                    // combo box disabled; the group box switched on
                                                    // above stays on.
                                                    SetSentenceStartEnd("OKY"
                                                        , "OKY_Page0"
                                                        , "0"
                                                        , "0");
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                G1OKYCombox.ResumeDrawing();

                            }
                            else
                            {
                                // There is no all-outputs special case for these chips. If OKY1 is
                                // not an input, the OKY range is cleared and its group box
                                // disabled.
                                SetSentenceStartEnd("OKY"
                                    , "OKY_Page0"
                                    , "0"
                                    , "0");
                                // Clearing the items means no stale number is shown when this OKY
                                // area is next enabled, until the list is rebuilt.
                                G1OKYCombox.SelectedText = "";
                                G1OKYCombox.Items.Clear();
                                G1OKYGroupBox.Enabled = false;
                            }

                            // POP follows the same power-on play rules as on the other chips.
                            if (projectData.Settings.EnPowerOnPlay == true && projectData.Settings.EnPowerOnForOky1 == false)
                            {
                                // This uses the same POP condition and steps as the other
                                // families, with the G1 POP controls and the "POP_Page0" key.
                                G1POPGroupBox.Enabled = true;
                                G1POPComboBox.SuspendDrawing();

                                G1POPComboBox.Enabled = true;
                                G1POPComboBox.Items.Clear();

                                // The POP numbers are fetched by the same call the IO triggers
                                // use, and the returned strings are added unchanged.
                                List<string> NumberList = GetIOSelectSentencesCount("POP_Page0");
                                foreach (string Number in NumberList)
                                {
                                    G1POPComboBox.Items.Add(Number);
                                }

                                if (G1POPComboBox.Items.Count > 0)
                                {
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "POP")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "POP_Page0")
                                                {
                                                    if (G1POPComboBox.Items.Contains(Sentence.EndSentenceName))
                                                    {
                                                        G1POPComboBox.SelectedItem = Sentence.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G1POPComboBox.SelectedItem = null;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // When no numbers are returned, both ends are reset and the
                                    // combo box is disabled; the group box stays on.
                                    SetSentenceStartEnd("POP"
                                        , "POP_Page0"
                                        , "0"
                                        , "0");
                                    G1POPComboBox.SelectedText = "";
                                    G1POPComboBox.Items.Clear();
                                    G1POPComboBox.Enabled = false;
                                }

                                G1POPComboBox.ResumeDrawing();

                            }
                            else
                            {
                                // With POP off, the range, the list and the group box are all
                                // cleared.
                                SetSentenceStartEnd("POP"
                                    , "POP_Page0"
                                    , "0"
                                    , "0");
                                G1POPComboBox.SelectedText = "";
                                G1POPComboBox.Items.Clear();
                                G1POPGroupBox.Enabled = false;
                            }
                        }


                        // The demo list is rebuilt with the previous selection kept when still
                        // present.
                        G1DemoGroupBox.Enabled = true;
                        // The demo rebuild runs after every branch of this family, including the
                        // low-active all-output mode.
                        if (currentSentences.Count > 0)
                        {
                            G1DemoComboBox.Enabled = true;
                            string CurrentDemoNumber = string.Empty;
                            if (G1DemoComboBox.SelectedItem != null)
                            {
                                CurrentDemoNumber = G1DemoComboBox.SelectedItem.ToString();
                            }

                            G1DemoComboBox.Items.Clear();
                            for (int number = 1; number <= currentSentences.Count; number++)
                            {
                                G1DemoComboBox.Items.Add(number.ToString());
                            }

                            if (CurrentDemoNumber != string.Empty && G1DemoComboBox.Items.Contains(CurrentDemoNumber))
                            {
                                G1DemoComboBox.SelectedItem = CurrentDemoNumber;
                            }
                        }
                        else
                        {
                            G1DemoComboBox.Items.Clear();
                            G1DemoComboBox.Enabled = false;
                        }
                    }
                    // Leaving the switch here means the page-0 tab never touches the G2 controls
                    // or any "_Page1" group. The only exception is the OKY pass after the switch,
                    // which also rewrites OKY_Page1.
                    break;
                // Page 1 uses the G2 controls and the "_Page1" groups. Only the first two chip
                // families are handled here; for NY1A003A, NY1A103A, NY1A003B and NY1A103B no
                // branch matches, so nothing on page 1 changes for them.
                case "OKY_Page1":
                    // Page 1 is handled only when Io5 is not in normal mode. Otherwise nothing in
                    // this case changes, including the page-2 demo list, though the OKY block
                    // after the switch still runs.
                    if (ProjectData.Settings.Io5.IsNormalMode != true)
                    {
                        // The chip grouping matches page 0, and every group name uses the "_Page1"
                        // suffix with the G2 controls.
                        if (ProjectData.IcName == IcSeries.EV ||
                        ProjectData.IcName == IcSeries.NY1B007A ||
                        ProjectData.IcName == IcSeries.NY1B107A ||
                        ProjectData.IcName == IcSeries.NY1B207A ||
                        ProjectData.IcName == IcSeries.NY1C007A ||
                        ProjectData.IcName == IcSeries.Unknown)
                        {
                            // In low-active all-output mode, only OKY can trigger on page 1. IO1,
                            // IO2 and POP for page 1 are reset and disabled below.
                            if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                            {
                                // As on page 0, the G2 OKY group box is switched on before the
                                // lookup in this mode.
                                G2OKYGroupBox.Enabled = true;
                                G2OKYCombox.SuspendDrawing();
                                // First "OKY" script and, inside it, the first "OKY_Page1" group.
                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY_Page1")
                                            {
                                                if (Sentence.Sentences.Count > 0)
                                                {
                                                    G2OKYLabel.Enabled = true;
                                                    G2OKYCombox.Enabled = true;
                                                    // The count is taken for "OKY_Page1", separately
                                                    // from page 0. For example, a count of 2 here gives
                                                    // "1" and "2", whatever page 0 offers.
                                                    totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                                    G2OKYCombox.Items.Clear();

                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G2OKYCombox.Items.Add(number.ToString());
                                                    }

                                                    if (G2OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G2OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Sentences are present but the count is below 1, so
                                                        // the end goes to "0" and the start stays.
                                                        Sentence.EndSentenceName = "0";
                                                        G2OKYCombox.SelectedText = "";
                                                        G2OKYCombox.Items.Clear();
                                                        G2OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // On page 1, an OKY group with no sentences has only
                                                    // its end reset to "0" and keeps its start. Page 0
                                                    // instead resets both through SetSentenceStartEnd.
                                                    Sentence.EndSentenceName = "0";
                                                    // The label and combo box are switched off and the
                                                    // list is emptied. The start sentence kept above
                                                    // remains stored for this empty group.
                                                    G2OKYLabel.Enabled = false;
                                                    G2OKYCombox.SelectedText = "";
                                                    G2OKYCombox.Items.Clear();
                                                    G2OKYCombox.Enabled = false;
                                                }
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                G2OKYCombox.ResumeDrawing();

                                // These are the page-1 counterparts of the IO1, IO2 and POP resets
                                // done for page 0 in this mode.
                                SetSentenceStartEnd("IO1"
                                    , "IO1_Page1", "0", "0");
                                // The stored IO1_Page1 range is cleared first and then the G2 IO1
                                // list, so the model and the display both hold nothing.
                                G2IO1ComboBox.SelectedText = "";
                                G2IO1ComboBox.Items.Clear();
                                G2IO1GroupBox.Enabled = false;

                                // IO2 page 1 is reset the same way; the Io4 setting is not
                                // consulted in this mode.
                                SetSentenceStartEnd("IO2"
                                    , "IO2_Page1", "0", "0");
                                G2IO2ComboBox.SelectedText = "";
                                G2IO2ComboBox.Items.Clear();
                                G2IO2GroupBox.Enabled = false;

                                // POP page 1 is cleared even if power-on play is on, because the
                                // EnPowerOnPlay test appears only in the else branch.
                                SetSentenceStartEnd("POP"
                                    , "POP_Page1", "0", "0");
                                G2POPComboBox.SelectedText = "";
                                G2POPComboBox.Items.Clear();

                                G2POPGroupBox.Enabled = false;
                            }
                            else
                            {
                                // OKY1 as an input fills the page-1 OKY list with the same rules
                                // as above.
                                if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                                {
                                    // The page-1 OKY group box is switched on here; the label
                                    // follows the sentence count inside the lookup.
                                    G2OKYGroupBox.Enabled = true;
                                    G2OKYCombox.SuspendDrawing();
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "OKY_Page1")
                                                {
                                                    if (Sentence.Sentences.Count > 0)
                                                    {
                                                        G2OKYLabel.Enabled = true;
                                                        G2OKYCombox.Enabled = true;
                                                        // For example, a totalCount of 3 gives "1", "2" and
                                                        // "3". A stored page-1 end of "3" is kept, while "4"
                                                        // becomes "0".
                                                        totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                                        G2OKYCombox.Items.Clear();

                                                        for (int number = 1; number <= totalCount; number++)
                                                        {
                                                            G2OKYCombox.Items.Add(number.ToString());
                                                        }

                                                        if (G2OKYCombox.Items.Count > 0)
                                                        {
                                                            if (G2OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                            {
                                                                G2OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                            }
                                                            else
                                                            {
                                                                Sentence.EndSentenceName = "0";
                                                                G2OKYCombox.SelectedItem = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2OKYCombox.SelectedText = "";
                                                            G2OKYCombox.Items.Clear();
                                                            G2OKYCombox.Enabled = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // This path writes EndSentenceName directly instead
                                                        // of calling SetSentenceStartEnd, so
                                                        // StartSentenceName of OKY_Page1 is left as stored.
                                                        Sentence.EndSentenceName = "0";
                                                        G2OKYLabel.Enabled = false;
                                                        G2OKYCombox.SelectedText = "";
                                                        G2OKYCombox.Items.Clear();
                                                        G2OKYCombox.Enabled = false;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    G2OKYCombox.ResumeDrawing();

                                }
                                else
                                {
                                    // If OKY1 is not an input, the page-1 OKY range is cleared and
                                    // its group box disabled. Page 1 has no all-outputs special
                                    // case for this chip family.
                                    SetSentenceStartEnd("OKY"
                                        , "OKY_Page1"
                                        , "0"
                                        , "0");
                                    // The items are emptied so the disabled box shows no number
                                    // for a range that is now "0".
                                    G2OKYCombox.SelectedText = "";
                                    G2OKYCombox.Items.Clear();
                                    G2OKYGroupBox.Enabled = false;
                                }

                                // IO1 on page 1 follows Io3, as on page 0, with its numbers keyed
                                // by "IO1_Page1".
                                if (ProjectData.Settings.Io3.IsInput)
                                {
                                    // The G2 IO1 group box and combo box are switched back on
                                    // before the list is known, undoing a disable from an earlier
                                    // refresh.
                                    G2IO1GroupBox.Enabled = true;
                                    G2IO1ComboBox.SuspendDrawing();

                                    G2IO1ComboBox.Enabled = true;
                                    G2IO1ComboBox.Items.Clear();

                                    // The numbers for page 1 are fetched with the "IO1_Page1" key,
                                    // separately from the page-0 list.
                                    List<string> NumberList = GetIOSelectSentencesCount("IO1_Page1");
                                    foreach (string Number in NumberList)
                                    {
                                        G2IO1ComboBox.Items.Add(Number);
                                    }

                                    if (G2IO1ComboBox.Items.Count > 0)
                                    {
                                        // The "IO1" script's "IO1_Page1" group is found by first
                                        // match. If the script or group is missing, the new items
                                        // are left with nothing selected.
                                        foreach (IScript Script in projectData.Pins)
                                        {
                                            if (Script.Name == "IO1")
                                            {
                                                foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                                {
                                                    if (Sentence.Name == "IO1_Page1")
                                                    {
                                                        if (G2IO1ComboBox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2IO1ComboBox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2IO1ComboBox.SelectedItem = null;
                                                        }
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no page-1 IO1 numbers, both ends return to "0" and
                                        // only the combo box is disabled.
                                        SetSentenceStartEnd("IO1"
                                            , "IO1_Page1"
                                            , "0"
                                            , "0");
                                        G2IO1ComboBox.SelectedText = "";
                                        G2IO1ComboBox.Items.Clear();
                                        G2IO1ComboBox.Enabled = false;
                                    }

                                    G2IO1ComboBox.ResumeDrawing();

                                }
                                else
                                {
                                    // When Io3 is not an input, the page-1 IO1 range, items and
                                    // group box are all cleared.
                                    SetSentenceStartEnd("IO1"
                                        , "IO1_Page1"
                                        , "0"
                                        , "0");
                                    G2IO1ComboBox.SelectedText = "";
                                    G2IO1ComboBox.Items.Clear();

                                    G2IO1GroupBox.Enabled = false;
                                }

                                // IO2 on page 1 follows Io4, with its numbers keyed by
                                // "IO2_Page1".
                                if (ProjectData.Settings.Io4.IsInput)
                                {
                                    // IO2 on page 1 repeats the IO1 steps with the G2 IO2
                                    // controls.
                                    G2IO2GroupBox.Enabled = true;
                                    G2IO2ComboBox.SuspendDrawing();

                                    G2IO2ComboBox.Enabled = true;
                                    G2IO2ComboBox.Items.Clear();

                                    // Whatever strings come back for "IO2_Page1" become the items,
                                    // unchanged and in order.
                                    List<string> NumberList = GetIOSelectSentencesCount("IO2_Page1");
                                    foreach (string Number in NumberList)
                                    {
                                        G2IO2ComboBox.Items.Add(Number);
                                    }

                                    if (G2IO2ComboBox.Items.Count > 0)
                                    {
                                        foreach (IScript Script in projectData.Pins)
                                        {
                                            if (Script.Name == "IO2")
                                            {
                                                foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                                {
                                                    if (Sentence.Name == "IO2_Page1")
                                                    {
                                                        if (G2IO2ComboBox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2IO2ComboBox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            // A stored end that is not offered for IO2_Page1
                                                            // becomes "0"; the start stays.
                                                            Sentence.EndSentenceName = "0";
                                                            G2IO2ComboBox.SelectedItem = null;
                                                        }
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An empty list for IO2_Page1 clears both ends and
                                        // disables only the combo box.
                                        SetSentenceStartEnd("IO2"
                                            , "IO2_Page1"
                                            , "0"
                                            , "0");
                                        G2IO2ComboBox.SelectedText = "";
                                        G2IO2ComboBox.Items.Clear();
                                        G2IO2ComboBox.Enabled = false;
                                    }

                                    G2IO2ComboBox.ResumeDrawing();

                                }
                                else
                                {
                                    // When Io4 is not an input, IO2_Page1 goes back to "0" and its
                                    // group box is switched off.
                                    SetSentenceStartEnd("IO2"
                                        , "IO2_Page1"
                                        , "0"
                                        , "0");
                                    G2IO2ComboBox.SelectedText = "";
                                    G2IO2ComboBox.Items.Clear();
                                    G2IO2GroupBox.Enabled = false;
                                }

                                // POP on page 1 uses the same power-on play condition as page 0.
                                if (projectData.Settings.EnPowerOnPlay == true && projectData.Settings.EnPowerOnForOky1 == false)
                                {
                                    // The G2 POP group box is switched on before the list is
                                    // built, as on page 0.
                                    G2POPGroupBox.Enabled = true;
                                    G2POPComboBox.SuspendDrawing();

                                    G2POPComboBox.Enabled = true;
                                    G2POPComboBox.Items.Clear();

                                    // The page-1 POP numbers are fetched with the "POP_Page1" key.
                                    List<string> NumberList = GetIOSelectSentencesCount("POP_Page1");
                                    foreach (string Number in NumberList)
                                    {
                                        G2POPComboBox.Items.Add(Number);
                                    }

                                    if (G2POPComboBox.Items.Count > 0)
                                    {
                                        foreach (IScript Script in projectData.Pins)
                                        {
                                            if (Script.Name == "POP")
                                            {
                                                foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                                {
                                                    if (Sentence.Name == "POP_Page1")
                                                    {
                                                        if (G2POPComboBox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2POPComboBox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2POPComboBox.SelectedItem = null;
                                                        }
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no page-1 POP numbers, both ends of POP_Page1
                                        // become "0".
                                        SetSentenceStartEnd("POP"
                                            , "POP_Page1"
                                            , "0"
                                            , "0");
                                        G2POPComboBox.SelectedText = "";
                                        G2POPComboBox.Items.Clear();
                                        G2POPComboBox.Enabled = false;
                                    }
                                    G2POPComboBox.ResumeDrawing();
                                }
                                else
                                {
                                    // With power-on play off or given to OKY1, POP_Page1 is
                                    // cleared and its group box is switched off.
                                    SetSentenceStartEnd("POP"
                                        , "POP_Page1"
                                        , "0"
                                        , "0");
                                    G2POPComboBox.SelectedText = "";
                                    G2POPComboBox.Items.Clear();
                                    G2POPGroupBox.Enabled = false;
                                }
                            }


                            // The page-1 demo list is rebuilt from currentSentences, keeping the
                            // previous selection if it still exists.
                            G2DemoGroupBox.Enabled = true;
                            // The page-1 demo list reads the same currentSentences as the page-0
                            // lists, so both offer the same numbers; only the restored selection
                            // can differ.
                            if (currentSentences.Count > 0)
                            {
                                G2DemoComboBox.Enabled = true;
                                string CurrentDemoNumber = string.Empty;
                                if (G2DemoComboBox.SelectedItem != null)
                                {
                                    CurrentDemoNumber = G2DemoComboBox.SelectedItem.ToString();
                                }

                                G2DemoComboBox.Items.Clear();
                                for (int number = 1; number <= currentSentences.Count; number++)
                                {
                                    G2DemoComboBox.Items.Add(number.ToString());
                                }

                                // For example, with 4 current sentences and "2" chosen before, the
                                // list is "1" to "4" and "2" is chosen again.
                                if (CurrentDemoNumber != string.Empty && G2DemoComboBox.Items.Contains(CurrentDemoNumber))
                                {
                                    G2DemoComboBox.SelectedItem = CurrentDemoNumber;
                                }
                            }
                            else
                            {
                                G2DemoComboBox.Items.Clear();
                                G2DemoComboBox.Enabled = false;
                            }
                        }
                        else if (ProjectData.IcName == IcSeries.NY1B005A ||
                             ProjectData.IcName == IcSeries.NY1B105A)
                        {
                            // NY1B005A and NY1B105A on page 1 handle OKY, IO1 and POP only. The G2
                            // IO2 controls are never touched.
                            if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                            {
                                // In low-active all-output mode on page 1 for these chips, OKY is
                                // offered while IO1 and POP for page 1 are cleared.
                                G2OKYGroupBox.Enabled = true;
                                G2OKYCombox.SuspendDrawing();
                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY_Page1")
                                            {
                                                if (Sentence.Sentences.Count > 0)
                                                {
                                                    G2OKYLabel.Enabled = true;
                                                    G2OKYCombox.Enabled = true;
                                                    // The page-1 count replaces totalCount. For example,
                                                    // 2 gives "1" and "2", and a stored end of "2" stays
                                                    // selected.
                                                    totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                                    G2OKYCombox.Items.Clear();

                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G2OKYCombox.Items.Add(number.ToString());
                                                    }

                                                    if (G2OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G2OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G2OKYCombox.SelectedText = "";
                                                        G2OKYCombox.Items.Clear();
                                                        G2OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // As elsewhere on page 1, only the end is reset for
                                                    // an empty OKY group.
                                                    Sentence.EndSentenceName = "0";
                                                    G2OKYLabel.Enabled = false;
                                                    G2OKYCombox.SelectedText = "";
                                                    G2OKYCombox.Items.Clear();
                                                    G2OKYCombox.Enabled = false;
                                                }
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                G2OKYCombox.ResumeDrawing();

                                // In low-active all-output mode, IO1 and POP for page 1 are
                                // cleared; IO2 is not part of this layout.
                                SetSentenceStartEnd("IO1"
                                    , "IO1_Page1", "0", "0");
                                // IO1_Page1 is cleared in both the model and the display, and its
                                // group box is switched off, whatever Io3 says.
                                G2IO1ComboBox.SelectedText = "";
                                G2IO1ComboBox.Items.Clear();
                                G2IO1GroupBox.Enabled = false;

                                // POP_Page1 is cleared here without checking the power-on play
                                // settings.
                                SetSentenceStartEnd("POP"
                                    , "POP_Page1", "0", "0");
                                G2POPComboBox.SelectedText = "";
                                G2POPComboBox.Items.Clear();

                                G2POPGroupBox.Enabled = false;
                            }
                            else
                            {
                                if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                                {
                                    // With OKY1 as an input on page 1, the group box is switched
                                    // on and the list is then rebuilt from OKY_Page1.
                                    G2OKYGroupBox.Enabled = true;
                                    G2OKYCombox.SuspendDrawing();
                                    foreach (IScript Script in projectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                            {
                                                if (Sentence.Name == "OKY_Page1")
                                                {
                                                    if (Sentence.Sentences.Count > 0)
                                                    {
                                                        G2OKYLabel.Enabled = true;
                                                        G2OKYCombox.Enabled = true;
                                                        // For example, a totalCount of 1 gives the single
                                                        // item "1", and any stored end other than "1"
                                                        // becomes "0".
                                                        totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                                        G2OKYCombox.Items.Clear();

                                                        for (int number = 1; number <= totalCount; number++)
                                                        {
                                                            G2OKYCombox.Items.Add(number.ToString());
                                                        }

                                                        if (G2OKYCombox.Items.Count > 0)
                                                        {
                                                            if (G2OKYCombox.Items.Contains(Sentence.EndSentenceName))
                                                            {
                                                                G2OKYCombox.SelectedItem = Sentence.EndSentenceName;
                                                            }
                                                            else
                                                            {
                                                                Sentence.EndSentenceName = "0";
                                                                G2OKYCombox.SelectedItem = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2OKYCombox.SelectedText = "";
                                                            G2OKYCombox.Items.Clear();
                                                            G2OKYCombox.Enabled = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Sentence.EndSentenceName = "0";
                                                        G2OKYLabel.Enabled = false;
                                                        G2OKYCombox.SelectedText = "";
                                                        G2OKYCombox.Items.Clear();
                                                        G2OKYCombox.Enabled = false;
                                                    }
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    G2OKYCombox.ResumeDrawing();

                                }
                                else
                                {
                                    // Unlike page 0 for these chips, page 1 has no step that
                                    // forces the range to "1". The OKY range is simply cleared.
                                    SetSentenceStartEnd("OKY"
                                        , "OKY_Page1"
                                        , "0"
                                        , "0");

                                    // The items are cleared after the range, so the display and
                                    // the model both hold nothing for OKY page 1.
                                    G2OKYCombox.SelectedText = "";
                                    G2OKYCombox.Items.Clear();
                                    G2OKYGroupBox.Enabled = false;
                                }

                                // IO1 on page 1 follows Io3 with the same list rules.
                                if (ProjectData.Settings.Io3.IsInput)
                                {
                                    // IO1 on page 1 for these chips: group box and combo box on,
                                    // with the list from "IO1_Page1".
                                    G2IO1GroupBox.Enabled = true;
                                    G2IO1ComboBox.SuspendDrawing();

                                    G2IO1ComboBox.Enabled = true;
                                    G2IO1ComboBox.Items.Clear();

                                    List<string> NumberList = GetIOSelectSentencesCount("IO1_Page1");
                                    foreach (string Number in NumberList)
                                    {
                                        G2IO1ComboBox.Items.Add(Number);
                                    }

                                    if (G2IO1ComboBox.Items.Count > 0)
                                    {
                                        // First "IO1" script, first "IO1_Page1" group. Without
                                        // them nothing is selected.
                                        foreach (IScript Script in projectData.Pins)
                                        {
                                            if (Script.Name == "IO1")
                                            {
                                                foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                                {
                                                    if (Sentence.Name == "IO1_Page1")
                                                    {
                                                        if (G2IO1ComboBox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2IO1ComboBox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2IO1ComboBox.SelectedItem = null;
                                                        }
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With an empty list, both ends of IO1_Page1 become "0"
                                        // and the combo box is switched off, while the group box
                                        // stays on.
                                        SetSentenceStartEnd("IO1"
                                            , "IO1_Page1"
                                            , "0"
                                            , "0");
                                        G2IO1ComboBox.SelectedText = "";
                                        G2IO1ComboBox.Items.Clear();
                                        G2IO1ComboBox.Enabled = false;
                                    }

                                    G2IO1ComboBox.ResumeDrawing();

                                }
                                else
                                {
                                    // When Io3 is not an input, IO1_Page1 is cleared and its group
                                    // box is switched off.
                                    SetSentenceStartEnd("IO1"
                                        , "IO1_Page1"
                                        , "0"
                                        , "0");
                                    G2IO1ComboBox.SelectedText = "";
                                    G2IO1ComboBox.Items.Clear();

                                    G2IO1GroupBox.Enabled = false;
                                }

                                // POP on page 1 uses the same power-on play condition.
                                if (projectData.Settings.EnPowerOnPlay == true && projectData.Settings.EnPowerOnForOky1 == false)
                                {
                                    // POP on page 1 for these chips, with the list from
                                    // "POP_Page1".
                                    G2POPGroupBox.Enabled = true;
                                    G2POPComboBox.SuspendDrawing();

                                    G2POPComboBox.Enabled = true;
                                    G2POPComboBox.Items.Clear();

                                    List<string> NumberList = GetIOSelectSentencesCount("POP_Page1");
                                    foreach (string Number in NumberList)
                                    {
                                        G2POPComboBox.Items.Add(Number);
                                    }

                                    // A non-empty list checks only the stored end, while an empty
                                    // one resets both ends.
                                    if (G2POPComboBox.Items.Count > 0)
                                    {
                                        foreach (IScript Script in projectData.Pins)
                                        {
                                            if (Script.Name == "POP")
                                            {
                                                foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                                {
                                                    if (Sentence.Name == "POP_Page1")
                                                    {
                                                        if (G2POPComboBox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2POPComboBox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2POPComboBox.SelectedItem = null;
                                                        }
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        SetSentenceStartEnd("POP"
                                            , "POP_Page1"
                                            , "0"
                                            , "0");
                                        G2POPComboBox.SelectedText = "";
                                        G2POPComboBox.Items.Clear();
                                        G2POPComboBox.Enabled = false;
                                    }
                                    G2POPComboBox.ResumeDrawing();
                                }
                                else
                                {
                                    // POP_Page1 is cleared and its group box switched off when
                                    // power-on play is off or assigned to OKY1.
                                    SetSentenceStartEnd("POP"
                                        , "POP_Page1"
                                        , "0"
                                        , "0");
                                    G2POPComboBox.SelectedText = "";
                                    G2POPComboBox.Items.Clear();
                                    G2POPGroupBox.Enabled = false;
                                }
                            }


                            // The page-1 demo list is rebuilt the same way as on page 0.
                            G2DemoGroupBox.Enabled = true;
                            // This demo rebuild also runs after the low-active all-output branch,
                            // so the demo list can be used even when only OKY can trigger.
                            if (currentSentences.Count > 0)
                            {
                                G2DemoComboBox.Enabled = true;
                                string CurrentDemoNumber = string.Empty;
                                if (G2DemoComboBox.SelectedItem != null)
                                {
                                    CurrentDemoNumber = G2DemoComboBox.SelectedItem.ToString();
                                }

                                G2DemoComboBox.Items.Clear();
                                for (int number = 1; number <= currentSentences.Count; number++)
                                {
                                    G2DemoComboBox.Items.Add(number.ToString());
                                }

                                if (CurrentDemoNumber != string.Empty && G2DemoComboBox.Items.Contains(CurrentDemoNumber))
                                {
                                    G2DemoComboBox.SelectedItem = CurrentDemoNumber;
                                }
                            }
                            else
                            {
                                G2DemoComboBox.Items.Clear();
                                G2DemoComboBox.Enabled = false;
                            }
                        }
                    }
                    // This ends the page-1 case. When Io5 is in normal mode, the switch leaves
                    // page 1 here without changing anything.
                    break;
                // The OKY2 trigger has its own page-0 tab. It uses the G1 OKY2 controls plus the
                // G1 demo controls it shares with the OKY page-0 tab.
                case "OKY2_Page0":
                    // OKY2 is handled only for the EV chip. For any other chip, this page's
                    // controls and ranges are left unchanged.
                    if (ProjectData.IcName == IcSeries.EV)
                    {
                        // This test uses the OKY1 options, not OKY2. Low-active OKY1 with all
                        // other pins as outputs disables OKY2 and resets its page-0 range.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // OKY2_Page0 is cleared in both the model and the display, and the
                            // OKY2 group box is switched off. The OKY2 input setting is not
                            // consulted in this mode.
                            SetSentenceStartEnd("OKY2"
                                , "OKY2_Page0", "0", "0");
                            G1OKY2Combox.SelectedText = "";
                            G1OKY2Combox.Items.Clear();
                            G1OKY2GroupBox.Enabled = false;
                        }
                        else
                        {
                            // When OKY1 does not take over, the OKY2 trigger is offered according
                            // to its own input setting.
                            if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                            {
                                // With OKY2 as an input, the group box is switched on before the
                                // lookup; the label and combo box follow the sentence count.
                                G1OKY2GroupBox.Enabled = true;
                                G1OKY2Combox.SuspendDrawing();
                                // First "OKY2" script and its first "OKY2_Page0" group. If either
                                // is missing, the list stays as it was.
                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY2")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY2_Page0")
                                            {
                                                if (Sentence.Sentences.Count > 0)
                                                {
                                                    G1OKY2Label.Enabled = true;
                                                    G1OKY2Combox.Enabled = true;
                                                    // The OKY2 list is built the same way as the OKY
                                                    // list: "1" to the returned count, as strings.
                                                    totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                                                    G1OKY2Combox.Items.Clear();

                                                    // For example, a totalCount of 3 gives "1", "2" and
                                                    // "3", and a stored end of "2" stays selected.
                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G1OKY2Combox.Items.Add(number.ToString());
                                                    }

                                                    if (G1OKY2Combox.Items.Count > 0)
                                                    {
                                                        if (G1OKY2Combox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G1OKY2Combox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            // A stored end that is not offered becomes "0", for
                                                            // example "4" with three items. The start stays.
                                                            Sentence.EndSentenceName = "0";
                                                            G1OKY2Combox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Sentences are present but the count is below 1, so
                                                        // the end becomes "0" and the combo box is switched
                                                        // off.
                                                        Sentence.EndSentenceName = "0";
                                                        G1OKY2Combox.SelectedText = "";
                                                        G1OKY2Combox.Items.Clear();
                                                        G1OKY2Combox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // An OKY2 group with no sentences has only its end
                                                    // reset to "0"; its start is kept.
                                                    Sentence.EndSentenceName = "0";
                                                    G1OKY2Label.Enabled = false;
                                                    G1OKY2Combox.SelectedText = "";
                                                    G1OKY2Combox.Items.Clear();
                                                    G1OKY2Combox.Enabled = false;
                                                }
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                G1OKY2Combox.ResumeDrawing();

                            }
                            else
                            {
                                // If OKY2 is not an input, its page-0 range is reset to "0" and
                                // its group box disabled.
                                SetSentenceStartEnd("OKY2"
                                    , "OKY2_Page0"
                                    , "0"
                                    , "0");
                                // Clearing the items leaves no number on show for a range that is
                                // now "0".
                                G1OKY2Combox.SelectedText = "";
                                G1OKY2Combox.Items.Clear();
                                G1OKY2GroupBox.Enabled = false;
                            }
                   
                        }

                        // The OKY2 page-0 tab drives the same G1 demo controls as the OKY page-0
                        // tab and rebuilds them the same way.
                        G1DemoGroupBox.Enabled = true;
                        // The demo list is rebuilt even when OKY2 was just disabled above, because
                        // this code sits outside the OKY1 and OKY2 tests.
                        if (currentSentences.Count > 0)
                        {
                            G1DemoComboBox.Enabled = true;
                            string CurrentDemoNumber = string.Empty;
                            if (G1DemoComboBox.SelectedItem != null)
                            {
                                CurrentDemoNumber = G1DemoComboBox.SelectedItem.ToString();
                            }

                            G1DemoComboBox.Items.Clear();
                            for (int number = 1; number <= currentSentences.Count; number++)
                            {
                                G1DemoComboBox.Items.Add(number.ToString());
                            }

                            if (CurrentDemoNumber != string.Empty && G1DemoComboBox.Items.Contains(CurrentDemoNumber))
                            {
                                G1DemoComboBox.SelectedItem = CurrentDemoNumber;
                            }
                        }
                        else
                        {
                            G1DemoComboBox.Items.Clear();
                            G1DemoComboBox.Enabled = false;
                        }
                    }
                    // This leaves the case. The only later step is the OKY pass, which never
                    // touches OKY2 groups.
                    break;
                // The page-1 OKY2 tab uses the G2 OKY2 controls and the G2 demo controls.
                case "OKY2_Page1":
                    // OKY2 page 1 needs both the EV chip and Io5 not in normal mode. If either
                    // fails, nothing in this case changes.
                    if (ProjectData.IcName == IcSeries.EV && ProjectData.Settings.Io5.IsNormalMode != true)
                    {
                        // As on page 0, the OKY1 options decide whether OKY2 is shut off.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // OKY2_Page1 is cleared in both the model and the display, and its
                            // group box is switched off, without a look at the OKY2 input setting.
                            SetSentenceStartEnd("OKY2"
                                , "OKY2_Page1", "0", "0");
                            G2OKY2Combox.SelectedText = "";
                            G2OKY2Combox.Items.Clear();
                            G2OKY2GroupBox.Enabled = false;
                        }
                        else
                        {
                            if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                            {
                                // With OKY2 as an input, the group box is switched on and the
                                // page-1 list is then rebuilt.
                                G2OKY2GroupBox.Enabled = true;
                                G2OKY2Combox.SuspendDrawing();
                                foreach (IScript Script in projectData.Pins)
                                {
                                    if (Script.Name == "OKY2")
                                    {
                                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                                        {
                                            if (Sentence.Name == "OKY2_Page1")
                                            {
                                                if (Sentence.Sentences.Count > 0)
                                                {
                                                    G2OKY2Label.Enabled = true;
                                                    G2OKY2Combox.Enabled = true;
                                                    // For example, a totalCount of 2 gives "1" and "2".
                                                    // A stored end of "2" is kept, while "3" becomes
                                                    // "0".
                                                    totalCount = GetOKYSelectSentencesCount("OKY2_Page1");
                                                    G2OKY2Combox.Items.Clear();

                                                    for (int number = 1; number <= totalCount; number++)
                                                    {
                                                        G2OKY2Combox.Items.Add(number.ToString());
                                                    }

                                                    if (G2OKY2Combox.Items.Count > 0)
                                                    {
                                                        if (G2OKY2Combox.Items.Contains(Sentence.EndSentenceName))
                                                        {
                                                            G2OKY2Combox.SelectedItem = Sentence.EndSentenceName;
                                                        }
                                                        else
                                                        {
                                                            Sentence.EndSentenceName = "0";
                                                            G2OKY2Combox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // This path is reached only when sentences are
                                                        // present and the count is below 1.
                                                        Sentence.EndSentenceName = "0";
                                                        G2OKY2Combox.SelectedText = "";
                                                        G2OKY2Combox.Items.Clear();
                                                        G2OKY2Combox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // As on the other OKY2 page, an empty group has only
                                                    // its end reset.
                                                    Sentence.EndSentenceName = "0";
                                                    G2OKY2Label.Enabled = false;
                                                    G2OKY2Combox.SelectedText = "";
                                                    G2OKY2Combox.Items.Clear();
                                                    G2OKY2Combox.Enabled = false;
                                                }
                                                break;
                                            }
                                        }

                                        break;
                                    }
                                }
                                G2OKY2Combox.ResumeDrawing();

                            }
                            else
                            {
                                // If OKY2 is not an input, the page-1 OKY2 range is cleared and
                                // its group box disabled.
                                SetSentenceStartEnd("OKY2"
                                    , "OKY2_Page1"
                                    , "0"
                                    , "0");
                                // The items are cleared so nothing is shown for the page-1 range
                                // that is now "0".
                                G2OKY2Combox.SelectedText = "";
                                G2OKY2Combox.Items.Clear();
                                G2OKY2GroupBox.Enabled = false;
                            }

                        }

                        // The G2 demo controls are shared with the OKY page-1 tab and rebuilt from
                        // currentSentences.
                        G2DemoGroupBox.Enabled = true;
                        // The G2 demo rebuild runs whatever happened to OKY2 above.
                        if (currentSentences.Count > 0)
                        {
                            G2DemoComboBox.Enabled = true;
                            string CurrentDemoNumber = string.Empty;
                            if (G2DemoComboBox.SelectedItem != null)
                            {
                                CurrentDemoNumber = G2DemoComboBox.SelectedItem.ToString();
                            }

                            G2DemoComboBox.Items.Clear();
                            for (int number = 1; number <= currentSentences.Count; number++)
                            {
                                G2DemoComboBox.Items.Add(number.ToString());
                            }

                            if (CurrentDemoNumber != string.Empty && G2DemoComboBox.Items.Contains(CurrentDemoNumber))
                            {
                                G2DemoComboBox.SelectedItem = CurrentDemoNumber;
                            }
                        }
                        else
                        {
                            G2DemoComboBox.Items.Clear();
                            G2DemoComboBox.Enabled = false;
                        }
                    }
                    // This ends the switch; control always continues to the OKY pass below.
                    break;
            }

            #region -- Fef:#4259 --

            // This runs after the switch for every page name. Whenever all pins are outputs, it
            // overwrites what the branches above stored for OKY: each OKY page group that holds at
            // least one sentence gets start and end set to "1". The combo boxes filled above are
            // not refreshed here, so the shown selection and the stored range can differ until the
            // next refresh.
            if (ProjectServices.IsAllOutputPins())
            {
                // Only the script list is walked here. No combo box is read or written, so this
                // pass changes stored ranges only.
                foreach (IScript Script in projectData.Pins)
                {
                    if (Script.Name == "OKY")
                    {
                        // Every group of the first "OKY" script is checked, not only the one for
                        // this tab's page.
                        foreach (ISentenceGroup Sentence in Script.SentenceGroup)
                        {
                            // Both OKY pages are handled whichever page this tab is. Refreshing
                            // one page therefore also rewrites the other page's range.
                            if (Sentence.Name == "OKY_Page0" ||
                                Sentence.Name == "OKY_Page1")
                            {
                                // A page group with no sentences keeps its range, which the switch
                                // above may have just set to "0".
                                if (Sentence.Sentences.Count > 0)
                                {
                                    // For example, an OKY_Page1 group with four sentences and a
                                    // stored range of "2" to "4" ends with "1" to "1", even when
                                    // the tab being refreshed is OKY2_Page0.
                                    Sentence.StartSentenceName = "1";
                                    // Start and end are both "1", so after this pass any OKY page
                                    // group with sentences holds a one-sentence range whenever all
                                    // pins are outputs.
                                    Sentence.EndSentenceName = "1";
                                }
                            }
                        }

                        // Only the first script named "OKY" is used. Any later script with the
                        // same name is never visited.
                        break;
                    }

                }
            }
            #endregion -- Fef:#4259 --
        }

        #endregion
    }
}
