/*
 * Builds the row of pin and demo selectors for one tab page and brings the project's stored end
 * sentences in line with what those selectors offer. The page's Name picks OKY or OKY2 and page 0
 * or 1, ProjectData.IcName picks the layout, and ProjectData.Settings picks which boxes can be
 * edited and which values are forced. Each box is created, given handlers, placed after the one
 * before it, filled from GetOKYSelectSentencesCount or GetIOSelectSentencesCount, and then matched
 * against its sentence group in ProjectData.Pins, whose EndSentenceName is selected or reset.
 * ClearPinSetting runs first; the G1 and G2 fields, totalCount and currentSentences are shared
 * with other members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui.SentenceComboBox;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Project;



namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class SentencesTabPage:TabPage
    {
        /// <summary>
        /// Builds the bottom row of selectors for the pin set named by this tab page. While doing
        /// so it writes forced values back into the project. For each box filled from a sentence
        /// group, the stored end sentence ends up either matching one of the box's items or equal
        /// to "0". The output-pin branches that list OKY for display are the exception: they select
        /// the stored value without checking it. Some pages get no controls from this method at
        /// all: pages whose name matches no case, chips outside the listed series, page 1 in normal
        /// mode, and OKY2 on any chip but EV.
        /// </summary>
        private void InitializePinsSetting(Quaneno.NorriTec.Project.IProject ProjectData)
        {
            // Runs before anything is built. This method only ever adds new group boxes to
            // this.Controls and never removes any, so repeated calls depend on what
            // ClearPinSetting does with the boxes from the previous call.
            ClearPinSetting();

            // The tab page's own Name picks the pin set: OKY or OKY2, page 0 or page 1. There is
            // no default case, so any other name leaves the page without pin or demo controls.
            switch (this.Name)
            {
                // Page 0 of the OKY pin set. Every branch of this case writes only the G1 fields
                // and reads only the _Page0 sentence groups, so the G2 fields are left as they
                // were. A chip group that matches runs on to the shared demo box at the end of the
                // case. A chip that matches none of the three groups leaves through the final else
                // before the demo box is built.
                case "OKY_Page0":
                    // Six chip series share the fullest layout: the OKY range box, then IO1, IO2,
                    // POP and the demo box. The test compares ProjectData.IcName with each
                    // IcSeries value in turn. A series added here is not added to page 1 by this
                    // change; the OKY_Page1 case repeats the same list in its own test, which has
                    // to be changed separately.
                    if (ProjectData.IcName == IcSeries.EV || ProjectData.IcName == IcSeries.NY1B007A || ProjectData.IcName == IcSeries.NY1B107A || ProjectData.IcName == IcSeries.NY1B207A || ProjectData.IcName == IcSeries.NY1C007A || ProjectData.IcName == IcSeries.NY1B211A)
                    {
                        // Applies in low-active mode with every pin an output. Here only the OKY
                        // range can be edited; IO1, IO2 and POP are built but forced to "0" and
                        // disabled. This test does not look at Oky1OptionInfo.IsInput.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // A new group box is created on every call and stored in
                            // G1OKYGroupBox, so the field always refers to the box built by the
                            // latest call. Every later box in this row is placed from this box's
                            // Location and Width, so it has to be created and placed before any of
                            // them.
                            G1OKYGroupBox = new RadioGroupBox();
                            // The title only reflects EnRandom. Either way the label below shows
                            // the range as starting at sentence 1.
                            if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                            }
                            else
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                            }
                            // The label is created before the list because the list's X position
                            // is computed from the label's Width, which is only known once the
                            // label has its text and AutoSize.
                            G1OKYLabel = new System.Windows.Forms.Label();

                            // The label is put into the group box, not onto the page, so its
                            // Location below is measured from the group box's own corner.
                            G1OKYGroupBox.Controls.Add(G1OKYLabel);
                            G1OKYLabel.AutoSize = true;
                            // The combo box next to this label lists only end values; the start is
                            // fixed at 1 in this text.
                            G1OKYLabel.Text = "Sentence 1 to";
                            // The label sits at (6, 20). The list takes its Y from this value
                            // minus 4, so moving the label down also moves the list down.
                            G1OKYLabel.Location = new System.Drawing.Point(6, 20);

                            // Every list in this method is a FastComboBox, and each one is
                            // switched to DropDownList right after it is created, before any items
                            // are added.
                            G1OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            // DropDownList allows no typed text, so through this box the end
                            // sentence can only take one of the listed strings.
                            G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            // The list is added to the group box, so its Location is relative to
                            // the group box and it moves with the group box when the row is
                            // placed.
                            G1OKYGroupBox.Controls.Add(G1OKYCombox);
                            // The combo box starts right after the label text and 4 px higher.
                            // With the label at (6, 20), it lands at (6 + label width, 16), the
                            // same top as the single-choice boxes at (6, 16). The label's AutoSize
                            // and Text are set first, so its Width is taken from the text.
                            G1OKYCombox.Location = new System.Drawing.Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                            // Only the width is fixed at 70. The height is read from the list
                            // itself, so the default height of the control is kept.
                            G1OKYCombox.Size = new System.Drawing.Size(70, G1OKYCombox.Height);
                            // The three handlers are attached before the box is filled. Selecting
                            // the stored end sentence further down is therefore a programmatic
                            // change that already raises SelectedIndexChanged on
                            // G1OKYCombox_SelectedIndexChanged. Moving these lines below the
                            // population step would change which selections reach the handler. The
                            // same order is used for every combo box in this method except the
                            // demo boxes, which get no handlers here.
                            G1OKYCombox.SelectedIndexChanged += new System.EventHandler(G1OKYCombox_SelectedIndexChanged);
                            // Each list gets the same three handlers, named after its own field:
                            // G1 lists use G1 handlers and G2 lists use G2 handlers. A block
                            // copied from one page or pin to another needs every handler name
                            // changed as well, or the events of the new list will reach another
                            // list's handlers.
                            G1OKYCombox.LostFocus += new System.EventHandler(G1OKYCombox_LostFocus);
                            G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                            // The group box joins this.Controls before its Location and Size are
                            // set. The same order is kept for every group box in the method.
                            this.Controls.Add(G1OKYGroupBox);
                            // The row sits 49 px above the page's bottom edge; with a height of 46
                            // the boxes end 3 px above it. Every later box in the row takes its Y,
                            // and the IO boxes their height, from this one.
                            G1OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            // The 174 px width gives room for the label and the 70 px list side by
                            // side. The single-list boxes for IO1, IO2, POP and the demo use 113
                            // px around a 100 px list.
                            G1OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                            //Populate/Setting
                            foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                            {
                                // Script names are matched with ==, an exact, case-sensitive
                                // comparison, so a script named "oky" or "OKY " is never found and
                                // the list stays empty.
                                if (Script.Name == "OKY")
                                {
                                    // Inside the OKY script the sentence groups are searched in
                                    // their stored order; the one wanted here is the group named
                                    // "OKY_Page0".
                                    foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                    {
                                        // The group name is written out here and is not taken from
                                        // this.Name, although in this case both are "OKY_Page0". A
                                        // page renamed in the designer would still read this
                                        // group.
                                        if (SentenceGroup.Name == "OKY_Page0")
                                        {
                                            // Sentences.Count only gates this branch. The length
                                            // of the list comes from GetOKYSelectSentencesCount
                                            // below, so a group with sentences can still end up
                                            // with an empty list.
                                            if (SentenceGroup.Sentences.Count > 0)
                                            {
                                                // Both controls are new and enabled by default. The
                                                // two else branches below switch them off, so each
                                                // outcome of this group sets their state explicitly.
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;

                                                // The count is looked up by the tab page name, which
                                                // in this case is the same string as the group name
                                                // matched above. totalCount is a field, so after
                                                // this method returns it holds the count of the last
                                                // OKY box that was filled.
                                                totalCount = GetOKYSelectSentencesCount(this.Name);
                                                // The list was created a few lines above, so Clear
                                                // leaves it empty; the loop that follows is the only
                                                // source of its items.
                                                G1OKYCombox.Items.Clear();
                                                // With totalCount 4 the loop adds "1", "2", "3" and
                                                // "4". With totalCount 0 or less the loop body never
                                                // runs, the list stays empty, and the Items.Count
                                                // test below sends control to the reset branch.
                                                for (int i = 1; i <= totalCount; i++)
                                                {
                                                    // Items are stored as strings, not numbers. Every
                                                    // later lookup, including the Contains test and the
                                                    // SelectedItem assignment, must therefore pass a
                                                    // string for a match to be found.
                                                    G1OKYCombox.Items.Add(i.ToString());
                                                }

                                                // At this point Items.Count equals totalCount when
                                                // totalCount is positive, and 0 otherwise, since the
                                                // list was emptied and then filled by the loop
                                                // alone.
                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    // Items are the strings "1" to totalCount, and
                                                    // Contains compares by string value, so the stored
                                                    // end sentence must be written exactly the same way
                                                    // to be kept. With totalCount 5, "3" is selected,
                                                    // while "7", "03" or "" fall to the else branch and
                                                    // are rewritten to "0". "0" itself is never in the
                                                    // list, so a stored "0" lands in the else branch
                                                    // again on every call and stays "0".
                                                    if (G1OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        // Because Contains was true, this assignment finds
                                                        // the item and moves SelectedIndex from -1 to that
                                                        // item's position, which raises SelectedIndexChanged
                                                        // on the handler attached above while this method is
                                                        // still running.
                                                        G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        //Force
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        // The project value was just reset to "0", which no
                                                        // item matches. The box is left with no selection
                                                        // rather than showing a choice that is no longer
                                                        // stored.
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // Reached when the group has sentences but
                                                    // GetOKYSelectSentencesCount gave 0 or less, so the
                                                    // loop added nothing. The end sentence is reset and
                                                    // the box disabled, while the label stays enabled
                                                    // from the lines above.
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                    // These three lines follow every reset in this
                                                    // method: the stored value is "0", the list has
                                                    // nothing in it, and the list is switched off, so
                                                    // the box and the project agree.
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                // The group has no sentences: the end sentence is
                                                // reset and both the label and the combo box are
                                                // disabled. The group box itself stays enabled.
                                                SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                // Here the label is switched off as well as the
                                                // list, which is the one difference from the reset
                                                // just above, where only the list is disabled.
                                                G1OKYLabel.Enabled = false;
                                                G1OKYCombox.SelectedText = "";
                                                G1OKYCombox.Items.Clear();
                                                G1OKYCombox.Enabled = false;
                                            }
                                            // Only the first group named OKY_Page0 is used; later
                                            // groups with the same name are ignored.
                                            break;
                                        }
                                    }
                                    // Leaves after the first script named OKY, whether or not it
                                    // had an OKY_Page0 group, so a second OKY script is never
                                    // searched. If no match is found at all, the combo box keeps
                                    // no items and stays enabled, and the project is not changed.
                                    break;
                                }

                            }
                            //Other Pins Setting
                            //IO1
                            G1IO1GroupBox = new RadioGroupBox();
                            // IO1 is the second box in the row. It has only a title and a list,
                            // with no label of its own.
                            G1IO1GroupBox.Text = "IO1 Sentence";

                            // The IO1 list is always created in this branch, even though it is
                            // never filled here, because the IO2, POP and demo lists all copy its
                            // Location and Size.
                            G1IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                            // (6, 16) is the position used for every single-list box in this
                            // method; it matches the top of the OKY list.
                            G1IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                            // The IO1 combo box is 100 wide at (6, 16) inside a 113 px group box.
                            // IO2, POP and the demo box copy these numbers, so changing them here
                            // moves all four.
                            G1IO1ComboBox.Size = new System.Drawing.Size(100, G1IO1ComboBox.Height);
                            // The handlers are attached even though the whole IO1 group box is
                            // disabled a few lines below in this branch.
                            G1IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                            G1IO1ComboBox.LostFocus += new System.EventHandler(G1IO1ComboBox_LostFocus);
                            G1IO1ComboBox.KeyDown += new KeyEventHandler(G1IO1ComboBox_KeyDown);

                            this.Controls.Add(G1IO1GroupBox);
                            // Boxes are chained left to right with a 10 px gap. With the 174 px
                            // OKY box at x, IO1 starts at x + 184, IO2 at x + 307, POP at x + 430
                            // and the demo box at x + 553.
                            G1IO1GroupBox.Location = new System.Drawing.Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                            // The width is fixed at 113 and the height is copied from the OKY box,
                            // 46, so both boxes share one height.
                            G1IO1GroupBox.Size = new System.Drawing.Size(113, G1OKYGroupBox.Height);

                            //Forced Setting
                            SetSentenceStartEnd("IO1", "IO1_Page0", "0", "0");

                            // IO1 cannot be used in this mode. Its range was forced with "0", "0"
                            // just above, and the whole group box is disabled, not just the combo
                            // box.
                            G1IO1ComboBox.SelectedText = "";
                            G1IO1ComboBox.Items.Clear();
                            // A control inside a disabled group box reports Enabled as false and
                            // takes no user input, so disabling the group box switches off the
                            // list inside it too.
                            G1IO1GroupBox.Enabled = false;

                            //IO2
                            G1IO2GroupBox = new RadioGroupBox();
                            // IO2 is built like IO1 and is placed directly to its right.
                            G1IO2GroupBox.Text = "IO2 Sentence";

                            G1IO2ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1IO2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                            // IO2 copies IO1's combo place and size, so the IO boxes stay aligned.
                            G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                            G1IO2ComboBox.Size = G1IO1ComboBox.Size;
                            // IO2 has its own three G1IO2ComboBox handlers, attached before the
                            // box is disabled.
                            G1IO2ComboBox.SelectedIndexChanged += new System.EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                            G1IO2ComboBox.LostFocus += new System.EventHandler(G1IO2ComboBox_LostFocus);
                            G1IO2ComboBox.KeyDown += new KeyEventHandler(G1IO2ComboBox_KeyDown);

                            this.Controls.Add(G1IO2GroupBox);
                            // IO2 is placed from IO1's Location and Width, so resizing or moving
                            // IO1 also shifts IO2, POP and the demo box to the right of it.
                            G1IO2GroupBox.Location = new System.Drawing.Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                            // IO2 takes IO1's whole Size, 113 by 46 in this layout.
                            G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                            //Forced Setting
                            SetSentenceStartEnd("IO2", "IO2_Page0", "0", "0");

                            // Same as IO1: range forced to "0" and the whole group box disabled.
                            G1IO2ComboBox.SelectedText = "";
                            G1IO2ComboBox.Items.Clear();
                            G1IO2GroupBox.Enabled = false;

                            //POP
                            G1POPGroupBox = new RadioGroupBox();
                            // POP is the last pin box in the row; the demo box that follows it
                            // copies its list's place and size.
                            G1POPGroupBox.Text = "POP Sentence";

                            G1POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1POPGroupBox.Controls.Add(G1POPComboBox);
                            // POP copies IO1's combo place and size.
                            G1POPComboBox.Location = G1IO1ComboBox.Location;
                            G1POPComboBox.Size = G1IO1ComboBox.Size;
                            // The POP handler names are spelled with "Combobox" in a lower-case b,
                            // unlike the IO handlers, and have to be written that way when this
                            // block is copied.
                            G1POPComboBox.SelectedIndexChanged += new System.EventHandler(G1POPCombobox_SelectedIndexChanged);
                            G1POPComboBox.LostFocus += new System.EventHandler(G1POPCombobox_LostFocus);
                            G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                            this.Controls.Add(G1POPGroupBox);
                            // POP is placed after IO2 here. In the layouts with no IO2 box it is
                            // placed after IO1 instead, and in the NY1A layout after the OKY box.
                            G1POPGroupBox.Location = new System.Drawing.Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                            G1POPGroupBox.Size = G1IO1GroupBox.Size;

                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                            // POP is forced to "0" in this mode whatever the power-on play
                            // settings are.
                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();
                            // With IO1, IO2 and POP all disabled, this mode leaves only the OKY
                            // list, when its group has sentences, and the demo box open to input.
                            G1POPGroupBox.Enabled = false;

                        }//End Low Active
                        else
                        {
                            // The OKY box is built exactly as in the low-active branch above; what
                            // differs is how its list is filled and which pin boxes follow.
                            G1OKYGroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                            }
                            else
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                            }
                            G1OKYLabel = new System.Windows.Forms.Label();

                            G1OKYGroupBox.Controls.Add(G1OKYLabel);
                            G1OKYLabel.AutoSize = true;
                            G1OKYLabel.Text = "Sentence 1 to";
                            G1OKYLabel.Location = new System.Drawing.Point(6, 20);

                            G1OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKYGroupBox.Controls.Add(G1OKYCombox);
                            // The list's X is the label's right edge. If the label text measures
                            // 74 px, the list lands at (80, 16) and ends at 150, inside the 174 px
                            // group box.
                            G1OKYCombox.Location = new System.Drawing.Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                            G1OKYCombox.Size = new System.Drawing.Size(70, G1OKYCombox.Height);
                            G1OKYCombox.SelectedIndexChanged += new System.EventHandler(G1OKYCombox_SelectedIndexChanged);
                            G1OKYCombox.LostFocus += new System.EventHandler(G1OKYCombox_LostFocus);
                            G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                            this.Controls.Add(G1OKYGroupBox);
                            // The same starting point as in the low-active branch, so the row sits
                            // at the same place whichever branch runs.
                            G1OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                            //Populate/Setting
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                // The OKY range is checked against the list only when OKY is an
                                // input. The else branch below handles OKY as an output.
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    // The lookup from here to the two breaks below matches the
                                    // low-active path line for line; only the IsInput test above
                                    // it is new.
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "OKY_Page0")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    G1OKYLabel.Enabled = true;
                                                    G1OKYCombox.Enabled = true;

                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G1OKYCombox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G1OKYCombox.Items.Add(i.ToString());
                                                    }

                                                    if (G1OKYCombox.Items.Count > 0)
                                                    {
                                                        // Same string-match rule as the low-active path:
                                                        // with totalCount 5, "3" is kept and "7" becomes
                                                        // "0".
                                                        if (G1OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G1OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                        G1OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // Same empty-group reset as in the low-active path:
                                                    // the stored end sentence becomes "0" and the label
                                                    // and list are switched off.
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                    G1OKYLabel.Enabled = false;
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                                // Stops at the first group named OKY_Page0, as in
                                                // the low-active path.
                                                break;
                                            }
                                        }
                                        // These breaks sit inside foreach loops, so each one
                                        // leaves only its own loop and not the switch; control
                                        // carries on to the IO1 block below.
                                        break;
                                    }

                                }
                            }
                            else
                            {
                                // OKY is not an input. With every pin an output, the range is
                                // listed for display; otherwise it is forced to "0". Either way
                                // the group box is disabled after this block.
                                if (ProjectServices.IsAllOutputPins())
                                {
                                    // The same OKY script and OKY_Page0 group are searched here,
                                    // but nothing in this block writes EndSentenceName, so the
                                    // project value stays as it was whatever the list shows.
                                    foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                            {
                                                if (SentenceGroup.Name == "OKY_Page0")
                                                {
                                                    if (SentenceGroup.Sentences.Count > 0)
                                                    {
                                                        // Once the group box is disabled after this block,
                                                        // the label and list report Enabled as false as
                                                        // well, since a control is enabled only when its
                                                        // parent is.
                                                        G1OKYLabel.Enabled = true;
                                                        G1OKYCombox.Enabled = true;

                                                        // Unlike the input path, the selection below is made
                                                        // without the Contains check. An end sentence
                                                        // outside 1 to totalCount is therefore not reset to
                                                        // "0" in this branch; the box only shows no match
                                                        // for it.
                                                        totalCount = GetOKYSelectSentencesCount(this.Name);
                                                        G1OKYCombox.Items.Clear();
                                                        for (int i = 1; i <= totalCount; i++)
                                                        {
                                                            G1OKYCombox.Items.Add(i.ToString());
                                                        }
                                                        //For Rev M.
                                                        G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // No sentences in the group: the box is emptied, but
                                                        // the stored end sentence is not reset here as it is
                                                        // on the input path.
                                                        G1OKYCombox.SelectedText = "";
                                                        // Only the list is emptied here; the label stays as
                                                        // it was created, and the group box is disabled
                                                        // below either way.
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
                                    // Passes "0" for both values of OKY_Page0 before the box is
                                    // emptied, so the project and the empty box agree.
                                    SetSentenceStartEnd("OKY", "OKY_Page0", "0", "0");

                                    // SetSentenceStartEnd takes a pin name, a group name and two
                                    // values. Every reset in this method passes "0" for both
                                    // values, except the NY1B005A and NY1B105A output path on page
                                    // 0, which passes "1" and "1".
                                    G1OKYCombox.SelectedText = "";
                                    G1OKYCombox.Items.Clear();
                                }

                                // Runs after both output sub-branches. A range listed for display
                                // can be seen but not changed on this page, and a range forced to
                                // "0" shows an empty, disabled box.
                                G1OKYGroupBox.Enabled = false;
                            }


                        //IO1
                        G1IO1GroupBox = new RadioGroupBox();
                        // This IO1 block is still inside the else branch that began with the
                        // non-low-active test. The brace after the POP block closes that branch,
                        // although this code is indented less.
                        G1IO1GroupBox.Text = "IO1 Sentence";

                        G1IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G1IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                        G1IO1ComboBox.Size = new System.Drawing.Size(100, G1IO1ComboBox.Height);
                        G1IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new System.EventHandler(G1IO1ComboBox_LostFocus);
                        G1IO1ComboBox.KeyDown += new KeyEventHandler(G1IO1ComboBox_KeyDown);

                        this.Controls.Add(G1IO1GroupBox);
                        G1IO1GroupBox.Location = new System.Drawing.Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        G1IO1GroupBox.Size = new System.Drawing.Size(113, G1OKYGroupBox.Height);

                        // The IO1 box follows Settings.Io3.IsInput. When that is not an input, the
                        // whole group box is disabled below. When it is an input but the list is
                        // empty, only the combo box is disabled, so the group box keeps its
                        // enabled look.
                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            // The list is switched on before it is filled; if nothing is added,
                            // the else branch below switches it off again.
                            G1IO1ComboBox.Enabled = true;
                            G1IO1ComboBox.Items.Clear();

                            // The items are the strings GetIOSelectSentencesCount returns for
                            // IO1_Page0, in its order. The stored end sentence must equal one of
                            // them exactly to be kept.
                            foreach (string number in GetIOSelectSentencesCount("IO1_Page0"))
                            {
                                // Each string is added as GetIOSelectSentencesCount returns it,
                                // with no sorting and no removal of duplicates, so the list order
                                // is that of the returned strings.
                                G1IO1ComboBox.Items.Add(number);
                            }

                            // The project is searched only when the list has items. An empty list
                            // forces the range to "0" without looking up the group.
                            if (G1IO1ComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    // The IO1 script is found by an exact name match, and only the
                                    // first script named IO1 is read.
                                    if (Script.Name == "IO1")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            // The group searched here, "IO1_Page0", is the same
                                            // string passed to GetIOSelectSentencesCount above.
                                            if (SentenceGroup.Name == "IO1_Page0")
                                            {
                                                // Same rule as the OKY range: a stored value that is
                                                // not one of the listed strings becomes "0", and the
                                                // box shows no selection.
                                                if (G1IO1ComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    // Selecting a listed value moves SelectedIndex from
                                                    // -1, so G1IO1ComboBox_SelectedIndexChanged runs
                                                    // during this call, before the method has built the
                                                    // boxes after IO1.
                                                    G1IO1ComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    // With "1", "2" and "3" listed and "5" stored, "5"
                                                    // is not found and the stored end sentence becomes
                                                    // "0".
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                    G1IO1ComboBox.SelectedItem = null;
                                                }
                                                break;

                                            }
                                        }
                                        // Leaves after the first script named IO1, as for OKY; a
                                        // later IO1 script is never read.
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                //Forced Setting
                                SetSentenceStartEnd("IO1", "IO1_Page0", "0", "0");

                                // Io3 is an input but there is nothing to list: the range is
                                // forced to "0" and only the combo box is disabled.
                                G1IO1ComboBox.SelectedText = "";
                                G1IO1ComboBox.Items.Clear();
                                G1IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("IO1", "IO1_Page0", "0", "0");

                            // Io3 is not an input: the range is forced with "0", "0", and the
                            // group box, not just the combo box, is disabled.
                            G1IO1ComboBox.SelectedText = "";
                            G1IO1ComboBox.Items.Clear();
                            G1IO1GroupBox.Enabled = false;
                        }

                        //IO2
                        G1IO2GroupBox = new RadioGroupBox();
                        // IO2 is always built in this branch, enabled or not, so the POP box after
                        // it can be placed from its Location and Width.
                        G1IO2GroupBox.Text = "IO2 Sentence";

                        G1IO2ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G1IO2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                        G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                        G1IO2ComboBox.Size = G1IO1ComboBox.Size;
                        G1IO2ComboBox.SelectedIndexChanged += new System.EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                        G1IO2ComboBox.LostFocus += new System.EventHandler(G1IO2ComboBox_LostFocus);
                        G1IO2ComboBox.KeyDown += new KeyEventHandler(G1IO2ComboBox_KeyDown);

                        this.Controls.Add(G1IO2GroupBox);
                        G1IO2GroupBox.Location = new System.Drawing.Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                        // IO2 follows Settings.Io4.IsInput, with the same rules as IO1 for an
                        // empty list and for a non-input pin.
                        if (ProjectData.Settings.Io4.IsInput)
                        {
                            G1IO2ComboBox.Enabled = true;
                            G1IO2ComboBox.Items.Clear();

                            // The IO2 list is filled from "IO2_Page0"; as for IO1, the strings
                            // keep their order and any duplicates.
                            foreach (string number in GetIOSelectSentencesCount("IO2_Page0"))
                            {
                                G1IO2ComboBox.Items.Add(number);
                            }

                            if (G1IO2ComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "IO2")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "IO2_Page0")
                                            {
                                                // Same string-match rule as IO1, applied to the
                                                // IO2_Page0 group.
                                                if (G1IO2ComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G1IO2ComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("IO2", "IO2_Page0", "0", "0");

                                G1IO2ComboBox.SelectedText = "";
                                G1IO2ComboBox.Items.Clear();
                                // Io4 is an input but nothing can be listed: IO2_Page0 is reset
                                // and only the list is switched off, while the group box keeps its
                                // enabled look.
                                G1IO2ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("IO2", "IO2_Page0", "0", "0");

                            G1IO2ComboBox.SelectedText = "";
                            G1IO2ComboBox.Items.Clear();
                            G1IO2GroupBox.Enabled = false;
                        }


                        //POP
                        G1POPGroupBox = new RadioGroupBox();
                        // POP comes after IO2 in this layout. Its state depends on the power-on
                        // play settings, not on a pin direction.
                        G1POPGroupBox.Text = "POP Sentence";

                        G1POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1POPGroupBox.Controls.Add(G1POPComboBox);
                        G1POPComboBox.Location = G1IO1ComboBox.Location;
                        G1POPComboBox.Size = G1IO1ComboBox.Size;
                        G1POPComboBox.SelectedIndexChanged += new System.EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPComboBox.LostFocus += new System.EventHandler(G1POPCombobox_LostFocus);
                        G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                        this.Controls.Add(G1POPGroupBox);
                        G1POPGroupBox.Location = new System.Drawing.Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        //Power On Play, that only one can be supported
                        if (ProjectData.Settings.EnPowerOnPlay && !ProjectData.Settings.EnPowerOnForOky1)
                        {
                            // Reached only when power-on play is on and not given to OKY1. In
                            // every other case, including power-on play given to OKY1, POP is
                            // forced to "0" and its group box disabled.
                            G1POPComboBox.Enabled = true;
                            // The POP list is built from "POP_Page0" through the same
                            // GetIOSelectSentencesCount call used for the IO pins.
                            G1POPComboBox.Items.Clear();

                            foreach (string number in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPComboBox.Items.Add(number);
                            }

                            if (G1POPComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "POP")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "POP_Page0")
                                            {
                                                // Same string-match rule as the IO boxes, applied to
                                                // POP_Page0.
                                                if (G1POPComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G1POPComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                                // Power-on play is available, but there is nothing to list: the
                                // range is forced to "0" and only the combo box is disabled.
                                G1POPComboBox.SelectedText = "";
                                G1POPComboBox.Items.Clear();
                                G1POPComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                            // Power-on play is off or given to OKY1: POP is forced to "0" and its
                            // whole group box disabled.
                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();
                            G1POPGroupBox.Enabled = false;
                        }

                        }
                    }//End EV Option 0
                    else if (ProjectData.IcName == IcSeries.NY1B005A || ProjectData.IcName == IcSeries.NY1B105A)
                    {
                        // Same low-active rule as above; here only IO1 and POP are built and
                        // forced to "0".
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // This chip group never assigns G1IO2GroupBox or G1IO2ComboBox, so
                            // after this call those fields still refer to whatever they held
                            // before it.
                            G1OKYGroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                            }
                            else
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                            }
                            G1OKYLabel = new System.Windows.Forms.Label();

                            G1OKYGroupBox.Controls.Add(G1OKYLabel);
                            G1OKYLabel.AutoSize = true;
                            G1OKYLabel.Text = "Sentence 1 to";
                            G1OKYLabel.Location = new System.Drawing.Point(6, 20);

                            G1OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKYGroupBox.Controls.Add(G1OKYCombox);
                            G1OKYCombox.Location = new System.Drawing.Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                            G1OKYCombox.Size = new System.Drawing.Size(70, G1OKYCombox.Height);
                            G1OKYCombox.SelectedIndexChanged += new System.EventHandler(G1OKYCombox_SelectedIndexChanged);
                            G1OKYCombox.LostFocus += new System.EventHandler(G1OKYCombox_LostFocus);
                            G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                            this.Controls.Add(G1OKYGroupBox);
                            G1OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                            //Populate/Setting
                            foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                            {
                                // The OKY_Page0 lookup and the rules for its end sentence are the
                                // same as for the EV group.
                                if (Script.Name == "OKY")
                                {
                                    foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                    {
                                        if (SentenceGroup.Name == "OKY_Page0")
                                        {
                                            if (SentenceGroup.Sentences.Count > 0)
                                            {
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;

                                                // The count comes from the same
                                                // GetOKYSelectSentencesCount call with this.Name;
                                                // this method applies no separate limit for this
                                                // chip series.
                                                totalCount = GetOKYSelectSentencesCount(this.Name);
                                                G1OKYCombox.Items.Clear();
                                                for (int i = 1; i <= totalCount; i++)
                                                {
                                                    G1OKYCombox.Items.Add(i.ToString());
                                                }

                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    if (G1OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        //Force
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            //Other Pins Setting
                            //IO1
                            G1IO1GroupBox = new RadioGroupBox();
                            // IO1 is the only IO box for this series, and in this mode it is
                            // forced off.
                            G1IO1GroupBox.Text = "IO1 Sentence";

                            G1IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                            G1IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                            G1IO1ComboBox.Size = new System.Drawing.Size(100, G1IO1ComboBox.Height);
                            G1IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                            G1IO1ComboBox.LostFocus += new System.EventHandler(G1IO1ComboBox_LostFocus);
                            G1IO1ComboBox.KeyDown += new KeyEventHandler(G1IO1ComboBox_KeyDown);

                            this.Controls.Add(G1IO1GroupBox);
                            G1IO1GroupBox.Location = new System.Drawing.Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                            G1IO1GroupBox.Size = new System.Drawing.Size(113, G1OKYGroupBox.Height);

                            //Forced Setting
                            SetSentenceStartEnd("IO1", "IO1_Page0", "0", "0");

                            // Same forced IO1 block as the EV group's low-active path: IO1_Page0
                            // is passed "0" twice and the whole box is disabled.
                            G1IO1ComboBox.SelectedText = "";
                            G1IO1ComboBox.Items.Clear();
                            G1IO1GroupBox.Enabled = false;

                            //POP
                            G1POPGroupBox = new RadioGroupBox();
                            // POP follows IO1 directly, since this series has no IO2 box.
                            G1POPGroupBox.Text = "POP Sentence";

                            G1POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1POPGroupBox.Controls.Add(G1POPComboBox);
                            // POP copies the IO1 list's place, (6, 16), and its 100 px width.
                            G1POPComboBox.Location = G1IO1ComboBox.Location;
                            G1POPComboBox.Size = G1IO1ComboBox.Size;
                            G1POPComboBox.SelectedIndexChanged += new System.EventHandler(G1POPCombobox_SelectedIndexChanged);
                            G1POPComboBox.LostFocus += new System.EventHandler(G1POPCombobox_LostFocus);
                            G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                            this.Controls.Add(G1POPGroupBox);
                            // With no IO2 box, POP starts at x + 307 when the OKY box starts at x,
                            // and the demo box at x + 430.
                            G1POPGroupBox.Location = new System.Drawing.Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                            G1POPGroupBox.Size = G1IO1GroupBox.Size;

                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();
                            G1POPGroupBox.Enabled = false;

                        }//End Low Active
                        else
                        {
                            // The non-low-active build for this series; as for the EV group, the
                            // IO1 and POP blocks below are inside this branch and close with it.
                            G1OKYGroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                            }
                            else
                            {
                                G1OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                            }
                            G1OKYLabel = new System.Windows.Forms.Label();

                            G1OKYGroupBox.Controls.Add(G1OKYLabel);
                            G1OKYLabel.AutoSize = true;
                            G1OKYLabel.Text = "Sentence 1 to";
                            G1OKYLabel.Location = new System.Drawing.Point(6, 20);

                            G1OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKYGroupBox.Controls.Add(G1OKYCombox);
                            G1OKYCombox.Location = new System.Drawing.Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                            G1OKYCombox.Size = new System.Drawing.Size(70, G1OKYCombox.Height);
                            G1OKYCombox.SelectedIndexChanged += new System.EventHandler(G1OKYCombox_SelectedIndexChanged);
                            G1OKYCombox.LostFocus += new System.EventHandler(G1OKYCombox_LostFocus);
                            G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                            this.Controls.Add(G1OKYGroupBox);
                            G1OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                            //Populate/Setting
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                // The input path is the same as the EV group's, reading the first
                                // OKY_Page0 group of the first OKY script.
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "OKY_Page0")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    G1OKYLabel.Enabled = true;
                                                    G1OKYCombox.Enabled = true;

                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G1OKYCombox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G1OKYCombox.Items.Add(i.ToString());
                                                    }

                                                    if (G1OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G1OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G1OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                        G1OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            }
                            else
                            {
                                // With every pin an output, this series forces OKY to a single
                                // sentence before listing it. The series above lists the stored
                                // range unchanged.
                                if (ProjectServices.IsAllOutputPins())
                                {
                                    //force Sentences to One Only
                                    SetSentenceStartEnd("OKY", "OKY_Page0", "1", "1");

                                    // The "1", "1" call just above runs before this lookup, so the
                                    // end sentence selected below is the one stored after that
                                    // call. Only NY1B005A and NY1B105A make this call; the series
                                    // above lists the range as it stands.
                                    foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                            {
                                                if (SentenceGroup.Name == "OKY_Page0")
                                                {
                                                    if (SentenceGroup.Sentences.Count > 0)
                                                    {
                                                        // As in the EV output path, nothing from here to the
                                                        // break writes EndSentenceName; the list only shows
                                                        // the value that is stored.
                                                        G1OKYLabel.Enabled = true;
                                                        G1OKYCombox.Enabled = true;

                                                        // As for the series above, the selection below skips
                                                        // the Contains check, so an unmatched value is left
                                                        // in the project.
                                                        totalCount = GetOKYSelectSentencesCount(this.Name);
                                                        // If totalCount is 3 and the stored end sentence is
                                                        // "1", the list holds "1", "2" and "3" and "1" is
                                                        // selected. If totalCount is 0 the list stays empty
                                                        // and nothing is selected.
                                                        G1OKYCombox.Items.Clear();
                                                        for (int i = 1; i <= totalCount; i++)
                                                        {
                                                            G1OKYCombox.Items.Add(i.ToString());
                                                        }
                                                        //For Rev M
                                                        G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        // No reset is made here and the label stays on,
                                                        // unlike the input path; the group box is disabled
                                                        // after this block in either case.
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
                                    // Reached when OKY is not an input and IsAllOutputPins returns
                                    // false: the range is passed "0" twice and the list emptied.
                                    SetSentenceStartEnd("OKY", "OKY_Page0", "0", "0");

                                    G1OKYCombox.SelectedText = "";
                                    G1OKYCombox.Items.Clear();
                                }

                                // Disabled after both output sub-branches, so the single-sentence
                                // range can be seen but not changed here.
                                G1OKYGroupBox.Enabled = false;
                            }


                        //IO1
                        G1IO1GroupBox = new RadioGroupBox();
                        // The same IO1 block as the EV group's non-low-active path, including the
                        // Io3.IsInput test and the IO1_Page0 lookup.
                        G1IO1GroupBox.Text = "IO1 Sentence";

                        G1IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G1IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                        G1IO1ComboBox.Size = new System.Drawing.Size(100, G1IO1ComboBox.Height);
                        G1IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new System.EventHandler(G1IO1ComboBox_LostFocus);
                        G1IO1ComboBox.KeyDown += new KeyEventHandler(G1IO1ComboBox_KeyDown);

                        this.Controls.Add(G1IO1GroupBox);
                        // Placed after the 174 px OKY box, at x + 184, as in the EV group.
                        G1IO1GroupBox.Location = new System.Drawing.Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        G1IO1GroupBox.Size = new System.Drawing.Size(113, G1OKYGroupBox.Height);

                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            G1IO1ComboBox.Enabled = true;
                            G1IO1ComboBox.Items.Clear();

                            foreach (string number in GetIOSelectSentencesCount("IO1_Page0"))
                            {
                                G1IO1ComboBox.Items.Add(number);
                            }

                            if (G1IO1ComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "IO1")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "IO1_Page0")
                                            {
                                                if (G1IO1ComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G1IO1ComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("IO1", "IO1_Page0", "0", "0");

                                G1IO1ComboBox.SelectedText = "";
                                G1IO1ComboBox.Items.Clear();
                                G1IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("IO1", "IO1_Page0", "0", "0");

                            G1IO1ComboBox.SelectedText = "";
                            G1IO1ComboBox.Items.Clear();
                            G1IO1GroupBox.Enabled = false;
                        }


                        //POP
                        G1POPGroupBox = new RadioGroupBox();
                        // POP again follows IO1 directly, as in this series' low-active path.
                        G1POPGroupBox.Text = "POP Sentence";

                        G1POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1POPGroupBox.Controls.Add(G1POPComboBox);
                        G1POPComboBox.Location = G1IO1ComboBox.Location;
                        G1POPComboBox.Size = G1IO1ComboBox.Size;
                        G1POPComboBox.SelectedIndexChanged += new System.EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPComboBox.LostFocus += new System.EventHandler(G1POPCombobox_LostFocus);
                        G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                        this.Controls.Add(G1POPGroupBox);
                        // POP follows IO1 here, at x + 307.
                        G1POPGroupBox.Location = new System.Drawing.Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        //Power On Play, that only one can be supported
                        if (ProjectData.Settings.EnPowerOnPlay && !ProjectData.Settings.EnPowerOnForOky1)
                        {
                            // The same power-on play test and list build as in the EV group,
                            // reading POP_Page0.
                            G1POPComboBox.Enabled = true;
                            G1POPComboBox.Items.Clear();

                            foreach (string number in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPComboBox.Items.Add(number);
                            }

                            if (G1POPComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "POP")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "POP_Page0")
                                            {
                                                if (G1POPComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G1POPComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                                G1POPComboBox.SelectedText = "";
                                G1POPComboBox.Items.Clear();
                                G1POPComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();
                            G1POPGroupBox.Enabled = false;
                        }

                        }
                    }//End NY1B005A Option 0
                    else if (ProjectData.IcName == IcSeries.NY1A003A || ProjectData.IcName == IcSeries.NY1A103A || ProjectData.IcName == IcSeries.NY1A003B || ProjectData.IcName == IcSeries.NY1A103B)
                    {
                        // Four NY1A series share a shorter row: the OKY box, POP and the demo box,
                        // with no IO boxes. The low-active test is the same as for the NY1B
                        // groups.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            G1OKYGroupBox = new RadioGroupBox();
                            // The title has no Sequential or Random wording; EnRandom is not read
                            // for this series.
                            G1OKYGroupBox.Text = ny1AOKYPinText + " Sentence";
                            // G1OKYLabel is created here but is never added to the group box, so
                            // it does not appear on the page; the Enabled lines in the lookup
                            // below still act on it.
                            G1OKYLabel = new System.Windows.Forms.Label();

                            // With no label beside it, the OKY list takes the single-list position
                            // (6, 16) and the 100 px width.
                            G1OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKYGroupBox.Controls.Add(G1OKYCombox);
                            G1OKYCombox.Location = new System.Drawing.Point(6, 16);
                            G1OKYCombox.Size = new System.Drawing.Size(100, G1OKYCombox.Height);
                            G1OKYCombox.SelectedIndexChanged += new System.EventHandler(G1OKYCombox_SelectedIndexChanged);
                            G1OKYCombox.LostFocus += new System.EventHandler(G1OKYCombox_LostFocus);
                            G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                            this.Controls.Add(G1OKYGroupBox);
                            G1OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            // The OKY box here is 113 wide, not 174, so the boxes after it shift
                            // left.
                            G1OKYGroupBox.Size = new System.Drawing.Size(113, 46);
                            //Populate/Setting
                            foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                            {
                                // The OKY_Page0 lookup and its reset rules are the same as for the
                                // NY1B groups.
                                if (Script.Name == "OKY")
                                {
                                    foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                    {
                                        if (SentenceGroup.Name == "OKY_Page0")
                                        {
                                            if (SentenceGroup.Sentences.Count > 0)
                                            {
                                                // This sets Enabled on the label created above,
                                                // which is not shown on the page.
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;

                                                totalCount = GetOKYSelectSentencesCount(this.Name);
                                                G1OKYCombox.Items.Clear();
                                                for (int i = 1; i <= totalCount; i++)
                                                {
                                                    G1OKYCombox.Items.Add(i.ToString());
                                                }

                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    if (G1OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        //Force
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                    G1OKYCombox.SelectedText = "";
                                                    G1OKYCombox.Items.Clear();
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            //Other Pins Setting
                            //POP
                            G1POPGroupBox = new RadioGroupBox();
                            // POP is the only other pin box in this layout.
                            G1POPGroupBox.Text = "POP Sentence";

                            G1POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1POPGroupBox.Controls.Add(G1POPComboBox);
                            // Set directly, since there is no IO1 box in this layout to copy from.
                            G1POPComboBox.Location = new System.Drawing.Point(6, 16);
                            // The 100 px width is set directly, matching the IO lists of the other
                            // layouts.
                            G1POPComboBox.Size = new System.Drawing.Size(100, G1POPComboBox.Height);
                            G1POPComboBox.SelectedIndexChanged += new System.EventHandler(G1POPCombobox_SelectedIndexChanged);
                            G1POPComboBox.LostFocus += new System.EventHandler(G1POPCombobox_LostFocus);
                            G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                            this.Controls.Add(G1POPGroupBox);
                            // POP follows the 113 px OKY box at x + 123, and the demo box comes at
                            // x + 246.
                            G1POPGroupBox.Location = new System.Drawing.Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                            // Both NY1A boxes are 113 by 46, so POP's size is set directly here
                            // rather than copied.
                            G1POPGroupBox.Size = new System.Drawing.Size(113, 46);

                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();
                            // In this mode the NY1A row leaves only the OKY list, when its group
                            // has sentences, and the demo box open to input.
                            G1POPGroupBox.Enabled = false;

                        }//End Low Active
                        else
                        {
                            // No label is created in this branch, so G1OKYLabel keeps whatever it
                            // referred to before this call; nothing below reads or changes it.
                            G1OKYGroupBox = new RadioGroupBox();
                            // The title is the same as in the low-active branch, ny1AOKYPinText
                            // followed by " Sentence", and does not depend on EnRandom.
                            G1OKYGroupBox.Text = ny1AOKYPinText + " Sentence";

                            G1OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKYGroupBox.Controls.Add(G1OKYCombox);
                            G1OKYCombox.Location = new System.Drawing.Point(6, 16);
                            G1OKYCombox.Size = new System.Drawing.Size(100, G1OKYCombox.Height);
                            G1OKYCombox.SelectedIndexChanged += new System.EventHandler(G1OKYCombox_SelectedIndexChanged);
                            G1OKYCombox.LostFocus += new System.EventHandler(G1OKYCombox_LostFocus);
                            G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                            this.Controls.Add(G1OKYGroupBox);
                            G1OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new System.Drawing.Size(113, 46);
                            //Populate/Setting
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "OKY_Page0")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    // Only the combo box is switched on here; this
                                                    // branch has no label of its own.
                                                    G1OKYCombox.Enabled = true;

                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G1OKYCombox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G1OKYCombox.Items.Add(i.ToString());
                                                    }

                                                    if (G1OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G1OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G1OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G1OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G1OKYCombox.SelectedText = "";
                                                        G1OKYCombox.Items.Clear();
                                                        G1OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // No label exists to switch off here; otherwise the
                                                    // reset and the disabled list are the same as for
                                                    // the NY1B groups.
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            }
                            else
                            {
                                // NY1A has no separate output-pin path. When OKY is not an input,
                                // the range is always forced to "0" and the box disabled.
                                SetSentenceStartEnd("OKY", "OKY_Page0", "0", "0");

                                G1OKYCombox.SelectedText = "";
                                G1OKYCombox.Items.Clear();
                                G1OKYGroupBox.Enabled = false;
                            }

                        //POP
                        G1POPGroupBox = new RadioGroupBox();
                        // This POP block sits inside the non-low-active else branch, as the IO and
                        // POP blocks of the NY1B groups do.
                        G1POPGroupBox.Text = "POP Sentence";

                        G1POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1POPGroupBox.Controls.Add(G1POPComboBox);
                        // Set directly, as in the low-active branch, because this layout has no
                        // IO1 list to copy from.
                        G1POPComboBox.Location = new System.Drawing.Point(6, 16);
                        G1POPComboBox.Size = new System.Drawing.Size(100, G1POPComboBox.Height);
                        G1POPComboBox.SelectedIndexChanged += new System.EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPComboBox.LostFocus += new System.EventHandler(G1POPCombobox_LostFocus);
                        G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                        this.Controls.Add(G1POPGroupBox);
                        G1POPGroupBox.Location = new System.Drawing.Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        G1POPGroupBox.Size = new System.Drawing.Size(113, 46);

                        //Power On Play, that only one can be supported
                        if (ProjectData.Settings.EnPowerOnPlay && !ProjectData.Settings.EnPowerOnForOky1)
                        {
                            // Same power-on play rule as for the other series.
                            G1POPComboBox.Enabled = true;
                            // POP is filled from POP_Page0, as for the NY1B groups.
                            G1POPComboBox.Items.Clear();

                            foreach (string number in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPComboBox.Items.Add(number);
                            }

                            if (G1POPComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "POP")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "POP_Page0")
                                            {
                                                if (G1POPComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G1POPComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                                G1POPComboBox.SelectedText = "";
                                G1POPComboBox.Items.Clear();
                                G1POPComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page0", "0", "0");

                            G1POPComboBox.SelectedText = "";
                            G1POPComboBox.Items.Clear();
                            G1POPGroupBox.Enabled = false;
                        }

                        }
                    }//End NY1A003A Option 0
                    else
                    {
                        // The chip is in none of the listed series. The switch is left here, which
                        // also skips the demo box below, so the page gets no pin or demo controls.
                        break;
                    }
                    //Create Demo Combox
                    G1DemoGroupBox = new RadioGroupBox();
                    // The demo box is shared by the three chip groups of this case. It reads
                    // G1POPComboBox and G1POPGroupBox, and every one of those groups assigns both
                    // before reaching here, so they always hold this call's POP box.
                    G1DemoGroupBox.Text = "Sentence Demo";

                    G1DemoComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                    G1DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    G1DemoGroupBox.Controls.Add(G1DemoComboBox);
                    // The demo combo box copies the POP combo box's place and size, and its group
                    // box copies the POP group box's size, so it reads as one more box in the row.
                    G1DemoComboBox.Location = G1POPComboBox.Location;
                    G1DemoComboBox.Size = G1POPComboBox.Size;

                    this.Controls.Add(G1DemoGroupBox);
                    // Placed right after POP, so it is always the last box in the row: x + 553 for
                    // the EV group, x + 430 for NY1B005A and NY1B105A, and x + 246 for NY1A.
                    G1DemoGroupBox.Location = new System.Drawing.Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                    G1DemoGroupBox.Size = G1POPGroupBox.Size;
                    // The demo group box is enabled in every layout. Whether anything can be
                    // picked depends only on currentSentences, not on the pin settings above.
                    G1DemoGroupBox.Enabled = true;

                    // The demo list counts currentSentences, not the OKY range: 3 sentences give
                    // "1", "2", "3". No handlers are attached and no item is selected here.
                    if (currentSentences.Count > 0)
                    {
                        // The list is switched on before it is filled and gets one entry per
                        // sentence in currentSentences.
                        G1DemoComboBox.Enabled = true;
                        G1DemoComboBox.Items.Clear();

                        // currentSentences is read only for its Count; the sentences themselves
                        // are not looked at here.
                        for (int i = 1; i <= currentSentences.Count; i++)
                        {
                            G1DemoComboBox.Items.Add(i.ToString());
                        }
                    }
                    else
                    {
                        // With no sentences, the box is emptied and disabled while its group box
                        // stays enabled.
                        G1DemoComboBox.Items.Clear();
                        G1DemoComboBox.Enabled = false;
                    }

                    // Ends the OKY_Page0 case after the demo box is built.
                    break;
                // Page 1 of the OKY pin set writes only the G2 fields and reads the _Page1 groups.
                // Only the EV group and NY1B005A with NY1B105A are handled; the NY1A series reach
                // the final else and get nothing.
                case "OKY_Page1":
                    // Page 1 is only built outside normal mode. In normal mode the switch ends
                    // here, and the page gets neither pin nor demo controls.
                    if (ProjectData.Settings.Io5.IsNormalMode == true)
                    {
                        // A break inside a switch section that is not inside a loop leaves the
                        // whole switch, so nothing after this line in the case runs.
                        break;
                    }
                    // Same chip groups and rules as page 0, working on the G2 fields and the
                    // _Page1 groups.
                    if (ProjectData.IcName == IcSeries.EV || ProjectData.IcName == IcSeries.NY1B007A || ProjectData.IcName == IcSeries.NY1B107A || ProjectData.IcName == IcSeries.NY1B207A || ProjectData.IcName == IcSeries.NY1C007A || ProjectData.IcName == IcSeries.NY1B211A)
                    {
                            // The same low-active test as on page 0. IsAllOutputPins is called
                            // with no argument, so it does not receive ProjectData, and the &&
                            // means it is only called when IsLowActive is true.
                            if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                            {
                                // G2OKYGroupBox is built as G1OKYGroupBox is on page 0, with the
                                // same title rule and the same 174 by 46 size.
                                G2OKYGroupBox = new RadioGroupBox();
                                if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                                {
                                    G2OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                                }
                                else
                                {
                                    G2OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                                }
                                G2OKYLabel = new System.Windows.Forms.Label();

                                G2OKYGroupBox.Controls.Add(G2OKYLabel);
                                G2OKYLabel.AutoSize = true;
                                G2OKYLabel.Text = "Sentence 1 to";
                                G2OKYLabel.Location = new System.Drawing.Point(6, 20);

                                G2OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                                G2OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                                G2OKYGroupBox.Controls.Add(G2OKYCombox);
                                G2OKYCombox.Location = new System.Drawing.Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                                G2OKYCombox.Size = new System.Drawing.Size(70, G2OKYCombox.Height);
                                // The G2 handlers are attached here; no list on page 1 is wired to
                                // a G1 handler.
                                G2OKYCombox.SelectedIndexChanged += new System.EventHandler(G2OKYCombox_SelectedIndexChanged);
                                G2OKYCombox.LostFocus += new System.EventHandler(G2OKYCombox_LostFocus);
                                G2OKYCombox.KeyDown += new KeyEventHandler(G2OKYCombox_KeyDown);

                                this.Controls.Add(G2OKYGroupBox);
                                G2OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                                G2OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                                //Populate/Setting
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            // Page 1 reads the OKY_Page1 group. The count below is
                                            // again looked up by the tab name, here "OKY_Page1".
                                            if (SentenceGroup.Name == "OKY_Page1")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    G2OKYLabel.Enabled = true;
                                                    G2OKYCombox.Enabled = true;

                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G2OKYCombox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G2OKYCombox.Items.Add(i.ToString());
                                                    }

                                                    if (G2OKYCombox.Items.Count > 0)
                                                    {
                                                        // With totalCount 8, a stored "8" is kept and
                                                        // selected, while a stored "9" is not found and
                                                        // becomes "0".
                                                        if (G2OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G2OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G2OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G2OKYCombox.SelectedText = "";
                                                        G2OKYCombox.Items.Clear();
                                                        G2OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Other Pins Setting
                                //IO1
                                G2IO1GroupBox = new RadioGroupBox();
                                // Page 1's IO1 box, forced off in this mode as on page 0.
                                G2IO1GroupBox.Text = "IO1 Sentence";

                                G2IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                                G2IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                                G2IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                                G2IO1ComboBox.Size = new System.Drawing.Size(100, G2IO1ComboBox.Height);
                                G2IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                                G2IO1ComboBox.LostFocus += new System.EventHandler(G2IO1ComboBox_LostFocus);
                                G2IO1ComboBox.KeyDown += new KeyEventHandler(G2IO1ComboBox_KeyDown);

                                this.Controls.Add(G2IO1GroupBox);
                                // Same chain as page 0: IO1 at x + 184, IO2 at x + 307, POP at x +
                                // 430 and the demo box at x + 553.
                                G2IO1GroupBox.Location = new System.Drawing.Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                                G2IO1GroupBox.Size = new System.Drawing.Size(113, G2OKYGroupBox.Height);

                                //Forced Setting
                                SetSentenceStartEnd("IO1", "IO1_Page1", "0", "0");

                                G2IO1ComboBox.SelectedText = "";
                                G2IO1ComboBox.Items.Clear();
                                G2IO1GroupBox.Enabled = false;

                                //IO2
                                G2IO2GroupBox = new RadioGroupBox();
                                // IO2 for page 1 follows the same chain as on page 0, placed from
                                // G2IO1GroupBox.
                                G2IO2GroupBox.Text = "IO2 Sentence";

                                G2IO2ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                                G2IO2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                G2IO2GroupBox.Controls.Add(G2IO2ComboBox);
                                G2IO2ComboBox.Location = G2IO1ComboBox.Location;
                                G2IO2ComboBox.Size = G2IO1ComboBox.Size;
                                G2IO2ComboBox.SelectedIndexChanged += new System.EventHandler(G2IO2ComboBox_SelectedIndexChanged);
                                G2IO2ComboBox.LostFocus += new System.EventHandler(G2IO2ComboBox_LostFocus);
                                G2IO2ComboBox.KeyDown += new KeyEventHandler(G2IO2ComboBox_KeyDown);

                                this.Controls.Add(G2IO2GroupBox);
                                G2IO2GroupBox.Location = new System.Drawing.Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                                G2IO2GroupBox.Size = G2IO1GroupBox.Size;

                                //Forced Setting
                                SetSentenceStartEnd("IO2", "IO2_Page1", "0", "0");

                                G2IO2ComboBox.SelectedText = "";
                                G2IO2ComboBox.Items.Clear();
                                G2IO2GroupBox.Enabled = false;

                                //POP
                                G2POPGroupBox = new RadioGroupBox();
                                G2POPGroupBox.Text = "POP Sentence";

                                G2POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                                G2POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                G2POPGroupBox.Controls.Add(G2POPComboBox);
                                G2POPComboBox.Location = G2IO1ComboBox.Location;
                                G2POPComboBox.Size = G2IO1ComboBox.Size;
                                // The page 1 POP handlers are also spelled with "Combobox" in a
                                // lower-case b.
                                G2POPComboBox.SelectedIndexChanged += new System.EventHandler(G2POPCombobox_SelectedIndexChanged);
                                G2POPComboBox.LostFocus += new System.EventHandler(G2POPCombobox_LostFocus);
                                G2POPComboBox.KeyDown += new KeyEventHandler(G2POPCombobox_KeyDown);

                                this.Controls.Add(G2POPGroupBox);
                                G2POPGroupBox.Location = new System.Drawing.Point(G2IO2GroupBox.Location.X + G2IO2GroupBox.Width + 10, G2IO2GroupBox.Location.Y);
                                G2POPGroupBox.Size = G2IO1GroupBox.Size;

                                //Forced Setting
                                SetSentenceStartEnd("POP", "POP_Page1", "0", "0");

                                G2POPComboBox.SelectedText = "";
                                G2POPComboBox.Items.Clear();
                                G2POPGroupBox.Enabled = false;

                            }//End Low Active
                            else
                            {
                                // The non-low-active build of page 1 for the EV group; only the
                                // input path fills the OKY list here.
                                G2OKYGroupBox = new RadioGroupBox();
                                if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                                {
                                    G2OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                                }
                                else
                                {
                                    G2OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                                }
                                G2OKYLabel = new System.Windows.Forms.Label();

                                G2OKYGroupBox.Controls.Add(G2OKYLabel);
                                G2OKYLabel.AutoSize = true;
                                G2OKYLabel.Text = "Sentence 1 to";
                                G2OKYLabel.Location = new System.Drawing.Point(6, 20);

                                G2OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                                G2OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                                G2OKYGroupBox.Controls.Add(G2OKYCombox);
                                G2OKYCombox.Location = new System.Drawing.Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                                G2OKYCombox.Size = new System.Drawing.Size(70, G2OKYCombox.Height);
                                G2OKYCombox.SelectedIndexChanged += new System.EventHandler(G2OKYCombox_SelectedIndexChanged);
                                G2OKYCombox.LostFocus += new System.EventHandler(G2OKYCombox_LostFocus);
                                G2OKYCombox.KeyDown += new KeyEventHandler(G2OKYCombox_KeyDown);

                                this.Controls.Add(G2OKYGroupBox);
                                G2OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                                G2OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                                //Populate/Setting
                                if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                                {
                                    // The input path for page 1 searches the first OKY script for
                                    // the first OKY_Page1 group.
                                    foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                    {
                                        if (Script.Name == "OKY")
                                        {
                                            foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                            {
                                                if (SentenceGroup.Name == "OKY_Page1")
                                                {
                                                    if (SentenceGroup.Sentences.Count > 0)
                                                    {
                                                        G2OKYLabel.Enabled = true;
                                                        G2OKYCombox.Enabled = true;

                                                        totalCount = GetOKYSelectSentencesCount(this.Name);
                                                        G2OKYCombox.Items.Clear();
                                                        for (int i = 1; i <= totalCount; i++)
                                                        {
                                                            G2OKYCombox.Items.Add(i.ToString());
                                                        }

                                                        if (G2OKYCombox.Items.Count > 0)
                                                        {
                                                            if (G2OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                            {
                                                                G2OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                            }
                                                            else
                                                            {
                                                                //Force
                                                                SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                                G2OKYCombox.SelectedItem = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G2OKYCombox.SelectedText = "";
                                                            G2OKYCombox.Items.Clear();
                                                            G2OKYCombox.Enabled = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                }
                                else
                                {
                                    // OKY is not an input: the page 1 range is forced to "0" and
                                    // the box disabled. Unlike page 0, page 1 has no output-pin
                                    // branch for this series, so the range is never listed for
                                    // display.
                                    SetSentenceStartEnd("OKY", "OKY_Page1", "0", "0");

                                    G2OKYCombox.SelectedText = "";
                                    G2OKYCombox.Items.Clear();
                                    G2OKYGroupBox.Enabled = false;
                                }


                            //IO1
                            G2IO1GroupBox = new RadioGroupBox();
                            // As on page 0, the IO1, IO2 and POP blocks below still belong to the
                            // non-low-active else branch, which closes after the POP block.
                            G2IO1GroupBox.Text = "IO1 Sentence";

                            G2IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                            G2IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                            G2IO1ComboBox.Size = new System.Drawing.Size(100, G2IO1ComboBox.Height);
                            G2IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                            G2IO1ComboBox.LostFocus += new System.EventHandler(G2IO1ComboBox_LostFocus);
                            G2IO1ComboBox.KeyDown += new KeyEventHandler(G2IO1ComboBox_KeyDown);

                            this.Controls.Add(G2IO1GroupBox);
                            G2IO1GroupBox.Location = new System.Drawing.Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                            G2IO1GroupBox.Size = new System.Drawing.Size(113, G2OKYGroupBox.Height);

                            // IO1 on page 1 follows the same Io3.IsInput setting as on page 0.
                            if (ProjectData.Settings.Io3.IsInput)
                            {
                                // IO1_Page1 is filled and checked the same way IO1_Page0 is on
                                // page 0.
                                G2IO1ComboBox.Enabled = true;
                                G2IO1ComboBox.Items.Clear();

                                foreach (string number in GetIOSelectSentencesCount("IO1_Page1"))
                                {
                                    G2IO1ComboBox.Items.Add(number);
                                }

                                if (G2IO1ComboBox.Items.Count > 0)
                                {

                                    foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                    {
                                        if (Script.Name == "IO1")
                                        {
                                            foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                            {
                                                if (SentenceGroup.Name == "IO1_Page1")
                                                {
                                                    if (G2IO1ComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        G2IO1ComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                    //Forced Setting
                                    SetSentenceStartEnd("IO1", "IO1_Page1", "0", "0");

                                    G2IO1ComboBox.SelectedText = "";
                                    G2IO1ComboBox.Items.Clear();
                                    G2IO1ComboBox.Enabled = false;
                                }
                            }
                            else
                            {
                                //Forced Setting
                                SetSentenceStartEnd("IO1", "IO1_Page1", "0", "0");

                                G2IO1ComboBox.SelectedText = "";
                                G2IO1ComboBox.Items.Clear();
                                G2IO1GroupBox.Enabled = false;
                            }

                            //IO2
                            G2IO2GroupBox = new RadioGroupBox();
                            // IO2 is built on every run of this branch, so the POP box can be
                            // placed after it.
                            G2IO2GroupBox.Text = "IO2 Sentence";

                            G2IO2ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2IO2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2IO2GroupBox.Controls.Add(G2IO2ComboBox);
                            G2IO2ComboBox.Location = G2IO1ComboBox.Location;
                            G2IO2ComboBox.Size = G2IO1ComboBox.Size;
                            G2IO2ComboBox.SelectedIndexChanged += new System.EventHandler(G2IO2ComboBox_SelectedIndexChanged);
                            G2IO2ComboBox.LostFocus += new System.EventHandler(G2IO2ComboBox_LostFocus);
                            G2IO2ComboBox.KeyDown += new KeyEventHandler(G2IO2ComboBox_KeyDown);

                            this.Controls.Add(G2IO2GroupBox);
                            G2IO2GroupBox.Location = new System.Drawing.Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                            G2IO2GroupBox.Size = G2IO1GroupBox.Size;

                            // IO2 on page 1 follows Io4.IsInput, as on page 0.
                            if (ProjectData.Settings.Io4.IsInput)
                            {
                                // The list is switched on, then filled from "IO2_Page1".
                                G2IO2ComboBox.Enabled = true;
                                G2IO2ComboBox.Items.Clear();

                                foreach (string number in GetIOSelectSentencesCount("IO2_Page1"))
                                {
                                    G2IO2ComboBox.Items.Add(number);
                                }

                                if (G2IO2ComboBox.Items.Count > 0)
                                {

                                    foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                    {
                                        if (Script.Name == "IO2")
                                        {
                                            foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                            {
                                                if (SentenceGroup.Name == "IO2_Page1")
                                                {
                                                    if (G2IO2ComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        G2IO2ComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                    //Forced Setting
                                    SetSentenceStartEnd("IO2", "IO2_Page1", "0", "0");

                                    G2IO2ComboBox.SelectedText = "";
                                    G2IO2ComboBox.Items.Clear();
                                    G2IO2ComboBox.Enabled = false;
                                }
                            }
                            else
                            {
                                //Forced Setting
                                SetSentenceStartEnd("IO2", "IO2_Page1", "0", "0");

                                G2IO2ComboBox.SelectedText = "";
                                G2IO2ComboBox.Items.Clear();
                                G2IO2GroupBox.Enabled = false;
                            }


                            //POP
                            G2POPGroupBox = new RadioGroupBox();
                            G2POPGroupBox.Text = "POP Sentence";

                            G2POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2POPGroupBox.Controls.Add(G2POPComboBox);
                            G2POPComboBox.Location = G2IO1ComboBox.Location;
                            G2POPComboBox.Size = G2IO1ComboBox.Size;
                            G2POPComboBox.SelectedIndexChanged += new System.EventHandler(G2POPCombobox_SelectedIndexChanged);
                            G2POPComboBox.LostFocus += new System.EventHandler(G2POPCombobox_LostFocus);
                            G2POPComboBox.KeyDown += new KeyEventHandler(G2POPCombobox_KeyDown);

                            this.Controls.Add(G2POPGroupBox);
                            G2POPGroupBox.Location = new System.Drawing.Point(G2IO2GroupBox.Location.X + G2IO2GroupBox.Width + 10, G2IO2GroupBox.Location.Y);
                            G2POPGroupBox.Size = G2IO1GroupBox.Size;

                            //Power On Play, that only one can be supported
                            if (ProjectData.Settings.EnPowerOnPlay && !ProjectData.Settings.EnPowerOnForOky1)
                            {
                                // Same power-on play rule as on page 0, applied to POP_Page1.
                                G2POPComboBox.Enabled = true;
                                G2POPComboBox.Items.Clear();

                                // The same fill as on page 0, here from "POP_Page1".
                                foreach (string number in GetIOSelectSentencesCount("POP_Page1"))
                                {
                                    G2POPComboBox.Items.Add(number);
                                }

                                if (G2POPComboBox.Items.Count > 0)
                                {

                                    foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                    {
                                        if (Script.Name == "POP")
                                        {
                                            foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                            {
                                                if (SentenceGroup.Name == "POP_Page1")
                                                {
                                                    if (G2POPComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        G2POPComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                    //Forced Setting
                                    SetSentenceStartEnd("POP", "POP_Page1", "0", "0");

                                    G2POPComboBox.SelectedText = "";
                                    G2POPComboBox.Items.Clear();
                                    G2POPComboBox.Enabled = false;
                                }
                            }
                            else
                            {
                                //Forced Setting
                                SetSentenceStartEnd("POP", "POP_Page1", "0", "0");

                                G2POPComboBox.SelectedText = "";
                                G2POPComboBox.Items.Clear();
                                G2POPGroupBox.Enabled = false;
                            }

                            }
                    }//End EV Option 0->Page 1
                    else if (ProjectData.IcName == IcSeries.NY1B005A || ProjectData.IcName == IcSeries.NY1B105A)
                    {
                        // NY1B005A and NY1B105A on page 1 use the page 0 layout without IO2.
                        // Unlike page 0, there is no single-sentence step for OKY.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // NY1B005A and NY1B105A on page 1 in low-active mode: the OKY range is
                            // checked, and IO1 and POP are forced off, with no IO2 box.
                            G2OKYGroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                            {
                                G2OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                            }
                            else
                            {
                                G2OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                            }
                            G2OKYLabel = new System.Windows.Forms.Label();

                            G2OKYGroupBox.Controls.Add(G2OKYLabel);
                            G2OKYLabel.AutoSize = true;
                            G2OKYLabel.Text = "Sentence 1 to";
                            G2OKYLabel.Location = new System.Drawing.Point(6, 20);

                            G2OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2OKYGroupBox.Controls.Add(G2OKYCombox);
                            G2OKYCombox.Location = new System.Drawing.Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                            G2OKYCombox.Size = new System.Drawing.Size(70, G2OKYCombox.Height);
                            G2OKYCombox.SelectedIndexChanged += new System.EventHandler(G2OKYCombox_SelectedIndexChanged);
                            G2OKYCombox.LostFocus += new System.EventHandler(G2OKYCombox_LostFocus);
                            G2OKYCombox.KeyDown += new KeyEventHandler(G2OKYCombox_KeyDown);

                            this.Controls.Add(G2OKYGroupBox);
                            G2OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G2OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                            //Populate/Setting
                            foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                            {
                                if (Script.Name == "OKY")
                                {
                                    foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                    {
                                        if (SentenceGroup.Name == "OKY_Page1")
                                        {
                                            if (SentenceGroup.Sentences.Count > 0)
                                            {
                                                G2OKYLabel.Enabled = true;
                                                G2OKYCombox.Enabled = true;

                                                totalCount = GetOKYSelectSentencesCount(this.Name);
                                                G2OKYCombox.Items.Clear();
                                                for (int i = 1; i <= totalCount; i++)
                                                {
                                                    G2OKYCombox.Items.Add(i.ToString());
                                                }

                                                if (G2OKYCombox.Items.Count > 0)
                                                {
                                                    if (G2OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                    {
                                                        G2OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                    }
                                                    else
                                                    {
                                                        //Force
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G2OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                    G2OKYCombox.SelectedText = "";
                                                    G2OKYCombox.Items.Clear();
                                                    G2OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            //Other Pins Setting
                            //IO1
                            G2IO1GroupBox = new RadioGroupBox();
                            // IO1 only; this series never assigns G2IO2GroupBox or G2IO2ComboBox,
                            // so they keep what they held before this call.
                            G2IO1GroupBox.Text = "IO1 Sentence";

                            G2IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                            G2IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                            G2IO1ComboBox.Size = new System.Drawing.Size(100, G2IO1ComboBox.Height);
                            G2IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                            G2IO1ComboBox.LostFocus += new System.EventHandler(G2IO1ComboBox_LostFocus);
                            G2IO1ComboBox.KeyDown += new KeyEventHandler(G2IO1ComboBox_KeyDown);

                            this.Controls.Add(G2IO1GroupBox);
                            G2IO1GroupBox.Location = new System.Drawing.Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                            G2IO1GroupBox.Size = new System.Drawing.Size(113, G2OKYGroupBox.Height);

                            //Forced Setting
                            SetSentenceStartEnd("IO1", "IO1_Page1", "0", "0");

                            G2IO1ComboBox.SelectedText = "";
                            G2IO1ComboBox.Items.Clear();
                            G2IO1GroupBox.Enabled = false;

                            //POP
                            G2POPGroupBox = new RadioGroupBox();
                            G2POPGroupBox.Text = "POP Sentence";

                            G2POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2POPGroupBox.Controls.Add(G2POPComboBox);
                            G2POPComboBox.Location = G2IO1ComboBox.Location;
                            G2POPComboBox.Size = G2IO1ComboBox.Size;
                            G2POPComboBox.SelectedIndexChanged += new System.EventHandler(G2POPCombobox_SelectedIndexChanged);
                            G2POPComboBox.LostFocus += new System.EventHandler(G2POPCombobox_LostFocus);
                            G2POPComboBox.KeyDown += new KeyEventHandler(G2POPCombobox_KeyDown);

                            this.Controls.Add(G2POPGroupBox);
                            // With no IO2 box, POP follows IO1 at x + 307.
                            G2POPGroupBox.Location = new System.Drawing.Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                            G2POPGroupBox.Size = G2IO1GroupBox.Size;

                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page1", "0", "0");

                            G2POPComboBox.SelectedText = "";
                            G2POPComboBox.Items.Clear();
                            G2POPGroupBox.Enabled = false;

                        }//End Low Active
                        else
                        {
                            // The non-low-active page 1 build for this series; the IO1 and POP
                            // blocks below are inside this branch.
                            G2OKYGroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky1OptionInfo.EnRandom == false)
                            {
                                G2OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                            }
                            else
                            {
                                G2OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                            }
                            G2OKYLabel = new System.Windows.Forms.Label();

                            G2OKYGroupBox.Controls.Add(G2OKYLabel);
                            G2OKYLabel.AutoSize = true;
                            G2OKYLabel.Text = "Sentence 1 to";
                            G2OKYLabel.Location = new System.Drawing.Point(6, 20);

                            G2OKYCombox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2OKYGroupBox.Controls.Add(G2OKYCombox);
                            G2OKYCombox.Location = new System.Drawing.Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                            G2OKYCombox.Size = new System.Drawing.Size(70, G2OKYCombox.Height);
                            G2OKYCombox.SelectedIndexChanged += new System.EventHandler(G2OKYCombox_SelectedIndexChanged);
                            G2OKYCombox.LostFocus += new System.EventHandler(G2OKYCombox_LostFocus);
                            G2OKYCombox.KeyDown += new KeyEventHandler(G2OKYCombox_KeyDown);

                            this.Controls.Add(G2OKYGroupBox);
                            G2OKYGroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G2OKYGroupBox.Size = new System.Drawing.Size(174, 46);
                            //Populate/Setting
                            if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "OKY")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "OKY_Page1")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    G2OKYLabel.Enabled = true;
                                                    G2OKYCombox.Enabled = true;

                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G2OKYCombox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G2OKYCombox.Items.Add(i.ToString());
                                                    }

                                                    if (G2OKYCombox.Items.Count > 0)
                                                    {
                                                        if (G2OKYCombox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G2OKYCombox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G2OKYCombox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G2OKYCombox.SelectedText = "";
                                                        G2OKYCombox.Items.Clear();
                                                        G2OKYCombox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            }
                            else
                            {
                                // For this series on page 1, there is no single-sentence forcing
                                // and no output-pin listing: a non-input OKY range goes to "0".
                                SetSentenceStartEnd("OKY", "OKY_Page1", "0", "0");

                                G2OKYCombox.SelectedText = "";
                                G2OKYCombox.Items.Clear();
                                G2OKYGroupBox.Enabled = false;
                            }

                        //IO1
                        G2IO1GroupBox = new RadioGroupBox();
                        G2IO1GroupBox.Text = "IO1 Sentence";

                        G2IO1ComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G2IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                        G2IO1ComboBox.Location = new System.Drawing.Point(6, 16);
                        G2IO1ComboBox.Size = new System.Drawing.Size(100, G2IO1ComboBox.Height);
                        G2IO1ComboBox.SelectedIndexChanged += new System.EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                        G2IO1ComboBox.LostFocus += new System.EventHandler(G2IO1ComboBox_LostFocus);
                        G2IO1ComboBox.KeyDown += new KeyEventHandler(G2IO1ComboBox_KeyDown);

                        this.Controls.Add(G2IO1GroupBox);
                        G2IO1GroupBox.Location = new System.Drawing.Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                        G2IO1GroupBox.Size = new System.Drawing.Size(113, G2OKYGroupBox.Height);

                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            // The same Io3.IsInput test and IO1_Page1 fill as in the EV group's
                            // page 1.
                            G2IO1ComboBox.Enabled = true;
                            G2IO1ComboBox.Items.Clear();

                            foreach (string number in GetIOSelectSentencesCount("IO1_Page1"))
                            {
                                G2IO1ComboBox.Items.Add(number);
                            }

                            if (G2IO1ComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "IO1")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "IO1_Page1")
                                            {
                                                if (G2IO1ComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G2IO1ComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("IO1", "IO1_Page1", "0", "0");

                                G2IO1ComboBox.SelectedText = "";
                                G2IO1ComboBox.Items.Clear();
                                G2IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("IO1", "IO1_Page1", "0", "0");

                            G2IO1ComboBox.SelectedText = "";
                            G2IO1ComboBox.Items.Clear();
                            G2IO1GroupBox.Enabled = false;
                        }


                        //POP
                        G2POPGroupBox = new RadioGroupBox();
                        G2POPGroupBox.Text = "POP Sentence";

                        G2POPComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G2POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2POPGroupBox.Controls.Add(G2POPComboBox);
                        G2POPComboBox.Location = G2IO1ComboBox.Location;
                        G2POPComboBox.Size = G2IO1ComboBox.Size;
                        G2POPComboBox.SelectedIndexChanged += new System.EventHandler(G2POPCombobox_SelectedIndexChanged);
                        G2POPComboBox.LostFocus += new System.EventHandler(G2POPCombobox_LostFocus);
                        G2POPComboBox.KeyDown += new KeyEventHandler(G2POPCombobox_KeyDown);

                        this.Controls.Add(G2POPGroupBox);
                        // POP follows IO1 at x + 307.
                        G2POPGroupBox.Location = new System.Drawing.Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                        G2POPGroupBox.Size = G2IO1GroupBox.Size;

                        //Power On Play, that only one can be supported
                        if (ProjectData.Settings.EnPowerOnPlay && !ProjectData.Settings.EnPowerOnForOky1)
                        {
                            // POP follows the same power-on play rule as on the other pages and is
                            // filled from POP_Page1.
                            G2POPComboBox.Enabled = true;
                            G2POPComboBox.Items.Clear();

                            foreach (string number in GetIOSelectSentencesCount("POP_Page1"))
                            {
                                G2POPComboBox.Items.Add(number);
                            }

                            if (G2POPComboBox.Items.Count > 0)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "POP")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "POP_Page1")
                                            {
                                                if (G2POPComboBox.Items.Contains(SentenceGroup.EndSentenceName))
                                                {
                                                    G2POPComboBox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                                //Forced Setting
                                SetSentenceStartEnd("POP", "POP_Page1", "0", "0");

                                G2POPComboBox.SelectedText = "";
                                G2POPComboBox.Items.Clear();
                                G2POPComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            //Forced Setting
                            SetSentenceStartEnd("POP", "POP_Page1", "0", "0");

                            G2POPComboBox.SelectedText = "";
                            G2POPComboBox.Items.Clear();
                            G2POPGroupBox.Enabled = false;
                        }

                        }
                    }//End NY1B005A Option 0->Page 1
                    else
                    {
                        // The chip is not listed: page 1 gets no pin controls and no demo box.
                        break;
                    }
                    //Create Demo Combox
                    G2DemoGroupBox = new RadioGroupBox();
                    // Page 1's demo box reads G2POPComboBox and G2POPGroupBox, which both page 1
                    // chip groups assign before reaching here.
                    G2DemoGroupBox.Text = "Sentence Demo";

                    G2DemoComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                    G2DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    G2DemoGroupBox.Controls.Add(G2DemoComboBox);
                    // Copies the page 1 POP combo box's place and size, as on page 0.
                    G2DemoComboBox.Location = G2POPComboBox.Location;
                    G2DemoComboBox.Size = G2POPComboBox.Size;

                    this.Controls.Add(G2DemoGroupBox);
                    // Placed after POP: x + 553 for the EV group and x + 430 for NY1B005A and
                    // NY1B105A, as on page 0.
                    G2DemoGroupBox.Location = new System.Drawing.Point(G2POPGroupBox.Location.X + G2POPGroupBox.Width + 10, G2POPGroupBox.Location.Y);
                    G2DemoGroupBox.Size = G2POPGroupBox.Size;
                    G2DemoGroupBox.Enabled = true;

                    // Same demo list as page 0, built from currentSentences.
                    if (currentSentences.Count > 0)
                    {
                        G2DemoComboBox.Enabled = true;
                        G2DemoComboBox.Items.Clear();

                        for (int i = 1; i <= currentSentences.Count; i++)
                        {
                            G2DemoComboBox.Items.Add(i.ToString());
                        }
                    }
                    else
                    {
                        G2DemoComboBox.Items.Clear();
                        G2DemoComboBox.Enabled = false;
                    }

                    // Ends the OKY_Page1 case after the demo box is built.
                    break;
                // OKY2 page 0 has a two-box row: the OKY2 range box and the demo box, with no IO
                // or POP boxes.
                case "OKY2_Page0":
                    // OKY2 controls exist only for EV; every other chip leaves the switch with no
                    // controls on this page.
                    if (ProjectData.IcName == IcSeries.EV)
                    {
                        // In low-active mode with every pin an output, the OKY2 range is forced to
                        // "0" and disabled. The demo box is still built below.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            // The low-active test reads Oky1OptionInfo, while the title and the
                            // input test below read Oky2OptionInfo.
                            G1OKY2GroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky2OptionInfo.EnRandom == false)
                            {
                                G1OKY2GroupBox.Text = "OKY2 Sequential Range";
                            }
                            else
                            {
                                G1OKY2GroupBox.Text = "OKY2 Random Range";
                            }
                            G1OKY2Label = new System.Windows.Forms.Label();

                            G1OKY2GroupBox.Controls.Add(G1OKY2Label);
                            G1OKY2Label.AutoSize = true;
                            G1OKY2Label.Text = "Sentence 1 to";
                            G1OKY2Label.Location = new System.Drawing.Point(6, 20);

                            G1OKY2Combox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKY2Combox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKY2GroupBox.Controls.Add(G1OKY2Combox);
                            // The OKY2 list starts at the label's right edge and 4 px higher, as
                            // the OKY list does.
                            G1OKY2Combox.Location = new System.Drawing.Point(G1OKY2Label.Location.X + G1OKY2Label.Width, G1OKY2Label.Location.Y - 4);
                            // The OKY2 combo box is 60 wide in a 160 px box, narrower than the OKY
                            // box, which is 174 wide with a 70 px combo box.
                            G1OKY2Combox.Size = new System.Drawing.Size(60, G1OKY2Combox.Height);
                            G1OKY2Combox.SelectedIndexChanged += new System.EventHandler(G1OKY2Combox_SelectedIndexChanged);
                            G1OKY2Combox.LostFocus += new System.EventHandler(G1OKY2Combox_LostFocus);
                            G1OKY2Combox.KeyDown += new KeyEventHandler(G1OKY2Combox_KeyDown);

                            this.Controls.Add(G1OKY2GroupBox);
                            // The OKY2 box starts where the OKY box does on the OKY pages: at
                            // SentencesTable's X and 49 px above the page's bottom edge.
                            G1OKY2GroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G1OKY2GroupBox.Size = new System.Drawing.Size(160, 46);

                            //Forced Setting
                            SetSentenceStartEnd("OKY2", "OKY2_Page0", "0", "0");

                            // OKY2_Page0 is passed "0" twice and the whole box is disabled, so
                            // only the demo box takes input on this page in this mode.
                            G1OKY2Combox.SelectedText = "";
                            G1OKY2Combox.Items.Clear();
                            G1OKY2GroupBox.Enabled = false;
                        }//End Low Active
                        else
                        {
                            // Built the same as in the low-active branch; only how the list is
                            // filled differs.
                            G1OKY2GroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky2OptionInfo.EnRandom == false)
                            {
                                G1OKY2GroupBox.Text = "OKY2 Sequential Range";
                            }
                            else
                            {
                                G1OKY2GroupBox.Text = "OKY2 Random Range";
                            }
                            G1OKY2Label = new System.Windows.Forms.Label();

                            G1OKY2GroupBox.Controls.Add(G1OKY2Label);
                            G1OKY2Label.AutoSize = true;
                            G1OKY2Label.Text = "Sentence 1 to";
                            G1OKY2Label.Location = new System.Drawing.Point(6, 20);

                            G1OKY2Combox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G1OKY2Combox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G1OKY2GroupBox.Controls.Add(G1OKY2Combox);
                            G1OKY2Combox.Location = new System.Drawing.Point(G1OKY2Label.Location.X + G1OKY2Label.Width, G1OKY2Label.Location.Y - 4);
                            G1OKY2Combox.Size = new System.Drawing.Size(60, G1OKY2Combox.Height);
                            G1OKY2Combox.SelectedIndexChanged += new System.EventHandler(G1OKY2Combox_SelectedIndexChanged);
                            G1OKY2Combox.LostFocus += new System.EventHandler(G1OKY2Combox_LostFocus);
                            G1OKY2Combox.KeyDown += new KeyEventHandler(G1OKY2Combox_KeyDown);

                            this.Controls.Add(G1OKY2GroupBox);
                            G1OKY2GroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G1OKY2GroupBox.Size = new System.Drawing.Size(160, 46);
                            //Populate/Setting
                            if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                            {
                                // The OKY2 range is checked only when Oky2OptionInfo.IsInput,
                                // using the same string-match rule as OKY.
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    // OKY2 has its own script, named "OKY2", which is searched the
                                    // same way as OKY.
                                    if (Script.Name == "OKY2")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            if (SentenceGroup.Name == "OKY2_Page0")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    G1OKY2Label.Enabled = true;
                                                    G1OKY2Combox.Enabled = true;

                                                    // The count is again looked up by the tab name, here
                                                    // "OKY2_Page0", which matches the group name tested
                                                    // above.
                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G1OKY2Combox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G1OKY2Combox.Items.Add(i.ToString());
                                                    }

                                                    if (G1OKY2Combox.Items.Count > 0)
                                                    {
                                                        // With totalCount 6, a stored "6" is kept, while
                                                        // "10" is not listed and becomes "0".
                                                        if (G1OKY2Combox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G1OKY2Combox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G1OKY2Combox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G1OKY2Combox.SelectedText = "";
                                                        G1OKY2Combox.Items.Clear();
                                                        G1OKY2Combox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            }
                            else
                            {
                                // OKY2 is not an input: the range is forced to "0" and the box
                                // disabled. There is no output-pin listing for OKY2.
                                SetSentenceStartEnd("OKY2", "OKY2_Page0", "0", "0");

                                G1OKY2Combox.SelectedText = "";
                                G1OKY2Combox.Items.Clear();
                                G1OKY2GroupBox.Enabled = false;
                            }

                        }
                    }//End EV Option 1
                    else
                    {
                        // Any chip other than EV leaves the switch here, so the demo box below is
                        // never built for it.
                        break;
                    }
                    //Create Demo Combox
                    G1DemoGroupBox = new RadioGroupBox();
                    // This demo box uses the G1DemoGroupBox and G1DemoComboBox fields that
                    // OKY_Page0 also assigns. A tab page has one Name, so a single call builds
                    // only one of them.
                    G1DemoGroupBox.Text = "Sentence Demo";

                    G1DemoComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                    G1DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    G1DemoGroupBox.Controls.Add(G1DemoComboBox);
                    // The demo box is sized directly here, 100 wide at (6, 16) in a 113 px box,
                    // since OKY2 pages have no POP box to copy.
                    G1DemoComboBox.Location = new System.Drawing.Point(6, 16);
                    G1DemoComboBox.Size = new System.Drawing.Size(100, G1DemoComboBox.Height);

                    this.Controls.Add(G1DemoGroupBox);
                    // With the 160 px OKY2 box at x, the demo box starts at x + 170.
                    G1DemoGroupBox.Location = new System.Drawing.Point(G1OKY2GroupBox.Location.X + G1OKY2GroupBox.Width + 10, G1OKY2GroupBox.Location.Y);
                    // The 113 px width matches the demo box of the OKY layouts; the height, 46, is
                    // taken from the OKY2 box.
                    G1DemoGroupBox.Size = new System.Drawing.Size(113, G1OKY2GroupBox.Height);
                    G1DemoGroupBox.Enabled = true;

                    // The same demo list as on the OKY pages: one entry per sentence in
                    // currentSentences, or an empty, disabled list.
                    if (currentSentences.Count > 0)
                    {
                        G1DemoComboBox.Enabled = true;
                        G1DemoComboBox.Items.Clear();

                        for (int i = 1; i <= currentSentences.Count; i++)
                        {
                            G1DemoComboBox.Items.Add(i.ToString());
                        }
                    }
                    else
                    {
                        G1DemoComboBox.Items.Clear();
                        G1DemoComboBox.Enabled = false;
                    }

                    break;
                // OKY2 page 1 writes the G2OKY2 and G2Demo fields and reads the OKY2_Page1 group.
                case "OKY2_Page1":
                    // Both conditions are tested together, so outside EV or in normal mode the
                    // case ends with no controls. The demo box is built inside this block, unlike
                    // on the other pages.
                    if (ProjectData.IcName == IcSeries.EV && ProjectData.Settings.Io5.IsNormalMode == false)
                    {
                        // The same low-active test as OKY2 page 0, reading Oky1OptionInfo.
                        if (ProjectData.Settings.Oky1OptionInfo.IsLowActive && ProjectServices.IsAllOutputPins())
                        {
                            G2OKY2GroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky2OptionInfo.EnRandom == false)
                            {
                                G2OKY2GroupBox.Text = "OKY2 Sequential Range";
                            }
                            else
                            {
                                G2OKY2GroupBox.Text = "OKY2 Random Range";
                            }
                            G2OKY2Label = new System.Windows.Forms.Label();

                            G2OKY2GroupBox.Controls.Add(G2OKY2Label);
                            G2OKY2Label.AutoSize = true;
                            G2OKY2Label.Text = "Sentence 1 to";
                            G2OKY2Label.Location = new System.Drawing.Point(6, 20);

                            G2OKY2Combox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2OKY2Combox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2OKY2GroupBox.Controls.Add(G2OKY2Combox);
                            G2OKY2Combox.Location = new System.Drawing.Point(G2OKY2Label.Location.X + G2OKY2Label.Width, G2OKY2Label.Location.Y - 4);
                            G2OKY2Combox.Size = new System.Drawing.Size(60, G2OKY2Combox.Height);
                            G2OKY2Combox.SelectedIndexChanged += new System.EventHandler(G2OKY2Combox_SelectedIndexChanged);
                            G2OKY2Combox.LostFocus += new System.EventHandler(G2OKY2Combox_LostFocus);
                            G2OKY2Combox.KeyDown += new KeyEventHandler(G2OKY2Combox_KeyDown);

                            this.Controls.Add(G2OKY2GroupBox);
                            G2OKY2GroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G2OKY2GroupBox.Size = new System.Drawing.Size(160, 46);

                            //Forced Setting
                            SetSentenceStartEnd("OKY2", "OKY2_Page1", "0", "0");

                            // OKY2_Page1 is passed "0" twice and its whole box is disabled.
                            G2OKY2Combox.SelectedText = "";
                            G2OKY2Combox.Items.Clear();
                            G2OKY2GroupBox.Enabled = false;
                        }//End Low Active
                        else
                        {
                            G2OKY2GroupBox = new RadioGroupBox();
                            if (ProjectData.Settings.Oky2OptionInfo.EnRandom == false)
                            {
                                G2OKY2GroupBox.Text = "OKY2 Sequential Range";
                            }
                            else
                            {
                                G2OKY2GroupBox.Text = "OKY2 Random Range";
                            }
                            G2OKY2Label = new System.Windows.Forms.Label();

                            G2OKY2GroupBox.Controls.Add(G2OKY2Label);
                            G2OKY2Label.AutoSize = true;
                            G2OKY2Label.Text = "Sentence 1 to";
                            G2OKY2Label.Location = new System.Drawing.Point(6, 20);

                            G2OKY2Combox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                            G2OKY2Combox.DropDownStyle = ComboBoxStyle.DropDownList;
                            G2OKY2GroupBox.Controls.Add(G2OKY2Combox);
                            G2OKY2Combox.Location = new System.Drawing.Point(G2OKY2Label.Location.X + G2OKY2Label.Width, G2OKY2Label.Location.Y - 4);
                            G2OKY2Combox.Size = new System.Drawing.Size(60, G2OKY2Combox.Height);
                            G2OKY2Combox.SelectedIndexChanged += new System.EventHandler(G2OKY2Combox_SelectedIndexChanged);
                            G2OKY2Combox.LostFocus += new System.EventHandler(G2OKY2Combox_LostFocus);
                            G2OKY2Combox.KeyDown += new KeyEventHandler(G2OKY2Combox_KeyDown);

                            this.Controls.Add(G2OKY2GroupBox);
                            G2OKY2GroupBox.Location = new System.Drawing.Point(this.SentencesTable.Location.X, this.Height - 49);
                            G2OKY2GroupBox.Size = new System.Drawing.Size(160, 46);
                            //Populate/Setting
                            if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                            {
                                foreach (Quaneno.NorriTec.Core.IScript Script in ProjectData.Pins)
                                {
                                    if (Script.Name == "OKY2")
                                    {
                                        foreach (Quaneno.NorriTec.Core.ISentenceGroup SentenceGroup in Script.SentenceGroup)
                                        {
                                            // Page 1 reads the OKY2_Page1 group, and the count
                                            // below uses the tab name "OKY2_Page1".
                                            if (SentenceGroup.Name == "OKY2_Page1")
                                            {
                                                if (SentenceGroup.Sentences.Count > 0)
                                                {
                                                    G2OKY2Label.Enabled = true;
                                                    G2OKY2Combox.Enabled = true;

                                                    totalCount = GetOKYSelectSentencesCount(this.Name);
                                                    G2OKY2Combox.Items.Clear();
                                                    for (int i = 1; i <= totalCount; i++)
                                                    {
                                                        G2OKY2Combox.Items.Add(i.ToString());
                                                    }

                                                    if (G2OKY2Combox.Items.Count > 0)
                                                    {
                                                        // With totalCount 2, a stored "1" or "2" is kept,
                                                        // while "3" or an empty string becomes "0".
                                                        if (G2OKY2Combox.Items.Contains(SentenceGroup.EndSentenceName))
                                                        {
                                                            G2OKY2Combox.SelectedItem = SentenceGroup.EndSentenceName;//Safe
                                                        }
                                                        else
                                                        {
                                                            //Force
                                                            SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                            G2OKY2Combox.SelectedItem = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SentenceGroup.EndSentenceName = "0";//Forced End Sentence
                                                        G2OKY2Combox.SelectedText = "";
                                                        G2OKY2Combox.Items.Clear();
                                                        G2OKY2Combox.Enabled = false;
                                                    }
                                                }
                                                else
                                                {
                                                    SentenceGroup.EndSentenceName = "0";//Forced End Sentence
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
                            }
                            else
                            {
                                // OKY2 is not an input: the page 1 range is forced to "0" and the
                                // box disabled.
                                SetSentenceStartEnd("OKY2", "OKY2_Page1", "0", "0");

                                G2OKY2Combox.SelectedText = "";
                                G2OKY2Combox.Items.Clear();
                                G2OKY2GroupBox.Enabled = false;
                            }

                        }
                        //Create Demo Combox
                        G2DemoGroupBox = new RadioGroupBox();
                        // The demo box comes after the closing brace of the low-active if and
                        // else, so it is built in both branches whenever the chip is EV outside
                        // normal mode.
                        G2DemoGroupBox.Text = "Sentence Demo";

                        G2DemoComboBox = new Quaneno.NorriTec.Gui.SentenceComboBox.FastComboBox();
                        G2DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2DemoGroupBox.Controls.Add(G2DemoComboBox);
                        // OKY2 pages have no POP box, so the list's place and size are set
                        // directly.
                        G2DemoComboBox.Location = new System.Drawing.Point(6, 16);
                        G2DemoComboBox.Size = new System.Drawing.Size(100, G2DemoComboBox.Height);

                        this.Controls.Add(G2DemoGroupBox);
                        // Same placement as page 0: the demo box starts at x + 170.
                        G2DemoGroupBox.Location = new System.Drawing.Point(G2OKY2GroupBox.Location.X + G2OKY2GroupBox.Width + 10, G2OKY2GroupBox.Location.Y);
                        G2DemoGroupBox.Size = new System.Drawing.Size(113, G2OKY2GroupBox.Height);
                        G2DemoGroupBox.Enabled = true;

                        // Filled from currentSentences, as on every other page.
                        if (currentSentences.Count > 0)
                        {
                            G2DemoComboBox.Enabled = true;
                            G2DemoComboBox.Items.Clear();

                            for (int i = 1; i <= currentSentences.Count; i++)
                            {
                                G2DemoComboBox.Items.Add(i.ToString());
                            }
                        }
                        else
                        {
                            G2DemoComboBox.Items.Clear();
                            G2DemoComboBox.Enabled = false;
                        }

                    }//End EV Option 1->Page 1

                    // Ends the OKY2_Page1 case whether or not the block above ran.
                    break;

            }

        }
    }
}
