/*
 * Builds the row of pin-setting controls along the bottom of a sentences tab page. It picks which
 * group boxes to create from the page's Name and, on the two OKY pages, from the project's IC
 * series. InitialPinSettingLayout first calls ClearPinSetting, then runs at most one switch case,
 * which creates each group box with its combo box (and a "Sentence 1 to" label for range boxes),
 * wires the combo events and places the groups left to right. "OKY_Page0" and "OKY2_Page0" fill
 * the G1-prefixed fields, while "OKY_Page1" and "OKY2_Page1" fill the G2-prefixed fields. The
 * placement reads SentencesTable's X position and the page's current Height, so both must be set
 * before the call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.NorriTec;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Gui.SentenceComboBox;


namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class SentencesTabPage:TabPage {

        /// <summary>
        /// Three inputs decide the result: this.Name selects the case, ProjectData.IcName selects
        /// the control set on the two OKY pages, and the EnRandom flags in ProjectData.Settings
        /// change only the range-box titles. On the four named pages ProjectData is dereferenced
        /// with no null check, so a null project throws there; the default case never touches it.
        /// Nothing is returned; the output is the controls added to this.Controls and the page
        /// fields that now point at them.
        /// </summary>
        private void InitialPinSettingLayout(IProject ProjectData) {
            // This runs before any field below is reassigned, so any controls it reaches through
            // these fields still belong to the previous layout rather than the one about to be
            // built.
            ClearPinSetting();//clear all OKY1 OKY2 IO1 IO2 POP controls first

            // C# compares switch strings by exact, case-sensitive equality, so the tab's Name must
            // match one of these four literals exactly. Any other name falls through to default
            // and gets no pin controls.
            switch(this.Name) {
                // Page 0 has three IC families. The first list gets OKY range, IO1, IO2, POP and
                // Demo. NY1B005A and NY1B105A get the same set without IO2. The four NY1A parts
                // get a single-choice OKY box, POP and Demo. An IcName in none of the lists builds
                // nothing on this page.
                case "OKY_Page0" :
                    // IcSeries.Unknown is grouped with these parts, so a project with that value
                    // also gets all five groups.
                    if (ProjectData.IcName == IcSeries.EV
                        || ProjectData.IcName == IcSeries.NY1B007A
                        || ProjectData.IcName == IcSeries.NY1B107A
                        || ProjectData.IcName == IcSeries.NY1B207A
                        || ProjectData.IcName == IcSeries.NY1C007A
                        || ProjectData.IcName == IcSeries.Unknown) {

                        //creating OKY1 Control
                        G1OKYGroupBox = new RadioGroupBox();
                        // EnRandom changes only the title here. False gives ny1BOKYPinText
                        // followed by " Sequential Range", and true gives " Random Range". The
                        // label and combo are built the same way in both cases.
                        if(!ProjectData.Settings.Oky1OptionInfo.EnRandom)
                            G1OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                        else
                            G1OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                        // The label is added to the group before AutoSize and Text are set. Its
                        // Width is read a few lines down, after both are set, so the combo's X can
                        // follow the label text.
                        G1OKYLabel = new Label();
                        G1OKYGroupBox.Controls.Add(G1OKYLabel);
                        G1OKYLabel.AutoSize = true;
                        G1OKYLabel.Text = "Sentence 1 to";
                        G1OKYLabel.Location = new Point(6, 20);

                        // DropDownList lets the user pick only existing items, so the combo never
                        // holds typed text. No items are added here, so the combo starts empty.
                        G1OKYCombox = new FastComboBox();
                        G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1OKYGroupBox.Controls.Add(G1OKYCombox);
                        // X is the label's right edge (6 plus its Width). Y is 20 - 4 = 16, the
                        // same height as the combos placed at (6, 16) in the other groups, so
                        // every combo in the row lines up.
                        G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                        // Passing the combo's own Height keeps its default height and changes only
                        // the width, here 70.
                        G1OKYCombox.Size = new Size(70, G1OKYCombox.Height); 
                        // These three subscriptions go onto the newly created combo, so each
                        // handler is attached once per build of this layout. The Demo combos
                        // further down get no handlers at all.
                        G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                        G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);
                        G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);


                        //add OKY1 Control to TheSentencesTab
                        this.Controls.Add(G1OKYGroupBox);
                        // Y is this.Height - 49, and the height set next is 46, so the group's
                        // bottom edge sits 3 pixels above the page bottom. For example, Height 400
                        // gives Y 351 and a bottom edge at 397. Both values are read now, so the
                        // placement reflects the page as it is at the moment of the call.
                        G1OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                        G1OKYGroupBox.Size = new Size(174, 46);

                        //creating IO1 Control
                        G1IO1GroupBox = new RadioGroupBox();
                        G1IO1GroupBox.Text = "IO1 Sentence";
                        G1IO1ComboBox = new FastComboBox();
                        G1IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        // A 100-wide combo at X 6 ends at 106, which leaves 7 pixels before the
                        // right edge of the 113-wide group set below.
                        G1IO1ComboBox.Location = new Point(6, 16);
                        G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height); 
                        G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);
                        G1IO1ComboBox.KeyDown += new KeyEventHandler(G1IO1ComboBox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1IO1GroupBox);
                        // Each following group starts 10 pixels past the previous one's right
                        // edge. With the OKY group at X0 and 174 wide, IO1 starts at X0 + 184, and
                        // the 113-wide groups after it follow at X0 + 307 (IO2), X0 + 430 (POP)
                        // and X0 + 553 (Demo). The row ends at X0 + 666.
                        G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        // The height is copied from the OKY group (46), so every group in the row
                        // shares one height and one baseline.
                        G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height); 

                        //creating IO2 Control
                        G1IO2GroupBox = new RadioGroupBox();
                        G1IO2GroupBox.Text = "IO2 Sentence";
                        G1IO2ComboBox = new FastComboBox();
                        G1IO2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                        // Point and Size are structs, so these assignments copy IO1's (6, 16) and
                        // 100-wide size by value. Moving or resizing the IO1 combo later does not
                        // affect this one.
                        G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                        G1IO2ComboBox.Size = G1IO1ComboBox.Size; 
                        G1IO2ComboBox.SelectedIndexChanged += new EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                        G1IO2ComboBox.LostFocus += new EventHandler(G1IO2ComboBox_LostFocus);
                        G1IO2ComboBox.KeyDown += new KeyEventHandler(G1IO2ComboBox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1IO2GroupBox);
                        G1IO2GroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width+ 10, G1IO1GroupBox.Location.Y);
                        // IO2 takes IO1's 113 x 46 group size, so the gap arithmetic above holds
                        // for it as well.
                        G1IO2GroupBox.Size = G1IO1GroupBox.Size; 

                        //creating POP Control
                        G1POPGroupBox = new RadioGroupBox();
                        G1POPGroupBox.Text = "POP Sentence";
                        G1POPComboBox = new FastComboBox();
                        G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1POPGroupBox.Controls.Add(G1POPComboBox);
                        // The POP combo also copies the IO1 combo's position and size, giving it
                        // (6, 16) and width 100.
                        G1POPComboBox.Location = G1IO1ComboBox.Location;
                        G1POPComboBox.Size = G1IO1ComboBox.Size; 
                        G1POPComboBox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPComboBox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);
                        G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1POPGroupBox);
                        // POP follows IO2 here. In the NY1B005A branch it follows IO1 instead,
                        // because IO2 is not built there.
                        G1POPGroupBox.Location = new Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                        // The size comes from the IO1 group rather than IO2, but both are 113 x 46
                        // on this path.
                        G1POPGroupBox.Size = G1IO1GroupBox.Size; 

                        //creating Demo Control
                        G1DemoGroupBox = new RadioGroupBox();
                        G1DemoGroupBox.Text = "Sentence Demo";
                        G1DemoComboBox = new FastComboBox();
                        G1DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1DemoGroupBox.Controls.Add(G1DemoComboBox);
                        // This copies the POP combo's geometry, which is itself a copy of IO1's,
                        // so Demo also lands at (6, 16) and is 100 wide.
                        G1DemoComboBox.Location = G1POPComboBox.Location;
                        G1DemoComboBox.Size = G1POPComboBox.Size; 

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1DemoGroupBox);
                        // Demo is last in the row: X0 + 553, ending at X0 + 666 with its 113
                        // width.
                        G1DemoGroupBox.Location = new Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                        G1DemoGroupBox.Size = G1POPGroupBox.Size; 
                    } else if(ProjectData.IcName == IcSeries.NY1B005A
                        || ProjectData.IcName == IcSeries.NY1B105A) {
                        //creating OKY1 Control
                        G1OKYGroupBox = new RadioGroupBox();
                        // The title follows the same rule as in the first branch, keyed on
                        // Oky1OptionInfo.EnRandom.
                        if(!ProjectData.Settings.Oky1OptionInfo.EnRandom)
                            G1OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                        else
                            G1OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                        G1OKYLabel = new Label();
                        G1OKYGroupBox.Controls.Add(G1OKYLabel);
                        G1OKYLabel.AutoSize = true;
                        G1OKYLabel.Text = "Sentence 1 to";
                        G1OKYLabel.Location = new Point(6, 20);
                            
                        G1OKYCombox = new FastComboBox();
                        G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1OKYGroupBox.Controls.Add(G1OKYCombox);
                        // This is the same rule as above: the label's right edge for X, and 20 - 4
                        // = 16 for Y, to match the other combos.
                        G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                        G1OKYCombox.Size = new Size(70, G1OKYCombox.Height);
                        G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                        G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);
                        G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                        //add OKY1 Control to TheSentencesTab
                        this.Controls.Add(G1OKYGroupBox);
                        G1OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                        G1OKYGroupBox.Size = new Size(174, 46);

                        //creating IO1 Control
                        G1IO1GroupBox = new RadioGroupBox();
                        G1IO1GroupBox.Text = "IO1 Sentence";
                        G1IO1ComboBox = new FastComboBox();
                        G1IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new Point(6, 16);
                        G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height); 
                        G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);
                        G1IO1ComboBox.KeyDown += new KeyEventHandler(G1IO1ComboBox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1IO1GroupBox);
                        // IO1 sits at X0 + 184, 10 pixels past the 174-wide OKY group.
                        G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height); 

                        //creating POP Control
                        G1POPGroupBox = new RadioGroupBox();
                        G1POPGroupBox.Text = "POP Sentence";
                        G1POPComboBox = new FastComboBox();
                        G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1POPGroupBox.Controls.Add(G1POPComboBox);
                        G1POPComboBox.Location = G1IO1ComboBox.Location;
                        G1POPComboBox.Size = G1IO1ComboBox.Size; 
                        G1POPComboBox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPComboBox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);
                        G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1POPGroupBox);
                        // With IO2 absent, POP is placed after IO1 at X0 + 307. Demo then follows
                        // at X0 + 430, so the row ends at X0 + 543 instead of X0 + 666.
                        G1POPGroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        //creating Demo Control
                        G1DemoGroupBox = new RadioGroupBox();
                        G1DemoGroupBox.Text = "Sentence Demo";
                        G1DemoComboBox = new FastComboBox();
                        G1DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1DemoGroupBox.Controls.Add(G1DemoComboBox);
                        G1DemoComboBox.Location = G1POPComboBox.Location;
                        G1DemoComboBox.Size = G1POPComboBox.Size; 

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1DemoGroupBox);
                        G1DemoGroupBox.Location = new Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                        G1DemoGroupBox.Size = G1POPGroupBox.Size; 
                    }else if(ProjectData.IcName ==  IcSeries.NY1A003A
                        || ProjectData.IcName ==  IcSeries.NY1A103A
                        || ProjectData.IcName ==  IcSeries.NY1A003B
                        || ProjectData.IcName ==  IcSeries.NY1A103B) {

                        //creating OKY1 Control
                        G1OKYGroupBox = new RadioGroupBox();
                        // The title uses ny1AOKYPinText instead of ny1BOKYPinText, with a plain "
                        // Sentence" suffix.
                        G1OKYGroupBox.Text = ny1AOKYPinText+ " Sentence";
                        G1OKYCombox = new FastComboBox();
                        G1OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1OKYGroupBox.Controls.Add(G1OKYCombox);
                        // With no label to sit beside, the combo goes directly to (6, 16), the
                        // same spot the IO and POP combos use.
                        G1OKYCombox.Location = new Point(6, 16);
                        G1OKYCombox.Size = new Size(100, G1OKYCombox.Height);
                        G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                        G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);
                        G1OKYCombox.KeyDown += new KeyEventHandler(G1OKYCombox_KeyDown);

                        //add OKY1 Control to TheSentencesTab
                        this.Controls.Add(G1OKYGroupBox);
                        G1OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                        // The group is 113 wide instead of 174 because there is no label. The row
                        // becomes OKY at X0, POP at X0 + 123 and Demo at X0 + 246, ending at X0 +
                        // 359.
                        G1OKYGroupBox.Size = new Size(113, 46);

                        //creating POP Control
                        G1POPGroupBox = new RadioGroupBox();
                        G1POPGroupBox.Text = "POP Sentence";
                        G1POPComboBox = new FastComboBox();
                        G1POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1POPGroupBox.Controls.Add(G1POPComboBox);
                        // The POP combo is given (6, 16) and width 100 as literals here, because
                        // no IO1 combo exists on this path to copy from.
                        G1POPComboBox.Location = new Point(6, 16);
                        G1POPComboBox.Size = new Size(100, G1POPComboBox.Height); 
                        G1POPComboBox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPComboBox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);
                        G1POPComboBox.KeyDown += new KeyEventHandler(G1POPCombobox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1POPGroupBox);
                        G1POPGroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        // The POP group uses its own literal 113 x 46, the same values as the OKY
                        // group above it.
                        G1POPGroupBox.Size = new Size(113, 46); 

                        //creating Demo Control
                        G1DemoGroupBox = new RadioGroupBox();
                        G1DemoGroupBox.Text = "Sentence Demo";
                        G1DemoComboBox = new FastComboBox();
                        G1DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G1DemoGroupBox.Controls.Add(G1DemoComboBox);
                        // The Demo combo copies the POP combo's (6, 16) position and 100 width,
                        // and, as on the other paths, it gets no handlers.
                        G1DemoComboBox.Location = G1POPComboBox.Location;
                        G1DemoComboBox.Size = G1POPComboBox.Size; 

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G1DemoGroupBox);
                        G1DemoGroupBox.Location = new Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                        G1DemoGroupBox.Size = G1POPGroupBox.Size; 
                    }
                    break;
                // Page 1 repeats page 0's first two branches with the same geometry but stores the
                // controls in the G2 fields. It has no NY1A branch, so the four NY1A parts, like
                // any IC outside both lists, get no pin controls on this page.
                case "OKY_Page1" :
                    if(ProjectData.IcName == IcSeries.EV
                        || ProjectData.IcName == IcSeries.NY1B007A
                        || ProjectData.IcName == IcSeries.NY1B107A
                        || ProjectData.IcName == IcSeries.NY1B207A
                        || ProjectData.IcName == IcSeries.NY1C007A
                        || ProjectData.IcName == IcSeries.Unknown) {
                        //creating OKY2 Control
                        G2OKYGroupBox = new RadioGroupBox();
                        // As on page 0, the title here reads Oky1OptionInfo.EnRandom.
                        // Oky2OptionInfo is read only in the two OKY2 cases.
                        if(!ProjectData.Settings.Oky1OptionInfo.EnRandom)
                            G2OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                        else
                            G2OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                        G2OKYLabel = new Label();
                        G2OKYGroupBox.Controls.Add(G2OKYLabel);
                        G2OKYLabel.AutoSize = true;
                        G2OKYLabel.Text = "Sentence 1 to";
                        G2OKYLabel.Location = new Point(6, 20);

                        G2OKYCombox = new FastComboBox();
                        G2OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2OKYGroupBox.Controls.Add(G2OKYCombox);
                        // X follows the G2 label's right edge, and Y is 16, so this combo lines up
                        // with the IO, POP and Demo combos on page 1.
                        G2OKYCombox.Location = new Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                        G2OKYCombox.Size = new Size(70, G2OKYCombox.Height); 
                        G2OKYCombox.SelectedIndexChanged += new EventHandler(G2OKYCombox_SelectedIndexChanged);
                        G2OKYCombox.LostFocus += new EventHandler(G2OKYCombox_LostFocus);
                        G2OKYCombox.KeyDown += new KeyEventHandler(G2OKYCombox_KeyDown);

                        //add OKY1 Control to TheSentencesTab
                        this.Controls.Add(G2OKYGroupBox);
                        // The placement rule is the same as on page 0: X from SentencesTable and Y
                        // = Height - 49, read at call time.
                        G2OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                        G2OKYGroupBox.Size = new Size(174, 46);

                        //creating IO1 Control
                        G2IO1GroupBox = new RadioGroupBox();
                        G2IO1GroupBox.Text = "IO1 Sentence";
                        G2IO1ComboBox = new FastComboBox();
                        G2IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                        G2IO1ComboBox.Location = new Point(6, 16);
                        G2IO1ComboBox.Size = new Size(100, G2IO1ComboBox.Height);
                        G2IO1ComboBox.SelectedIndexChanged += new EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                        G2IO1ComboBox.LostFocus += new EventHandler(G2IO1ComboBox_LostFocus);
                        G2IO1ComboBox.KeyDown += new KeyEventHandler(G2IO1ComboBox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2IO1GroupBox);
                        // The arithmetic matches page 0: IO1 at X0 + 184, then IO2, POP and Demo
                        // each 123 pixels further right.
                        G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                        G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height); 

                        //creating IO2 Control
                        G2IO2GroupBox = new RadioGroupBox();
                        G2IO2GroupBox.Text = "IO2 Sentence";
                        G2IO2ComboBox = new FastComboBox();
                        G2IO2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2IO2GroupBox.Controls.Add(G2IO2ComboBox);
                        // This is a value copy of the G2 IO1 combo's (6, 16) position and 100-wide
                        // size.
                        G2IO2ComboBox.Location = G2IO1ComboBox.Location;
                        G2IO2ComboBox.Size = G2IO1ComboBox.Size; 
                        G2IO2ComboBox.SelectedIndexChanged += new EventHandler(G2IO2ComboBox_SelectedIndexChanged);
                        G2IO2ComboBox.LostFocus += new EventHandler(G2IO2ComboBox_LostFocus);
                        G2IO2ComboBox.KeyDown += new KeyEventHandler(G2IO2ComboBox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2IO2GroupBox);
                        G2IO2GroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width+ 10, G2IO1GroupBox.Location.Y);
                        G2IO2GroupBox.Size = G2IO1GroupBox.Size; 

                        //creating POP Control
                        G2POPGroupBox = new RadioGroupBox();
                        G2POPGroupBox.Text = "POP Sentence";
                        G2POPComboBox = new FastComboBox();
                        G2POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2POPGroupBox.Controls.Add(G2POPComboBox);
                        G2POPComboBox.Location = G2IO1ComboBox.Location;
                        G2POPComboBox.Size = G2IO1ComboBox.Size; 
                        G2POPComboBox.SelectedIndexChanged += new EventHandler(G2POPCombobox_SelectedIndexChanged);
                        G2POPComboBox.LostFocus += new EventHandler(G2POPCombobox_LostFocus);
                        G2POPComboBox.KeyDown += new KeyEventHandler(G2POPCombobox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2POPGroupBox);
                        // POP follows IO2 at X0 + 430 on this full-layout path.
                        G2POPGroupBox.Location = new Point(G2IO2GroupBox.Location.X + G2IO2GroupBox.Width + 10, G2IO2GroupBox.Location.Y);
                        G2POPGroupBox.Size = G2IO1GroupBox.Size; 

                        //creating Demo Control
                        G2DemoGroupBox = new RadioGroupBox();
                        G2DemoGroupBox.Text = "Sentence Demo";
                        G2DemoComboBox = new FastComboBox();
                        G2DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2DemoGroupBox.Controls.Add(G2DemoComboBox);
                        // Demo again inherits (6, 16) and width 100 through the POP combo, and
                        // gets no handlers.
                        G2DemoComboBox.Location = G2POPComboBox.Location;
                        G2DemoComboBox.Size = G2POPComboBox.Size; 

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2DemoGroupBox);
                        G2DemoGroupBox.Location = new Point(G2POPGroupBox.Location.X + G2POPGroupBox.Width + 10, G2POPGroupBox.Location.Y);
                        G2DemoGroupBox.Size = G2POPGroupBox.Size; 
                    }else if(ProjectData.IcName ==  IcSeries.NY1B005A
                        || ProjectData.IcName ==  IcSeries.NY1B105A) {
                        //creating OKY2 Control
                        G2OKYGroupBox = new RadioGroupBox();
                        // The title reads Oky1OptionInfo.EnRandom, the same flag the first page-1
                        // branch uses.
                        if(!ProjectData.Settings.Oky1OptionInfo.EnRandom)
                            G2OKYGroupBox.Text = ny1BOKYPinText + " Sequential Range";
                        else
                            G2OKYGroupBox.Text = ny1BOKYPinText + " Random Range";
                        G2OKYLabel = new Label();
                        G2OKYGroupBox.Controls.Add(G2OKYLabel);
                        G2OKYLabel.AutoSize = true;
                        G2OKYLabel.Text = "Sentence 1 to";
                        G2OKYLabel.Location = new Point(6, 20);

                        G2OKYCombox = new FastComboBox();
                        G2OKYCombox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2OKYGroupBox.Controls.Add(G2OKYCombox);
                        G2OKYCombox.Location = new Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                        G2OKYCombox.Size = new Size(70, G2OKYCombox.Height); 
                        G2OKYCombox.SelectedIndexChanged += new EventHandler(G2OKYCombox_SelectedIndexChanged);
                        G2OKYCombox.LostFocus += new EventHandler(G2OKYCombox_LostFocus);
                        G2OKYCombox.KeyDown += new KeyEventHandler(G2OKYCombox_KeyDown);

                        //add OKY1 Control to TheSentencesTab
                        this.Controls.Add(G2OKYGroupBox);
                        G2OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                        G2OKYGroupBox.Size = new Size(174, 46);

                        //creating IO1 Control
                        G2IO1GroupBox = new RadioGroupBox();
                        G2IO1GroupBox.Text = "IO1 Sentence";
                        G2IO1ComboBox = new FastComboBox();
                        G2IO1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                        G2IO1ComboBox.Location = new Point(6, 16);
                        G2IO1ComboBox.Size = new Size(100, G2IO1ComboBox.Height); 
                        G2IO1ComboBox.SelectedIndexChanged += new EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                        G2IO1ComboBox.LostFocus += new EventHandler(G2IO1ComboBox_LostFocus);
                        G2IO1ComboBox.KeyDown += new KeyEventHandler(G2IO1ComboBox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2IO1GroupBox);
                        // IO1 sits at X0 + 184, directly after the 174-wide G2 OKY group.
                        G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                        G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height); 

                        //creating POP Control
                        G2POPGroupBox = new RadioGroupBox();
                        G2POPGroupBox.Text = "POP Sentence";
                        G2POPComboBox = new FastComboBox();
                        G2POPComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2POPGroupBox.Controls.Add(G2POPComboBox);
                        G2POPComboBox.Location = G2IO1ComboBox.Location;
                        G2POPComboBox.Size = G2IO1ComboBox.Size; 
                        G2POPComboBox.SelectedIndexChanged += new EventHandler(G2POPCombobox_SelectedIndexChanged);
                        G2POPComboBox.LostFocus += new EventHandler(G2POPCombobox_LostFocus);
                        G2POPComboBox.KeyDown += new KeyEventHandler(G2POPCombobox_KeyDown);

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2POPGroupBox);
                        // POP follows IO1 at X0 + 307, and Demo comes next at X0 + 430, the same
                        // shortened row as on page 0.
                        G2POPGroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                        G2POPGroupBox.Size = G2IO1GroupBox.Size;

                        //creating Demo Control
                        G2DemoGroupBox = new RadioGroupBox();
                        G2DemoGroupBox.Text = "Sentence Demo";
                        G2DemoComboBox = new FastComboBox();
                        G2DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        G2DemoGroupBox.Controls.Add(G2DemoComboBox);
                        G2DemoComboBox.Location = G2POPComboBox.Location;
                        G2DemoComboBox.Size = G2POPComboBox.Size; 

                        //add Control to TheSentencesTab work area
                        this.Controls.Add(G2DemoGroupBox);
                        G2DemoGroupBox.Location = new Point(G2POPGroupBox.Location.X + G2POPGroupBox.Width + 10, G2POPGroupBox.Location.Y);
                        G2DemoGroupBox.Size = G2POPGroupBox.Size; 
                    }
                    break;
                // The OKY2 pages never read IcName, so every project gets an OKY2 range box and a
                // Demo box, whatever IC series it uses.
                case "OKY2_Page0" :
                    //creating OKY2 Control
                    this.G1OKY2GroupBox = new RadioGroupBox();
                    // The title comes from Oky2OptionInfo.EnRandom, with a fixed "OKY2" prefix
                    // instead of a pin-text field.
                    if(!ProjectData.Settings.Oky2OptionInfo.EnRandom)
                        this.G1OKY2GroupBox.Text = "OKY2 Sequential Range";
                    else
                        this.G1OKY2GroupBox.Text = "OKY2 Random Range";
                    this.G1OKY2Label = new Label();
                    this.G1OKY2GroupBox.Controls.Add(G1OKY2Label);
                    this.G1OKY2Label.AutoSize = true;
                    this.G1OKY2Label.Text = "Sentence 1 to";
                    this.G1OKY2Label.Location = new Point(6, 20);

                    this.G1OKY2Combox = new FastComboBox();
                    this.G1OKY2Combox.DropDownStyle = ComboBoxStyle.DropDownList;
                    this.G1OKY2GroupBox.Controls.Add(this.G1OKY2Combox);
                    // X is the label's right edge and Y is 20 - 4 = 16, so the combo sits beside
                    // "Sentence 1 to" at the common combo height.
                    this.G1OKY2Combox.Location = new Point(this.G1OKY2Label.Location.X + this.G1OKY2Label.Width, G1OKY2Label.Location.Y - 4);
                    // The width is 60 here rather than 70, inside a 160-wide group rather than
                    // 174.
                    this.G1OKY2Combox.Size = new Size(60, G1OKY2Combox.Height);
                    this.G1OKY2Combox.SelectedIndexChanged += new EventHandler(G1OKY2Combox_SelectedIndexChanged);
                    this.G1OKY2Combox.LostFocus += new EventHandler(G1OKY2Combox_LostFocus);
                    this.G1OKY2Combox.KeyDown += new KeyEventHandler(G1OKY2Combox_KeyDown);

                    //add OKY2 Control to TheSentencesTab
                    this.Controls.Add(this.G1OKY2GroupBox);
                    // The OKY2 group sits at X0 and is 160 wide. Demo then starts at X0 + 170 and,
                    // at 113 wide, ends the row at X0 + 283.
                    this.G1OKY2GroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                    this.G1OKY2GroupBox.Size = new Size(160, 46); 

                    //creating Demo Control
                    this.G1DemoGroupBox = new RadioGroupBox();
                    this.G1DemoGroupBox.Text = "Sentence Demo";
                    this.G1DemoComboBox = new FastComboBox();
                    this.G1DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    this.G1DemoGroupBox.Controls.Add(this.G1DemoComboBox);
                    // There is no POP combo on this page to copy from, so the Demo combo is given
                    // (6, 16) and width 100 directly. It gets no handlers.
                    this.G1DemoComboBox.Location = new Point(6, 16);
                    this.G1DemoComboBox.Size = new Size(100, G1DemoComboBox.Height);

                    //add Control to TheSentencesTab work area
                    this.Controls.Add(this.G1DemoGroupBox);
                    this.G1DemoGroupBox.Location = new Point(G1OKY2GroupBox.Location.X + G1OKY2GroupBox.Width + 10, G1OKY2GroupBox.Location.Y);
                    // The height is copied from the OKY2 group (46), keeping both boxes on one
                    // baseline.
                    this.G1DemoGroupBox.Size = new Size(113, G1OKY2GroupBox.Height);
                    break;
                // This mirrors "OKY2_Page0" exactly but fills the G2 OKY2 and G2 Demo fields, so
                // the two OKY2 pages hold separate controls.
                case "OKY2_Page1" :
                    //creating OKY2 Control
                    this.G2OKY2GroupBox = new RadioGroupBox();
                    // The title also reads Oky2OptionInfo.EnRandom, so both OKY2 pages show the
                    // same title for a given setting.
                    if(!ProjectData.Settings.Oky2OptionInfo.EnRandom)
                        this.G2OKY2GroupBox.Text = "OKY2 Sequential Range";
                    else
                        this.G2OKY2GroupBox.Text = "OKY2 Random Range";
                    this.G2OKY2Label = new Label();
                    this.G2OKY2GroupBox.Controls.Add(G2OKY2Label);
                    this.G2OKY2Label.AutoSize = true;
                    this.G2OKY2Label.Text = "Sentence 1 to";
                    this.G2OKY2Label.Location = new Point(6, 20);

                    this.G2OKY2Combox = new FastComboBox();
                    this.G2OKY2Combox.DropDownStyle = ComboBoxStyle.DropDownList;
                    this.G2OKY2GroupBox.Controls.Add(this.G2OKY2Combox);
                    // The combo follows the G2 label's right edge at Y 16, as on the page-0 OKY2
                    // box.
                    this.G2OKY2Combox.Location = new Point(this.G2OKY2Label.Location.X + this.G2OKY2Label.Width, G2OKY2Label.Location.Y - 4);
                    this.G2OKY2Combox.Size = new Size(60, G2OKY2Combox.Height);
                    this.G2OKY2Combox.SelectedIndexChanged += new EventHandler(G2OKY2Combox_SelectedIndexChanged);
                    this.G2OKY2Combox.LostFocus += new EventHandler(G2OKY2Combox_LostFocus);
                    this.G2OKY2Combox.KeyDown += new KeyEventHandler(G2OKY2Combox_KeyDown);

                    //add OKY2 Control to TheSentencesTab
                    this.Controls.Add(this.G2OKY2GroupBox);
                    // The same bottom placement applies: X0 from SentencesTable and Y = Height -
                    // 49 at call time.
                    this.G2OKY2GroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                    this.G2OKY2GroupBox.Size = new Size(160, 46); 

                    //creating Demo Control
                    this.G2DemoGroupBox = new RadioGroupBox();
                    this.G2DemoGroupBox.Text = "Sentence Demo";
                    this.G2DemoComboBox = new FastComboBox();
                    this.G2DemoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    this.G2DemoGroupBox.Controls.Add(this.G2DemoComboBox);
                    this.G2DemoComboBox.Location = new Point(6, 16);
                    this.G2DemoComboBox.Size = new Size(100, G2DemoComboBox.Height);

                    //add Control to TheSentencesTab work area
                    this.Controls.Add(this.G2DemoGroupBox);
                    // Demo starts at X0 + 170, 10 pixels past the 160-wide OKY2 group, and takes
                    // that group's 46 height.
                    this.G2DemoGroupBox.Location = new Point(G2OKY2GroupBox.Location.X + G2OKY2GroupBox.Width + 10, G2OKY2GroupBox.Location.Y);
                    this.G2DemoGroupBox.Size = new Size(113, G2OKY2GroupBox.Height);
                    break;
                // Any other page name adds no controls, and only the ClearPinSetting call above
                // has run.
                default: 
                    break;
            }
        }
    }
}
