/*
 * Handles keyboard and focus events for the second-row sentence combo boxes of the OKY, OKY2, IO1,
 * IO2 and POP pins, and rebuilds the numbered item lists of the OKY and OKY2 boxes. Pressing
 * Delete in one of these boxes clears its selection and resets that pin's "_Page1" sentence
 * through SetPinSentence. When that call succeeds, the handler rebuilds the other group's lists
 * (IO after OKY or OKY2, OKY after IO1, IO2 or POP) and raises ContentChanged.
 * GetOKYSelectSentencesCount picks, by IO5 mode and chip series, how many sentence numbers a box
 * offers, writing several shared fields as it goes. RefreshOKYComboBoxContent uses that count to
 * refill each box with "1" to "n", keeping the previous choice if it is still listed, and keeps
 * the changing flag set for the whole rebuild.
 */
using Quaneno.Bin;
using Quaneno.Tools;
using Quaneno.NorriTec.Core;
using static Quaneno.NorriTec.Core.ChipSpecification;
using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Gui.SentenceComboBox;
using System;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class SentencesTabPage : TabPage
    {
        #region each page's ComboBox event

        /// <summary>
        /// Clears the OKY pin's page-one sentence when Delete is pressed; other keys are ignored.
        /// </summary>
        private void G2OKYCombox_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier bits, so this matches a bare Delete only; Shift+Delete or
            // Ctrl+Delete do not pass.
            if (e.KeyData == Keys.Delete)
            {
                // Closes the list and empties the box before the model is changed; setting
                // SelectedItem to null moves SelectedIndex to -1, which can itself raise
                // SelectedIndexChanged.
                G2OKYCombox.DroppedDown = false;
                G2OKYCombox.SelectedItem = null;

                // The project and the other lists are touched only when SetPinSentence reports
                // success by returning true; on false the box stays empty but nothing else is
                // rebuilt or announced.
                if (this.SetPinSentence("OKY", "OKY_Page1", "0", "0"))
                {
                    // After an OKY change the IO lists are rebuilt rather than the OKY ones, so
                    // the other group's choices follow this pin's new state.
                    this.RefreshIOComboBoxContent();
                    // The null check skips raising the event when nothing is subscribed; the event
                    // is raised with null EventArgs, so handlers must not read their second
                    // argument.
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Selection changes and focus loss both call the same setter, so the value is committed
        /// whether the user picks from the list or simply leaves the box.
        /// </summary>
        private void G2OKY2Combox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.G2OKY2ComboBoxSetValue();
        }

        private void G2OKY2Combox_LostFocus(object sender, EventArgs e)
        {
            this.G2OKY2ComboBoxSetValue();
        }

        /// <summary>
        /// Same Delete handling as the OKY box, applied to the OKY2 pin and its "OKY2_Page1"
        /// sentence.
        /// </summary>
        private void G2OKY2Combox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                G2OKY2Combox.DroppedDown = false;
                G2OKY2Combox.SelectedItem = null;

                // A true result from SetPinSentence is again the only trigger for the refresh and
                // the ContentChanged event below.
                if (this.SetPinSentence("OKY2", "OKY2_Page1", "0", "0"))
                {
                    // As with OKY, clearing OKY2 rebuilds the IO lists.
                    this.RefreshIOComboBoxContent();
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// IO1 commits through its own setter on index change and on focus loss, in the same way as
        /// OKY2.
        /// </summary>
        private void G2IO1ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.G2IO1ComboBoxSetValue();
        }

        private void G2IO1ComboBox_LostFocus(object sender, EventArgs e)
        {
            this.G2IO1ComboBoxSetValue();
        }

        /// <summary>
        /// Delete on IO1 resets its "IO1_Page1" sentence; unlike the OKY handlers, success here
        /// rebuilds the OKY lists.
        /// </summary>
        private void G2IO1ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                G2IO1ComboBox.DroppedDown = false;
                G2IO1ComboBox.SelectedItem = null;

                // The refresh and event happen only when SetPinSentence returns true.
                if (this.SetPinSentence("IO1", "IO1_Page1", "0", "0"))
                {
                    // Rebuilding the OKY lists means their counts are recomputed by
                    // GetOKYSelectSentencesCount from the current pin data.
                    this.RefreshOKYComboBoxContent();
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// IO2 follows the same commit path as IO1: both events call one setter.
        /// </summary>
        private void G2IO2ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.G2IO2ComboBoxSetValue();
        }

        private void G2IO2ComboBox_LostFocus(object sender, EventArgs e)
        {
            this.G2IO2ComboBoxSetValue();
        }

        /// <summary>
        /// Delete on IO2 resets "IO2_Page1" and, on success, rebuilds the OKY lists and raises
        /// ContentChanged.
        /// </summary>
        private void G2IO2ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                G2IO2ComboBox.DroppedDown = false;
                G2IO2ComboBox.SelectedItem = null;

                if (this.SetPinSentence("IO2", "IO2_Page1", "0", "0"))
                {
                    // The OKY lists, not the IO lists, are refreshed after an IO2 change.
                    this.RefreshOKYComboBoxContent();
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// POP commits its value through G2POPComboBoxSetValue on both index change and focus loss.
        /// </summary>
        private void G2POPCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.G2POPComboBoxSetValue();
        }

        private void G2POPCombobox_LostFocus(object sender, EventArgs e)
        {
            this.G2POPComboBoxSetValue();
        }

        /// <summary>
        /// Delete on the POP box resets "POP_Page1"; it acts on the control G2POPComboBox whatever
        /// the handler's own spelling.
        /// </summary>
        private void G2POPCombobox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                G2POPComboBox.DroppedDown = false;
                G2POPComboBox.SelectedItem = null;

                if (this.SetPinSentence("POP", "POP_Page1", "0", "0"))
                {
                    // As with IO1 and IO2, a POP change rebuilds the OKY lists.
                    this.RefreshOKYComboBoxContent();
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }
        #endregion


        #region OKY function
        /// <summary>
        /// Returns how many sentence numbers the box for PinName should list, or -1 when the chip
        /// series and page name are not handled or no matching pin exists. It also leaves
        /// editedSentenceCount, sentencesMax, selectSentencesCount and limit set as side effects.
        /// </summary>
        int GetOKYSelectSentencesCount(string PinName)
        {
            // All four shared fields are reset first so a value from a previous call cannot carry
            // over when no branch below matches; limit is never set to anything but false in this
            // method.
            editedSentenceCount = -1;
            sentencesMax = 0;
            selectSentencesCount = -1;
            limit = false;
            // In normal IO5 mode only the "_Page0" names are matched and sentencesMax is the
            // chip's full SentenceNumber; the else branch halves it and also serves "_Page1"
            // names.
            if (projectData.Settings.Io5.IsNormalMode)
            {
                switch (projectData.IcName)
                {
                    // For these four series the count is the chip table's SentenceNumber itself,
                    // not read from any pin, so the box lists every sentence slot the chip has.
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // Any other page name leaves the result at -1 for these series, which the
                        // refresh turns into an empty list.
                        if (PinName == "OKY_Page0")
                        {
                            sentencesMax = ChipInfo.Table.SentenceNumber;
                            selectSentencesCount = sentencesMax;
                        }
                        break;
                    // For these series sentencesMax is the chip total, but the returned count is
                    // the number of sentences already in the OKY pin's first group; for example, a
                    // table of 64 with 5 edited sentences returns 5.
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        if (PinName == "OKY_Page0")
                        {
                            sentencesMax = ChipInfo.Table.SentenceNumber;
                            // Only the first pin named "OKY" is counted because of the break; if
                            // none exists, editedSentenceCount and the result stay -1.
                            foreach (IScript pin in projectData.Pins)
                            {
                                if (pin.Name == "OKY")
                                {
                                    editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                    selectSentencesCount = editedSentenceCount;
                                    break;
                                }
                            }
                        }
                        break;
                    // These five series follow exactly the same rule as the two above: the edited
                    // sentence count of the OKY pin's first group.
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        if (PinName == "OKY_Page0")
                        {
                            sentencesMax = ChipInfo.Table.SentenceNumber;
                            foreach (IScript pin in projectData.Pins)
                            {
                                if (pin.Name == "OKY")
                                {
                                    editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                    selectSentencesCount = editedSentenceCount;
                                    break;
                                }
                            }
                        }
                        break;
                    // EV is the only series that also serves an OKY2 box in normal mode, reading
                    // the first sentence group of the pin named "OKY2".
                    case IcSeries.EV:
                        switch (PinName)
                        {
                            case "OKY_Page0":
                                // The returned value is not clamped to sentencesMax here; callers
                                // list exactly the edited count.
                                sentencesMax = ChipInfo.Table.SentenceNumber;
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                            // OKY2 uses the same lookup as OKY, with the pin name "OKY2" instead.
                            case "OKY2_Page0":
                                sentencesMax = ChipInfo.Table.SentenceNumber;
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY2")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                        }
                        break;
                }
            }
            else
            {
                // In the other IO5 mode the pins carry a second sentence group, and "_Page1" names
                // read from group index 1.
                switch (projectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // The four NY1A series behave as in normal mode: only page zero is served,
                        // with the chip's full SentenceNumber.
                        if (PinName == "OKY_Page0")
                        {
                            sentencesMax = ChipInfo.Table.SentenceNumber;
                            selectSentencesCount = sentencesMax;
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        // Integer division halves the chip's sentence total, so an odd total
                        // rounds down; 63 gives 31. The halved value lands only in sentencesMax
                        // and does not change the returned count.
                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                        switch (PinName)
                        {
                            // Page zero reads the OKY pin's group 0, as in normal mode.
                            case "OKY_Page0":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                            // Page one reads SentenceGroup[1], so the OKY pin must hold at least
                            // two groups in this mode, or the indexing throws.
                            case "OKY_Page1":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        // These five series use the same halving and the same page-zero and
                        // page-one lookups as NY1B005A.
                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                        switch (PinName)
                        {
                            case "OKY_Page0":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                            // Group index 1 again supplies the count for page one.
                            case "OKY_Page1":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                        }
                        break;
                    // EV in this mode serves all four combinations, OKY and OKY2 on pages zero and
                    // one, each looked up by pin name.
                    case IcSeries.EV:
                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                        switch (PinName)
                        {
                            case "OKY_Page0":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                            case "OKY_Page1":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                            // The OKY2 pin is found by name like OKY; its group 0 gives the
                            // page-zero count.
                            case "OKY2_Page0":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY2")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                            // Page one of OKY2 reads group index 1 and needs that group to exist.
                            case "OKY2_Page1":
                                foreach (IScript pin in projectData.Pins)
                                {
                                    if (pin.Name == "OKY2")
                                    {
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        selectSentencesCount = editedSentenceCount;
                                        break;
                                    }
                                }
                                break;
                        }
                        break;
                }
            }


            // The result equals selectSentencesCount, so -1 means that no branch matched or no pin
            // was found, and 0 means the matched group is empty.
            return selectSentencesCount;
        }
        #endregion

        #region for each pin combobox
        /// <summary>
        /// set OKY ComboBox Content
        /// </summary>
        private void RefreshOKYComboBoxContent()
        {
            // The changing flag stays true for the whole rebuild, including any
            // SelectedIndexChanged events raised by clearing and reselecting items, and is set
            // back to false only at the end.
            changing = true;
            // Holds each box's previous selection as text while its items are replaced; it is
            // reused for every box below.
            string selectedValue = "";
            // In normal mode only the first-row boxes are rebuilt; series not named in this
            // switch, such as the NY1A parts, leave every box untouched.
            if (projectData.Settings.Io5.IsNormalMode)
            {
                switch (projectData.IcName)
                {
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        #region
                        // A box that is null is skipped, so only existing controls are refilled.
                        if (this.G1OKYCombox != null)
                        {
                            // totalCount is a shared field overwritten for each box, so after the
                            // method it holds the count of the last box processed.
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            // The items are the strings built below, so ToString returns the same
                            // text that will be searched for after the refill.
                            if (this.G1OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            // Clearing the items also clears the current selection, which is why
                            // the old value had to be saved first.
                            this.G1OKYCombox.Items.Clear();

                            // Items are the numbers 1 to totalCount as strings; with a count of 3
                            // the list is "1", "2", "3", and with 0 or -1 the box is left empty.
                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKYCombox.Items.Add(i.ToString());
                            }
                            // The old choice comes back only if its number still exists. For
                            // example, with "5" selected before and a new count of 3, nothing is
                            // reselected, and the box stays empty.
                            if (this.G1OKYCombox.Items.Contains(selectedValue))
                            {
                                // Selecting the item at the index of the matching string picks the
                                // same text that was selected before the rebuild.
                                this.G1OKYCombox.SelectedItem = this.G1OKYCombox.Items[this.G1OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        #endregion
                        break;
                    // These five series rebuild the same single OKY box from page zero, with the
                    // same save, refill and restore steps.
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        #region
                        if (this.G1OKYCombox != null)
                        {
                            // The count comes from the OKY pin's first sentence group for these
                            // series.
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            if (this.G1OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G1OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G1OKYCombox.SelectedItem = this.G1OKYCombox.Items[this.G1OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        #endregion
                        break;
                    // EV in normal mode rebuilds two boxes, OKY and OKY2, each from its own pin's
                    // page-zero count.
                    case IcSeries.EV:
                        #region
                        if (this.G1OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            if (this.G1OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G1OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G1OKYCombox.SelectedItem = this.G1OKYCombox.Items[this.G1OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        // The OKY2 box is refilled after OKY with its own count, and the shared
                        // selectedValue is overwritten with this box's choice.
                        if (this.G1OKY2Combox != null)
                        {
                            // For EV, "OKY2_Page0" counts the first sentence group of the pin
                            // named OKY2.
                            this.totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                            if (this.G1OKY2Combox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKY2Combox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKY2Combox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKY2Combox.Items.Add(i.ToString());
                            }
                            if (this.G1OKY2Combox.Items.Contains(selectedValue))
                            {
                                this.G1OKY2Combox.SelectedItem = this.G1OKY2Combox.Items[this.G1OKY2Combox.Items.IndexOf(selectedValue)];
                            }
                        }
                        #endregion
                        break;
                }
            }
            else
            {
                // In the other mode the second-row boxes are rebuilt too, from the pins' second
                // sentence group through the "_Page1" names.
                switch (projectData.IcName)
                {
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        // The page-zero box is handled first, exactly as in normal mode.
                        if (this.G1OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            if (this.G1OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G1OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G1OKYCombox.SelectedItem = this.G1OKYCombox.Items[this.G1OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        // The second-row OKY box takes its count from "OKY_Page1", which is the
                        // OKY pin's group 1.
                        if (this.G2OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                            if (this.G2OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G2OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G2OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G2OKYCombox.Items.Add(i.ToString());
                            }
                            // A previous choice above the page-one count is dropped, leaving the
                            // box empty.
                            if (this.G2OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G2OKYCombox.SelectedItem = this.G2OKYCombox.Items[this.G2OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:

                        // These five series rebuild the same two boxes as NY1B005A, the first row
                        // from page zero and the second row from page one.
                        if (this.G1OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            if (this.G1OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G1OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G1OKYCombox.SelectedItem = this.G1OKYCombox.Items[this.G1OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        // The page-one count again comes from the OKY pin's second sentence group.
                        if (this.G2OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                            if (this.G2OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G2OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G2OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G2OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G2OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G2OKYCombox.SelectedItem = this.G2OKYCombox.Items[this.G2OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }

                        break;
                    // EV rebuilds up to four boxes here, covering OKY and OKY2 on both rows, each
                    // with its own count and its own saved choice.
                    case IcSeries.EV:
                        if (this.G1OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            if (this.G1OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G1OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G1OKYCombox.SelectedItem = this.G1OKYCombox.Items[this.G1OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        // The first-row OKY2 box uses the OKY2 pin's first group.
                        if (this.G1OKY2Combox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                            if (this.G1OKY2Combox.SelectedItem != null)
                            {
                                selectedValue = this.G1OKY2Combox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G1OKY2Combox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G1OKY2Combox.Items.Add(i.ToString());
                            }
                            if (this.G1OKY2Combox.Items.Contains(selectedValue))
                            {
                                this.G1OKY2Combox.SelectedItem = this.G1OKY2Combox.Items[this.G1OKY2Combox.Items.IndexOf(selectedValue)];
                            }
                        }
                        // The second-row OKY box uses the OKY pin's second group.
                        if (this.G2OKYCombox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                            if (this.G2OKYCombox.SelectedItem != null)
                            {
                                selectedValue = this.G2OKYCombox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G2OKYCombox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G2OKYCombox.Items.Add(i.ToString());
                            }
                            if (this.G2OKYCombox.Items.Contains(selectedValue))
                            {
                                this.G2OKYCombox.SelectedItem = this.G2OKYCombox.Items[this.G2OKYCombox.Items.IndexOf(selectedValue)];
                            }
                        }
                        // The second-row OKY2 box uses the OKY2 pin's second group; it is the last
                        // box, so totalCount ends with this count.
                        if (this.G2OKY2Combox != null)
                        {
                            this.totalCount = GetOKYSelectSentencesCount("OKY2_Page1");
                            if (this.G2OKY2Combox.SelectedItem != null)
                            {
                                selectedValue = this.G2OKY2Combox.SelectedItem.ToString();
                            }
                            else
                            {
                                selectedValue = "";
                            }
                            this.G2OKY2Combox.Items.Clear();

                            for (int i = 1; i <= this.totalCount; i++)
                            {
                                this.G2OKY2Combox.Items.Add(i.ToString());
                            }
                            if (this.G2OKY2Combox.Items.Contains(selectedValue))
                            {
                                this.G2OKY2Combox.SelectedItem = this.G2OKY2Combox.Items[this.G2OKY2Combox.Items.IndexOf(selectedValue)];
                            }
                        }

                        break;
                }
            }

            // The flag is cleared only after every box has been rebuilt and its selection
            // restored.
            changing = false;
        }
        #endregion


    }
}
