/*
 * Builds the sentence-selection panels of a tab page from a project. LoadData calls ClearAll,
 * stores the project in projectData, and picks a layout from Settings.Io5.IsNormalMode and IcName.
 * Each panel is a RadioGroupBox holding a combo box. That box is filled either with the strings
 * from GetIOSelectSentencesCount or with the numbers 1 to the count from
 * GetOKYSelectSentencesCount, then preset to the stored EndSentenceName of the matching sentence
 * group. Settings flags such as Io3, Io4, Oky1OptionInfo and the power-on pair decide which panels
 * are enabled. Every combo box reports to this class's SelectedIndexChanged and LostFocus
 * handlers.
 */
using System;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Xml.Schema;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    // _^_u
    public partial class PinsTabPage : TabPage
    {
        // POP/i/IO 1/IO 2/OKY/OKY2@XygEtH[RC{bNX

        public void LoadData(IProject ProjectData)
        {
            // LoadData rebuilds the whole tab from the given project. ClearAll runs while
            // projectData still refers to the previous project, so anything it reads comes from
            // that one. After that, one switch branch creates the group boxes. In normal mode the
            // panels sit directly on the tab. Otherwise most chips get a "1st Mode" box fed from
            // the Page0 sentence groups and a "2nd Mode" box fed from the Page1 groups.
            ClearAll();

            // From here on the field and the ProjectData parameter are the same object, so code
            // below that reads settings through either name sees the same values.
            projectData = ProjectData;

            //OKY POP _摜炒ԂN
            if (projectData.Settings.Io5.IsNormalMode)
            {
                // Normal mode gets one flat layout with no mode boxes. An IcName that matches no
                // case builds nothing, which leaves the tab empty.
                switch (projectData.IcName)
                {
                    ///// NY1A_摜炒
                    // 1 ZO[v
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A103B:
                        ///// IO1
                        //t[O[v
                        G1IO1GroupBox = new RadioGroupBox();
                        // Every panel in this method is built in the same order. First comes the
                        // group box and its caption, then the combo box placed inside it with its
                        // two handlers attached. Next the group box is added to its parent and
                        // positioned, and last a settings check fills the list or disables the
                        // panel. The order matters because later boxes take their coordinates from
                        // boxes placed earlier, and the handlers are already live when the list is
                        // filled.
                        G1IO1GroupBox.Text = "IO1 Sentence";

                        //RrN{bN X
                        G1IO1ComboBox = new ComboBox();
                        // The combo box becomes a child of the group box before it is positioned,
                        // so its Location is measured inside the group box rather than on the tab.
                        // At (6, 16) it sits below the caption. With the 100 px width set next it
                        // ends at X 106, which is 7 px short of the 113 px box edge.
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new Point(6, 16);
                        // Only the width is chosen here. The height is read back from the new
                        // combo box, so its default height is kept.
                        G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                        // The handlers are attached before the items are filled and the initial
                        // SelectedItem is set. They therefore also fire during LoadData whenever
                        // that first assignment changes the index. Moving the subscription below
                        // the fill would change this.
                        G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        // LostFocus is raised when keyboard focus leaves the combo box. Every
                        // layout of this method stores its first IO1 combo box in G1IO1ComboBox
                        // and wires it to the same two G1IO1 handlers. Those handlers therefore
                        // serve whichever layout is currently loaded.
                        G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1IO1GroupBox);
                        // The box was just added to this tab page, so this location is in tab
                        // coordinates. In the two-mode layouts the same kind of box is added to a
                        // mode box instead, and its location is then measured inside that box.
                        G1IO1GroupBox.Location = new Point(5, 20);
                        // 113 by 46 is the size every IO and POP box in this method ends up with.
                        // It is either written out, copied from another box, or built from the
                        // width 113 and the OKY box's height of 46. The 46 px height holds the
                        // caption and a combo box whose top is at Y 16.
                        G1IO1GroupBox.Size = new Size(113, 46);

                        // The IO1 panel follows the Io3 pin setting. When that pin is not an
                        // input, the whole group box, caption included, is disabled and the list
                        // is never filled.
                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            // The combo box is switched on before the list is filled. From here,
                            // the only way it ends up greyed while its group box stays enabled is
                            // the empty-list branch further down.
                            G1IO1ComboBox.Enabled = true;

                            //RrN{bN
                            G1IO1ComboBox.Items.Clear();
                            // Each string the call yields becomes one item, in the order yielded,
                            // and that order is what the drop-down shows. Nothing removes repeats,
                            // so a string yielded twice appears twice. A later SelectedItem
                            // assignment then lands on the first of the two.
                            foreach (string item in GetIOSelectSentencesCount("OKY_Page0"))
                            {
                                G1IO1ComboBox.Items.Add(item);
                            }
                            // If input is enabled but no items come back, only the combo box is
                            // disabled and the group box stays enabled.
                            if (G1IO1ComboBox.Items.Count > 0)
                            {
                                //OKY
                                foreach (IScript script in projectData.Pins)
                                {
                                    // Only the first script with this name and its first group
                                    // with the page name are used, because the two breaks stop
                                    // both loops at the first match. If neither is found, the list
                                    // stays filled with nothing selected.
                                    if (script.Name == "OKY")
                                    {
                                        //OKY_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            // Script and group names are compared with == against
                                            // fixed strings, which is an exact, case-sensitive
                                            // match. A name that differs only in letter case or by
                                            // trailing spaces is not found, and the filled list
                                            // keeps no selection.
                                            if (sentenceGroup.Name == "OKY_Page0")
                                            {
                                                // The stored end sentence is selected only when it
                                                // equals an item. Any other value gives an explicit
                                                // empty selection.
                                                if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    // The list was just filled and nothing is selected
                                                    // yet, so this assignment moves SelectedIndex away
                                                    // from -1 and raises SelectedIndexChanged at once.
                                                    // The handler therefore runs while LoadData is still
                                                    // building the page. At that point projectData
                                                    // already holds the new project, but the panels that
                                                    // come after this one are not yet built in this
                                                    // call.
                                                    G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    // The explicit null gives the combo box an empty
                                                    // selection whatever its state was before. A stored
                                                    // end sentence that is not among the listed items
                                                    // therefore shows as a blank box rather than as some
                                                    // other item.
                                                    G1IO1ComboBox.SelectedItem = null;
                                                }
                                                // This break leaves only the group loop. Without it,
                                                // a later group of the same name in this script
                                                // could overwrite the selection just made.
                                                break;
                                            }
                                        }
                                        // This break stops the script loop after the first script
                                        // with the matching name, even when that script held no
                                        // matching group. A second script of the same name is
                                        // never examined, whatever it contains.
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // The pin is an input but no strings came back. Only the combo box
                                // is greyed while the caption stays active. This looks different
                                // on screen from the pin not being an input, where the whole box
                                // is greyed.
                                G1IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            // In Windows Forms a child reports Enabled as false while its parent
                            // is disabled. Turning off the group box therefore greys the combo box
                            // as well, even though the combo box's own setting is left unchanged.
                            // On this path the list stays empty and no selection is made.
                            G1IO1GroupBox.Enabled = false;
                        }

                        ///// POP
                        //t[O[v
                        G1POPGroupBox = new RadioGroupBox();
                        // The POP panel repeats the IO1 steps with its own fields, its own
                        // handlers and the "POP" script. It differs only in where it is placed and
                        // which settings enable it.
                        G1POPGroupBox.Text = "POP Sentence";

                        //RrN{bN X
                        G1POPCombobox = new ComboBox();
                        G1POPGroupBox.Controls.Add(G1POPCombobox);
                        // This copies the IO1 combo box's position and size inside its own group
                        // box, so both panels line up.
                        G1POPCombobox.Location = G1IO1ComboBox.Location;
                        G1POPCombobox.Size = G1IO1ComboBox.Size;
                        // The POP combo box gets its own handler pair. As with IO1, the handlers
                        // are attached before the fill. When the stored POP_Page0 end sentence is
                        // found in the list, SelectedIndexChanged reaches the POP handler while
                        // the page is still loading.
                        G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1POPGroupBox);
                        // The POP box sits 10 px right of the IO1 box at the same height. With IO1
                        // at X 5 and width 113, it starts at X 128.
                        G1POPGroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        // Copying the IO1 box's size keeps both boxes at 113 by 46. In this layout
                        // the POP box therefore spans X 128 to 241 on the tab, which is the right
                        // edge of everything this case builds.
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        // The POP list is offered only when power-on playback is on and
                        // EnPowerOnForOky1 is off. Otherwise the whole POP group box is disabled.
                        if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                        {
                            // This branch needs EnPowerOnPlay true and EnPowerOnForOky1 false
                            // together. For example, EnPowerOnPlay true with EnPowerOnForOky1 also
                            // true falls to the else branch, and the POP box is greyed even though
                            // power-on playback is on.
                            G1POPCombobox.Enabled = true;

                            //RrN{bN
                            G1POPCombobox.Items.Clear();
                            // The POP list comes from "POP_Page0", the same group name whose
                            // EndSentenceName is looked up below. The stored name can therefore be
                            // selected only if this call yields it.
                            foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPCombobox.Items.Add(item);
                            }
                            // The "POP" script search runs only when the list has something to
                            // choose from. With an empty list, the stored end sentence is never
                            // read.
                            if (G1POPCombobox.Items.Count > 0)
                            {
                                //POP
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "POP")
                                    {
                                        //POP_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "POP_Page0")
                                            {
                                                if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1POPCombobox.SelectedItem = null;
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
                                // Power-on playback is offered but nothing came back for
                                // "POP_Page0". Only the combo box is greyed and the POP caption
                                // stays active, the same split as for IO1.
                                G1POPCombobox.Enabled = false;
                            }
                        }
                        else
                        {
                            // On this path GetIOSelectSentencesCount is never called for POP, so
                            // the greyed box also holds an empty list with nothing selected.
                            G1POPGroupBox.Enabled = false;
                        }
                        // This break ends the switch. The return after the switch then keeps the
                        // two-mode layout from also being built.
                        break;
                    // 3 ZO[v
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        ///// OKY
                        //t[O[v
                        G1OKYGroupBox = new RadioGroupBox();
                        // The NY1B005A and NY1B105A case puts an OKY sequential-range panel above
                        // the IO1 and POP row. Its combo box does not list sentence names. Instead
                        // it lists the numbers 1 to a count, and the stored EndSentenceName is
                        // matched against those number strings.
                        G1OKYGroupBox.Text = "OKY Sequential Range";

                        //x
                        G1OKYLabel = new Label();
                        // The label lives in the OKY group box next to the combo box, not inside
                        // it. The code below therefore enables or disables the label and the combo
                        // box one by one. Only disabling the group box greys both at once.
                        G1OKYGroupBox.Controls.Add(G1OKYLabel);
                        // AutoSize is set before Text so that the label's Width already fits the
                        // text when the combo box is placed right after the label.
                        G1OKYLabel.AutoSize = true;
                        G1OKYLabel.Text = "Sentence 1 to";
                        // At X 6 the label lines up with the IO combo boxes, which also sit at X 6
                        // inside boxes placed at the same X as this one. The combo box's X is
                        // taken from the label's width just below, so changing the label text also
                        // moves the combo box.
                        G1OKYLabel.Location = new Point(6, 20);

                        //RrN{bN
                        G1OKYCombox = new ComboBox();
                        G1OKYGroupBox.Controls.Add(G1OKYCombox);
                        // The combo box starts where the label ends. The 4 px upward shift puts it
                        // at Y 16, level with the IO combo boxes, while the label sits at Y 20.
                        G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                        // Only the width is fixed at 60; the height is read back from the new
                        // combo box. With a label 70 px wide, the combo box would span X 76 to 136
                        // inside the 160 px OKY box. The box width does not follow the label, so a
                        // much wider label could push the combo box past the box edge.
                        G1OKYCombox.Size = new Size(60, G1OKYCombox.Height);
                        G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                        // The OKY combo box has its own handler pair, attached before the fill
                        // like the others. A stored end number found in the list therefore raises
                        // SelectedIndexChanged during LoadData as well.
                        G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1OKYGroupBox);
                        // In normal mode the OKY box sits directly on the tab at (0, 15), and the
                        // IO row goes beneath it.
                        G1OKYGroupBox.Location = new Point(0, 15);
                        // The IO row below takes its Y and its height from this box. Changing the
                        // 46 here moves the IO row down and makes its boxes taller at the same
                        // time. The 160 width is also used to place OKY2 in the EV case.
                        G1OKYGroupBox.Size = new Size(160, 46);

                        // The OKY panel follows Oky1OptionInfo. When that key is not an input, the
                        // whole group box is disabled.
                        if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                        {
                            //OKY
                            foreach (IScript script in projectData.Pins)
                            {
                                // If there is no script named "OKY", or it has no "OKY_Page0"
                                // group, the label and combo box keep their default enabled state
                                // with an empty list.
                                if (script.Name == "OKY")
                                {
                                    //OKY_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        // Unlike the IO panels, the OKY panel works on the group
                                        // object itself. The empty check and EndSentenceName come
                                        // from this group. The number of choices comes from a
                                        // separate GetOKYSelectSentencesCount call with the same
                                        // name.
                                        if (sentenceGroup.Name == "OKY_Page0")
                                        {
                                            //tO
                                            if (sentenceGroup.Sentences.Count > 0)
                                            {
                                                // This branch is reached only when OKY_Page0 holds
                                                // at least one sentence. An empty group disables the
                                                // label and combo box without calling
                                                // GetOKYSelectSentencesCount.
                                                G1OKYLabel.Enabled = true;
                                                // The label and combo box are enabled together here
                                                // and greyed together in the empty-group branch. In
                                                // those two paths, the "Sentence 1 to" text and the
                                                // number list show the same state.
                                                G1OKYCombox.Enabled = true;

                                                //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                                //RrN{bN
                                                totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                // totalCount is a shared field that every OKY panel
                                                // overwrites. After LoadData it holds the count of
                                                // the last panel built.
                                                G1OKYCombox.Items.Clear();
                                                // The items are the decimal strings "1" to
                                                // totalCount. With totalCount 4 the list is "1",
                                                // "2", "3", "4". A count of zero or less adds
                                                // nothing, and the combo box is then disabled below.
                                                for (int count = 1; count <= totalCount; count++)
                                                {
                                                    // count.ToString() gives the plain decimal text of
                                                    // each number, so the items are strings such as "1"
                                                    // and "2" that compare directly with
                                                    // EndSentenceName. A stored "03" or " 3" matches no
                                                    // item and leaves the box blank.
                                                    G1OKYCombox.Items.Add(count.ToString());
                                                }
                                                // This check runs only after the group was seen to
                                                // hold sentences. An empty number list here means
                                                // GetOKYSelectSentencesCount returned zero or less
                                                // for a group that is not empty.
                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    // EndSentenceName is compared as a string against
                                                    // the number items. With totalCount 4, "3" is
                                                    // selected, while "5" or any non-numeric name leaves
                                                    // nothing selected.
                                                    if (G1OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // The group has sentences but the count gave no
                                                    // numbers. The label stays enabled and only the
                                                    // combo box is greyed, unlike the empty-group branch
                                                    // below, where both are greyed.
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                // An empty OKY_Page0 group greys the label and combo
                                                // box while the OKY caption stays active.
                                                // GetOKYSelectSentencesCount is not called on this
                                                // path, so totalCount is left as it was.
                                                G1OKYLabel.Enabled = false;
                                                G1OKYCombox.Enabled = false;
                                            }
                                            // Breaking after the first OKY_Page0 group means a
                                            // later group of the same name is never checked. That
                                            // holds even when the first group is empty and the
                                            // later one is not.
                                            break;
                                        }
                                    }
                                    // If no OKY_Page0 group turns up in the first "OKY" script,
                                    // GetOKYSelectSentencesCount is never called and totalCount
                                    // keeps its earlier value.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With Oky1OptionInfo not an input, the number list is never filled
                            // and GetOKYSelectSentencesCount is not called. totalCount keeps the
                            // value it had before this panel.
                            G1OKYGroupBox.Enabled = false;
                        }

                        ///// IO1
                        //t[O[v
                        G1IO1GroupBox = new RadioGroupBox();
                        // Here the IO1 panel lists and selects from the "IO1" script's "IO1_Page0"
                        // group. It is placed under the OKY box instead of at a fixed spot.
                        G1IO1GroupBox.Text = "IO1 Sentence";

                        //RrN{bN X
                        G1IO1ComboBox = new ComboBox();
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new Point(6, 16);
                        G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                        G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1IO1GroupBox);
                        // The IO1 row starts 10 px below the OKY box and takes its 46 px height:
                        // 15 + 46 + 10 gives Y 71.
                        G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X, G1OKYGroupBox.Location.Y + G1OKYGroupBox.Height + 10);
                        // In this normal layout the OKY box is at (0, 15), so IO1 lands at (0, 71)
                        // and is 113 wide and 46 tall. The height is copied rather than written as
                        // 46, so the two rows stay equally tall if the OKY box changes.
                        G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                        // Io3 governs IO1 in every layout of this method, and Io4 governs IO2
                        // wherever an IO2 panel exists. This case has no IO2 panel and never reads
                        // Io4.
                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            G1IO1ComboBox.Enabled = true;

                            //RrN{bN
                            G1IO1ComboBox.Items.Clear();
                            // The list and the selection both come from the "IO1_Page0" group
                            // name. The stored IO1 end sentence can therefore be selected only if
                            // this call yields it.
                            foreach (string item in GetIOSelectSentencesCount("IO1_Page0"))
                            {
                                G1IO1ComboBox.Items.Add(item);
                            }
                            if (G1IO1ComboBox.Items.Count > 0)
                            {
                                //IO1
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "IO1")
                                    {
                                        //IO1_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "IO1_Page0")
                                            {
                                                if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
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
                                G1IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            // With Io3 not an input, the whole IO1 box is greyed, and neither the
                            // list call nor the script search runs for IO1.
                            G1IO1GroupBox.Enabled = false;
                        }

                        ///// POP
                        //t[O[v
                        G1POPGroupBox = new RadioGroupBox();
                        G1POPGroupBox.Text = "POP Sentence";

                        //RrN{bN X
                        G1POPCombobox = new ComboBox();
                        G1POPGroupBox.Controls.Add(G1POPCombobox);
                        // POP copies the IO1 combo box's location and size. Changing the IO1 combo
                        // box's width above therefore also changes the POP combo box.
                        G1POPCombobox.Location = G1IO1ComboBox.Location;
                        G1POPCombobox.Size = G1IO1ComboBox.Size;
                        G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1POPGroupBox);
                        // Here IO1 starts at X 0, so POP lands at 0 + 113 + 10 = 123, at the same
                        // Y 71 as IO1.
                        G1POPGroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        // The POP enable rule is the same in every layout of this method:
                        // EnPowerOnPlay on and EnPowerOnForOky1 off. No layout checks a pin flag
                        // for POP.
                        if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                        {
                            G1POPCombobox.Enabled = true;

                            //RrN{bN
                            G1POPCombobox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPCombobox.Items.Add(item);
                            }
                            if (G1POPCombobox.Items.Count > 0)
                            {
                                //POP
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "POP")
                                    {
                                        //POP_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "POP_Page0")
                                            {
                                                if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1POPCombobox.SelectedItem = null;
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
                                G1POPCombobox.Enabled = false;
                            }
                        }
                        else
                        {
                            G1POPGroupBox.Enabled = false;
                        }
                        // This ends the NY1B005A and NY1B105A normal layout, which has three
                        // panels: OKY above, IO1 and POP below it.
                        break;
                    // 5  7 ZO[v
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                    //// 7v
                    case IcSeries.NY1P207A:
                        ///// OKY
                        //t[O[v
                        G1OKYGroupBox = new RadioGroupBox();
                        // The NY1B007A, NY1B107A, NY1B207A, NY1C007A and NY1P207A cases share one
                        // layout: the OKY panel on top and a row of IO1, IO2 and POP beneath it.
                        // The OKY panel here is built exactly as in the NY1B005A case, with the
                        // same flag, group and counts.
                        G1OKYGroupBox.Text = "OKY Sequential Range";

                        //x
                        G1OKYLabel = new Label();
                        G1OKYGroupBox.Controls.Add(G1OKYLabel);
                        G1OKYLabel.AutoSize = true;
                        G1OKYLabel.Text = "Sentence 1 to";
                        G1OKYLabel.Location = new Point(6, 20);

                        //RrN{bN
                        G1OKYCombox = new ComboBox();
                        G1OKYGroupBox.Controls.Add(G1OKYCombox);
                        // The combo box starts at the label's right edge, 4 px above the label's
                        // top. The OKY2 panel in the EV case copies this position instead of
                        // computing its own, so it depends on this label's width.
                        G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                        G1OKYCombox.Size = new Size(60, G1OKYCombox.Height);
                        G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                        G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1OKYGroupBox);
                        G1OKYGroupBox.Location = new Point(0, 15);
                        // This is the same 160 by 46 as in the NY1B005A layout. The IO row's Y and
                        // height below are taken from it.
                        G1OKYGroupBox.Size = new Size(160, 46);

                        if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                        {
                            //OKY
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "OKY")
                                {
                                    //OKY_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "OKY_Page0")
                                        {
                                            //tO
                                            if (sentenceGroup.Sentences.Count > 0)
                                            {
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;

                                                //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                                //RrN{bN
                                                totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                G1OKYCombox.Items.Clear();
                                                // The loop starts at 1, not 0, so the first choice
                                                // is always "1". There is no "0" item, and a stored
                                                // EndSentenceName of "0" leaves the box blank.
                                                for (int count = 1; count <= totalCount; count++)
                                                {
                                                    G1OKYCombox.Items.Add(count.ToString());
                                                }
                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    if (G1OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                G1OKYLabel.Enabled = false;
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
                            // With Oky1OptionInfo not an input the OKY box is greyed, but the IO
                            // and POP panels below are still built. Each of them is judged by its
                            // own flags.
                            G1OKYGroupBox.Enabled = false;
                        }

                        ///// IO1
                        //t[O[v
                        G1IO1GroupBox = new RadioGroupBox();
                        G1IO1GroupBox.Text = "IO1 Sentence";

                        //RrN{bN X
                        G1IO1ComboBox = new ComboBox();
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new Point(6, 16);
                        G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                        G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1IO1GroupBox);
                        // IO1 again hangs under the OKY box, at X 0 and Y 15 + 46 + 10 = 71 in
                        // this normal layout.
                        G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X, G1OKYGroupBox.Location.Y + G1OKYGroupBox.Height + 10);
                        G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            G1IO1ComboBox.Enabled = true;

                            //RrN{bN
                            G1IO1ComboBox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("IO1_Page0"))
                            {
                                G1IO1ComboBox.Items.Add(item);
                            }
                            if (G1IO1ComboBox.Items.Count > 0)
                            {
                                //IO1
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "IO1")
                                    {
                                        //IO1_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "IO1_Page0")
                                            {
                                                if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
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
                                G1IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            G1IO1GroupBox.Enabled = false;
                        }

                        ///// IO2
                        //t[O[v
                        G1IO2GroupBox = new RadioGroupBox();
                        // IO2 appears only in this case and the EV case. It has its own G1IO2
                        // fields and handlers and reads the "IO2" script's "IO2_Page0" group.
                        G1IO2GroupBox.Text = "IO2 Sentence";

                        //RrN{bN X
                        G1IO2ComboBox = new ComboBox();
                        G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                        // IO2 copies the IO1 combo box's location and size. All three combo boxes
                        // in the row therefore sit at (6, 16) in their boxes and are 100 px wide.
                        G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                        G1IO2ComboBox.Size = G1IO1ComboBox.Size;
                        G1IO2ComboBox.SelectedIndexChanged += new EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                        G1IO2ComboBox.LostFocus += new EventHandler(G1IO2ComboBox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1IO2GroupBox);
                        // IO2 comes second in the row: 5 + 113 + 10 gives X 128.
                        G1IO2GroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        // In this normal layout IO1 starts at X 0, so IO2 lands at 0 + 113 + 10 =
                        // 123, at Y 71.
                        G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                        // The IO2 panel follows the Io4 pin setting and uses the same enable rules
                        // as IO1.
                        if (ProjectData.Settings.Io4.IsInput)
                        {
                            // As with IO1, enabling happens before the fill. Only an empty
                            // "IO2_Page0" result greys the combo box while the IO2 caption stays
                            // active.
                            G1IO2ComboBox.Enabled = true;

                            //RrN{bN
                            G1IO2ComboBox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("IO2_Page0"))
                            {
                                G1IO2ComboBox.Items.Add(item);
                            }
                            if (G1IO2ComboBox.Items.Count > 0)
                            {
                                //IO2
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "IO2")
                                    {
                                        //IO2_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "IO2_Page0")
                                            {
                                                if (G1IO2ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1IO2ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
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
                                G1IO2ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            // With Io4 not an input, the whole IO2 box is greyed and no IO2 list
                            // is requested. IO1 and POP are unaffected.
                            G1IO2GroupBox.Enabled = false;
                        }

                        ///// POP
                        //t[O[v
                        G1POPGroupBox = new RadioGroupBox();
                        G1POPGroupBox.Text = "POP Sentence";

                        //RrN{bN X
                        G1POPCombobox = new ComboBox();
                        G1POPGroupBox.Controls.Add(G1POPCombobox);
                        // POP copies the IO1 combo box rather than the IO2 one. Both have the same
                        // location and size here, so the result is the same.
                        G1POPCombobox.Location = G1IO1ComboBox.Location;
                        G1POPCombobox.Size = G1IO1ComboBox.Size;
                        G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1POPGroupBox);
                        // POP comes third: 128 + 113 + 10 gives X 251, so the row ends at 364.
                        G1POPGroupBox.Location = new Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                        // POP is placed after IO2 but sized from IO1. Every row box is 113 by 46,
                        // so the result is the same. With IO2 at X 123 in this normal layout, POP
                        // starts at 123 + 113 + 10 = 246 and the row ends at 359.
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                        {
                            G1POPCombobox.Enabled = true;

                            //RrN{bN
                            G1POPCombobox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPCombobox.Items.Add(item);
                            }
                            if (G1POPCombobox.Items.Count > 0)
                            {
                                //POP
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "POP")
                                    {
                                        //POP_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "POP_Page0")
                                            {
                                                if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1POPCombobox.SelectedItem = null;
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
                                G1POPCombobox.Enabled = false;
                            }
                        }
                        else
                        {
                            G1POPGroupBox.Enabled = false;
                        }
                        // This ends the normal layout for the five listed cases: OKY on top, then
                        // IO1, IO2 and POP in a row.
                        break;
                    // EV adds a second sequential-range panel, OKY2, beside the OKY panel.
                    case IcSeries.EV:
                        ///// OKY
                        //t[O[v
                        G1OKYGroupBox = new RadioGroupBox();
                        // Apart from OKY2, the EV branch builds the same panels, fields, handlers
                        // and positions as the NY1B007A branch above. A change to one of those
                        // shared panels usually has to be made in both branches.
                        G1OKYGroupBox.Text = "OKY Sequential Range";

                        //x
                        G1OKYLabel = new Label();
                        G1OKYGroupBox.Controls.Add(G1OKYLabel);
                        G1OKYLabel.AutoSize = true;
                        G1OKYLabel.Text = "Sentence 1 to";
                        G1OKYLabel.Location = new Point(6, 20);

                        //RrN{bN
                        G1OKYCombox = new ComboBox();
                        G1OKYGroupBox.Controls.Add(G1OKYCombox);
                        G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                        G1OKYCombox.Size = new Size(60, G1OKYCombox.Height);
                        G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                        G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1OKYGroupBox);
                        G1OKYGroupBox.Location = new Point(0, 15);
                        G1OKYGroupBox.Size = new Size(160, 46);

                        if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                        {
                            //OKY
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "OKY")
                                {
                                    //OKY_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "OKY_Page0")
                                        {
                                            //tO
                                            if (sentenceGroup.Sentences.Count > 0)
                                            {
                                                G1OKYLabel.Enabled = true;
                                                G1OKYCombox.Enabled = true;

                                                //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                                //RrN{bN
                                                totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                                // In the EV layout, the OKY count survives to the
                                                // end only if the OKY2 panel below does not reach
                                                // its own GetOKYSelectSentencesCount call. That
                                                // happens, for example, when Oky2OptionInfo is not
                                                // an input or OKY2_Page0 is empty.
                                                G1OKYCombox.Items.Clear();
                                                for (int count = 1; count <= totalCount; count++)
                                                {
                                                    G1OKYCombox.Items.Add(count.ToString());
                                                }
                                                if (G1OKYCombox.Items.Count > 0)
                                                {
                                                    if (G1OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                    {
                                                        G1OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        G1OKYCombox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    G1OKYCombox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                G1OKYLabel.Enabled = false;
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
                            G1OKYGroupBox.Enabled = false;
                        }


                        ///// OKY2
                        //t[O[v
                        G1OKY2GroupBox = new RadioGroupBox();
                        // OKY2 is built like OKY but with its own G1OKY2 fields and handlers. Its
                        // box sits beside OKY rather than under it.
                        G1OKY2GroupBox.Text = "OKY2 Sequential Range";

                        //x
                        G1OKY2Label = new Label();
                        G1OKY2GroupBox.Controls.Add(G1OKY2Label);
                        G1OKY2Label.AutoSize = true;
                        G1OKY2Label.Text = "Sentence 1 to";
                        // OKY2 copies the OKY label and combo box positions. Both boxes are 160
                        // wide, so their contents line up.
                        G1OKY2Label.Location = G1OKYLabel.Location;

                        //RrN{bN
                        G1OKY2Combox = new ComboBox();
                        G1OKY2GroupBox.Controls.Add(G1OKY2Combox);
                        // The copied X was computed from G1OKYLabel.Width, not from G1OKY2Label,
                        // so it fits only while both labels have the same width. Both carry the
                        // same "Sentence 1 to" text with AutoSize on, so with the same font their
                        // widths match.
                        G1OKY2Combox.Location = G1OKYCombox.Location;
                        G1OKY2Combox.Size = G1OKYCombox.Size;
                        G1OKY2Combox.SelectedIndexChanged += new EventHandler(G1OKY2Combox_SelectedIndexChanged);
                        G1OKY2Combox.LostFocus += new EventHandler(G1OKY2Combox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1OKY2GroupBox);
                        // OKY2 sits 10 px right of OKY: 0 + 160 + 10 gives X 170.
                        G1OKY2GroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                        // OKY2 has the same 160 by 46 size as OKY. In this normal layout it spans
                        // X 170 to 330 at Y 15.
                        G1OKY2GroupBox.Size = G1OKYGroupBox.Size;

                        // OKY2 follows Oky2OptionInfo and reads the "OKY2" script and its
                        // "OKY2_Page0" group.
                        if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                        {
                            //OKY2
                            foreach (IScript script in projectData.Pins)
                            {
                                // The "OKY2" script is looked up on its own, so an "OKY" script's
                                // groups never feed this panel. A missing "OKY2" script leaves
                                // OKY2's label and combo box enabled and empty.
                                if (script.Name == "OKY2")
                                {
                                    //OKY2_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "OKY2_Page0")
                                        {
                                            //tO
                                            if (sentenceGroup.Sentences.Count > 0)
                                            {
                                                G1OKY2Label.Enabled = true;
                                                G1OKY2Combox.Enabled = true;

                                                //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                                //RrN{bN
                                                totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                                                // The OKY2 list is rebuilt from totalCount right
                                                // after the "OKY2_Page0" count is read, so the
                                                // numbers listed match that count and not the OKY
                                                // one read earlier.
                                                G1OKY2Combox.Items.Clear();
                                                for (int count = 1; count <= totalCount; count++)
                                                {
                                                    G1OKY2Combox.Items.Add(count.ToString());
                                                }
                                                if (G1OKY2Combox.Items.Count > 0)
                                                {
                                                    if (G1OKY2Combox.Items.Contains(sentenceGroup.EndSentenceName))
                                                    {
                                                        G1OKY2Combox.SelectedItem = sentenceGroup.EndSentenceName;
                                                    }
                                                    else
                                                    {
                                                        G1OKY2Combox.SelectedItem = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // An empty number list for OKY2 greys only its combo
                                                    // box. Its label stays enabled, the same split as
                                                    // for OKY.
                                                    G1OKY2Combox.Enabled = false;
                                                }
                                            }
                                            else
                                            {
                                                G1OKY2Label.Enabled = false;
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
                            // With Oky2OptionInfo not an input, only the OKY2 box is greyed. OKY
                            // and the IO row are judged by their own flags.
                            G1OKY2GroupBox.Enabled = false;
                        }

                        ///// IO1
                        //t[O[v
                        G1IO1GroupBox = new RadioGroupBox();
                        G1IO1GroupBox.Text = "IO1 Sentence";

                        //RrN{bN X
                        G1IO1ComboBox = new ComboBox();
                        G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                        G1IO1ComboBox.Location = new Point(6, 16);
                        G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                        G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                        G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1IO1GroupBox);
                        // The IO row hangs under the OKY box rather than OKY2. Both boxes share
                        // the same Y, so the offset is the same either way.
                        G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X, G1OKYGroupBox.Location.Y + G1OKYGroupBox.Height + 10);
                        // IO1 takes the same (0, 71) position and 113 by 46 size as in the
                        // NY1B007A normal layout.
                        G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                        if (ProjectData.Settings.Io3.IsInput)
                        {
                            G1IO1ComboBox.Enabled = true;

                            //RrN{bN
                            G1IO1ComboBox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("IO1_Page0"))
                            {
                                G1IO1ComboBox.Items.Add(item);
                            }
                            if (G1IO1ComboBox.Items.Count > 0)
                            {
                                //IO1
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "IO1")
                                    {
                                        //IO1_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "IO1_Page0")
                                            {
                                                if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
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
                                G1IO1ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            G1IO1GroupBox.Enabled = false;
                        }

                        ///// IO2
                        //t[O[v
                        G1IO2GroupBox = new RadioGroupBox();
                        G1IO2GroupBox.Text = "IO2 Sentence";

                        //RrN{bN X
                        G1IO2ComboBox = new ComboBox();
                        G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                        G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                        G1IO2ComboBox.Size = G1IO1ComboBox.Size;
                        G1IO2ComboBox.SelectedIndexChanged += new EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                        G1IO2ComboBox.LostFocus += new EventHandler(G1IO2ComboBox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1IO2GroupBox);
                        // IO2 lands at 0 + 113 + 10 = 123, Y 71, beside IO1.
                        G1IO2GroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                        G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                        if (ProjectData.Settings.Io4.IsInput)
                        {
                            G1IO2ComboBox.Enabled = true;

                            //RrN{bN
                            G1IO2ComboBox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("IO2_Page0"))
                            {
                                G1IO2ComboBox.Items.Add(item);
                            }
                            if (G1IO2ComboBox.Items.Count > 0)
                            {
                                //IO2
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "IO2")
                                    {

                                        //IO2_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "IO2_Page0")
                                            {

                                                if (G1IO2ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1IO2ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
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
                                G1IO2ComboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            G1IO2GroupBox.Enabled = false;
                        }

                        ///// POP
                        //t[O[v
                        G1POPGroupBox = new RadioGroupBox();
                        G1POPGroupBox.Text = "POP Sentence";

                        //RrN{bN X
                        G1POPCombobox = new ComboBox();
                        G1POPGroupBox.Controls.Add(G1POPCombobox);
                        G1POPCombobox.Location = G1IO1ComboBox.Location;
                        G1POPCombobox.Size = G1IO1ComboBox.Size;
                        G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                        G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                        //t[O[v
                        this.Controls.Add(G1POPGroupBox);
                        // POP lands at 123 + 113 + 10 = 246, Y 71. The IO row therefore ends at
                        // 359, 29 px past OKY2's right edge at 330.
                        G1POPGroupBox.Location = new Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                        if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                        {
                            G1POPCombobox.Enabled = true;

                            //RrN{bN
                            G1POPCombobox.Items.Clear();
                            foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                            {
                                G1POPCombobox.Items.Add(item);
                            }
                            if (G1POPCombobox.Items.Count > 0)
                            {
                                //POP
                                foreach (IScript script in projectData.Pins)
                                {
                                    if (script.Name == "POP")
                                    {
                                        //POP_Page0 T{@I
                                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                        {
                                            if (sentenceGroup.Name == "POP_Page0")
                                            {
                                                if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1POPCombobox.SelectedItem = null;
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
                                G1POPCombobox.Enabled = false;
                            }
                        }
                        else
                        {
                            G1POPGroupBox.Enabled = false;
                        }
                        // This ends the EV normal layout, which has five panels: OKY and OKY2 on
                        // top, then IO1, IO2 and POP in a row.
                        break;

                }
                // Normal mode ends here, so the two-mode layout below is reached only when
                // IsNormalMode is false.
                return;
            }


            //BE normal
            switch (projectData.IcName)
            {
                ///// NY1A_摜炒
                // 1 ZO[v
                case IcSeries.NY1A003A:
                case IcSeries.NY1A003B:
                case IcSeries.NY1A103A:
                case IcSeries.NY1A103B:
                    ///// IO1
                    //t[O[v
                    G1IO1GroupBox = new RadioGroupBox();
                    // Outside normal mode the switch again has no default, so an IcName matching
                    // none of its cases builds no panels here either.
                    G1IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G1IO1ComboBox = new ComboBox();
                    G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                    G1IO1ComboBox.Location = new Point(6, 16);
                    G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                    G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                    G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                    //t[O[v
                    this.Controls.Add(G1IO1GroupBox);
                    // These chips get no mode split even outside normal mode. Their two panels go
                    // straight on the tab at the same spots as in normal mode.
                    G1IO1GroupBox.Location = new Point(5, 20);
                    G1IO1GroupBox.Size = new Size(113, 46);

                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G1IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G1IO1ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("OKY_Page0"))
                        {
                            G1IO1ComboBox.Items.Add(item);
                        }
                        if (G1IO1ComboBox.Items.Count > 0)
                        {
                            //OKY
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "OKY")
                                {
                                    //OKY_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "OKY_Page0")
                                        {
                                            if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G1IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1IO1GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G1POPGroupBox = new RadioGroupBox();
                    G1POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G1POPCombobox = new ComboBox();
                    G1POPGroupBox.Controls.Add(G1POPCombobox);
                    G1POPCombobox.Location = G1IO1ComboBox.Location;
                    G1POPCombobox.Size = G1IO1ComboBox.Size;
                    G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                    G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                    //t[O[v
                    this.Controls.Add(G1POPGroupBox);
                    G1POPGroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                    G1POPGroupBox.Size = G1IO1GroupBox.Size;

                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G1POPCombobox.Enabled = true;

                        //RrN{bN
                        G1POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                        {
                            G1POPCombobox.Items.Add(item);
                        }
                        if (G1POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {
                                    //POP_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page0")
                                        {
                                            if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G1POPCombobox.SelectedItem = null;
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
                            G1POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1POPGroupBox.Enabled = false;
                    }
                    // For these chips the tab shows the same two boxes in both modes, and no Page1
                    // group is read for them.
                    break;
                // 3 ZO[v
                case IcSeries.NY1B005A:
                case IcSeries.NY1B105A:
                    ///// 1st Mode
                    //t[O[v
                    FirstGroupBox = new RadioGroupBox();
                    // From here the NY1B005A and NY1B105A chips get two mode boxes. Every
                    // first-mode panel is added to FirstGroupBox and every second-mode panel to
                    // SecondGroupBox. Panel locations are therefore relative to those boxes and
                    // repeat unchanged in both.
                    FirstGroupBox.Text = "1st Mode";
                    this.Controls.Add(FirstGroupBox);
                    // The first mode box sits at (6, 15) on the tab. The second box's X is
                    // computed later from this location and from whatever width this box has at
                    // that point.
                    FirstGroupBox.Location = new Point(6, 15);
                    // This size is provisional. The width is recomputed below once the POP box is
                    // placed.
                    FirstGroupBox.Size = new Size(370, 130);

                    ///// OKY
                    //t[O[v
                    G1OKYGroupBox = new RadioGroupBox();
                    G1OKYGroupBox.Text = "OKY Sequential Range";

                    //x
                    G1OKYLabel = new Label();
                    G1OKYGroupBox.Controls.Add(G1OKYLabel);
                    G1OKYLabel.AutoSize = true;
                    G1OKYLabel.Text = "Sentence 1 to";
                    G1OKYLabel.Location = new Point(6, 20);

                    //RrN{bN
                    G1OKYCombox = new ComboBox();
                    G1OKYGroupBox.Controls.Add(G1OKYCombox);
                    G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                    G1OKYCombox.Size = new Size(60, G1OKYCombox.Height);
                    G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                    G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1OKYGroupBox);
                    // Inside a mode box the OKY panel sits at (5, 20), below the caption, instead
                    // of the tab-level (0, 15) used in normal mode.
                    G1OKYGroupBox.Location = new Point(5, 20);
                    // The OKY box covers X 5 to 165 and Y 20 to 66 inside the mode box. The IO row
                    // starts 10 px lower, at Y 76.
                    G1OKYGroupBox.Size = new Size(160, 46);

                    if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                    {
                        //OKY
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY")
                            {
                                //OKY_Page0 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY_Page0")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G1OKYLabel.Enabled = true;
                                            G1OKYCombox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                            // The first mode counts "OKY_Page0" and the second
                                            // later counts "OKY_Page1". After this layout loads,
                                            // totalCount holds the Page1 count whenever the second
                                            // OKY panel reached its call.
                                            G1OKYCombox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G1OKYCombox.Items.Add(count.ToString());
                                            }
                                            if (G1OKYCombox.Items.Count > 0)
                                            {
                                                if (G1OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1OKYCombox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G1OKYCombox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G1OKYLabel.Enabled = false;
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
                        G1OKYGroupBox.Enabled = false;
                    }

                    ///// IO1
                    //t[O[v
                    G1IO1GroupBox = new RadioGroupBox();
                    G1IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G1IO1ComboBox = new ComboBox();
                    G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                    G1IO1ComboBox.Location = new Point(6, 16);
                    G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                    G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                    G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1IO1GroupBox);
                    // IO1 takes the OKY box's X and sits 10 px under it, at (5, 20 + 46 + 10) =
                    // (5, 76) inside the mode box. With its 46 px height the row ends at Y 122, 8
                    // px above the bottom of the 130 px mode box.
                    G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X, G1OKYGroupBox.Location.Y + G1OKYGroupBox.Height + 10);
                    G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G1IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G1IO1ComboBox.Items.Clear();
                        // First-mode panels read the Page0 groups. The matching second-mode panels
                        // read the Page1 groups of the same scripts.
                        foreach (string item in GetIOSelectSentencesCount("IO1_Page0"))
                        {
                            G1IO1ComboBox.Items.Add(item);
                        }
                        if (G1IO1ComboBox.Items.Count > 0)
                        {
                            //IO1
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO1")
                                {
                                    //IO1_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO1_Page0")
                                        {
                                            if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G1IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1IO1GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G1POPGroupBox = new RadioGroupBox();
                    G1POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G1POPCombobox = new ComboBox();
                    G1POPGroupBox.Controls.Add(G1POPCombobox);
                    G1POPCombobox.Location = G1IO1ComboBox.Location;
                    G1POPCombobox.Size = G1IO1ComboBox.Size;
                    G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                    G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1POPGroupBox);
                    // POP lands at 5 + 113 + 10 = 128 and Y 76 inside the mode box. Its right edge
                    // at 241 sets the first box's width below.
                    G1POPGroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                    G1POPGroupBox.Size = G1IO1GroupBox.Size;

                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G1POPCombobox.Enabled = true;

                        //RrN{bN
                        G1POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                        {
                            G1POPCombobox.Items.Add(item);
                        }
                        if (G1POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {
                                    //POP_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page0")
                                        {
                                            if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G1POPCombobox.SelectedItem = null;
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
                            G1POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        // A greyed POP box still counts in the width computed next, because the
                        // resize uses only its location and width.
                        G1POPGroupBox.Enabled = false;
                    }

                    // The first box is resized to fit the IO1/POP row plus a 6 px margin. With POP
                    // at X 128 and width 113, the width is 128 + 113 + 6 = 247. The height stays
                    // 130.
                    FirstGroupBox.Size = new Size(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 6, 130);


                    ///// 2nd Mode
                    //t[O[v
                    SecondGroupBox = new RadioGroupBox();
                    SecondGroupBox.Text = "2nd Mode";
                    // The second mode box is created only after the first box has its final width,
                    // because its location is computed from that width. Moving this block above
                    // the resize would place it at X 396 instead of 273.
                    this.Controls.Add(SecondGroupBox);
                    // The second box goes 20 px right of the first and copies its size. Both
                    // values depend on the first box having been resized above: 6 + 247 + 20 gives
                    // X 273.
                    SecondGroupBox.Location = new Point(FirstGroupBox.Location.X + FirstGroupBox.Width + 20, FirstGroupBox.Location.Y);
                    SecondGroupBox.Size = FirstGroupBox.Size;

                    ///// OKY
                    //t[O[v
                    G2OKYGroupBox = new RadioGroupBox();
                    // The second mode's panels repeat the first mode's code with G2 fields and G2
                    // handlers. The two boxes look the same but report to separate handlers.
                    G2OKYGroupBox.Text = "OKY Sequential Range";

                    //x
                    G2OKYLabel = new Label();
                    G2OKYGroupBox.Controls.Add(G2OKYLabel);
                    G2OKYLabel.AutoSize = true;
                    G2OKYLabel.Text = "Sentence 1 to";
                    G2OKYLabel.Location = new Point(6, 20);

                    //RrN{bN
                    G2OKYCombox = new ComboBox();
                    G2OKYGroupBox.Controls.Add(G2OKYCombox);
                    G2OKYCombox.Location = new Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                    G2OKYCombox.Size = new Size(60, G2OKYCombox.Height);
                    G2OKYCombox.SelectedIndexChanged += new EventHandler(G2OKYCombox_SelectedIndexChanged);
                    G2OKYCombox.LostFocus += new EventHandler(G2OKYCombox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2OKYGroupBox);
                    // This is the same (5, 20) spot as the first mode's OKY box, measured inside
                    // SecondGroupBox, which starts at X 273 on the tab.
                    G2OKYGroupBox.Location = new Point(5, 20);
                    G2OKYGroupBox.Size = new Size(160, 46);

                    // The second mode checks the same Oky1OptionInfo flag as the first, so both
                    // OKY panels are enabled or disabled together. Only the sentence group
                    // changes, to "OKY_Page1".
                    if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                    {
                        //OKY
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY")
                            {
                                //OKY_Page1 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    // The same "OKY" script supplies both modes. Its Page1 group
                                    // holds the second mode's sentences.
                                    if (sentenceGroup.Name == "OKY_Page1")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G2OKYLabel.Enabled = true;
                                            G2OKYCombox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                            // The list is rebuilt from the Page1 count just read,
                                            // so the two mode boxes can offer different ranges.
                                            // For example, a count of 5 for Page0 and 3 for Page1
                                            // gives the lists "1" to "5" and "1" to "3".
                                            G2OKYCombox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G2OKYCombox.Items.Add(count.ToString());
                                            }
                                            if (G2OKYCombox.Items.Count > 0)
                                            {
                                                // The second-mode selection does not depend on the
                                                // first. A stored "4" in OKY_Page1 is selected only
                                                // if the Page1 count is at least 4, whatever Page0
                                                // holds.
                                                if (G2OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G2OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G2OKYCombox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G2OKYCombox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G2OKYLabel.Enabled = false;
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
                        // This box is greyed together with the first mode's OKY box, since both
                        // check Oky1OptionInfo. The second mode's IO and POP panels are judged by
                        // their own flags.
                        G2OKYGroupBox.Enabled = false;
                    }


                    ///// IO1
                    //t[O[v
                    G2IO1GroupBox = new RadioGroupBox();
                    G2IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G2IO1ComboBox = new ComboBox();
                    G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                    G2IO1ComboBox.Location = new Point(6, 16);
                    G2IO1ComboBox.Size = new Size(100, G2IO1ComboBox.Height);
                    G2IO1ComboBox.SelectedIndexChanged += new EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                    G2IO1ComboBox.LostFocus += new EventHandler(G2IO1ComboBox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2IO1GroupBox);
                    // Second-mode IO1 lands at (5, 76) inside SecondGroupBox, the same spot as in
                    // the first mode.
                    G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X, G2OKYGroupBox.Location.Y + G2OKYGroupBox.Height + 10);
                    G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height);

                    // The second mode's IO1 panel shares the Io3 flag with the first mode but
                    // lists and selects from "IO1_Page1".
                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G2IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G2IO1ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO1_Page1"))
                        {
                            G2IO1ComboBox.Items.Add(item);
                        }
                        if (G2IO1ComboBox.Items.Count > 0)
                        {
                            //IO1
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO1")
                                {
                                    //IO1_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO1_Page1")
                                        {
                                            if (G2IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G2IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        // With Io3 not an input, IO1 is greyed in both mode boxes, since both
                        // check the same flag.
                        G2IO1GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G2POPGroupBox = new RadioGroupBox();
                    G2POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G2POPCombobox = new ComboBox();
                    G2POPGroupBox.Controls.Add(G2POPCombobox);
                    G2POPCombobox.Location = G2IO1ComboBox.Location;
                    G2POPCombobox.Size = G2IO1ComboBox.Size;
                    G2POPCombobox.SelectedIndexChanged += new EventHandler(G2POPCombobox_SelectedIndexChanged);
                    G2POPCombobox.LostFocus += new EventHandler(G2POPCombobox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2POPGroupBox);
                    // Second-mode POP also lands at (128, 76), now inside SecondGroupBox.
                    G2POPGroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                    G2POPGroupBox.Size = G2IO1GroupBox.Size;

                    // The second mode's POP panel uses the same power-on flags as the first and
                    // reads "POP_Page1".
                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G2POPCombobox.Enabled = true;

                        //RrN{bN
                        G2POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page1"))
                        {
                            G2POPCombobox.Items.Add(item);
                        }
                        if (G2POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {

                                    //POP_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page1")
                                        {
                                            if (G2POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G2POPCombobox.SelectedItem = null;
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
                            G2POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        // POP is greyed in both mode boxes together, since both check the same two
                        // power-on flags.
                        G2POPGroupBox.Enabled = false;
                    }

                    // The second box was created with the first box's size. Reassigning it here
                    // keeps the two equal after the first box was resized.
                    SecondGroupBox.Size = FirstGroupBox.Size;
                    // For these chips the page ends with two mode boxes of 247 by 130, at X 6 and
                    // X 273 on the tab.
                    break;

                // 5  7 ZO[v
                case IcSeries.NY1B007A:
                case IcSeries.NY1B107A:
                case IcSeries.NY1B207A:
                case IcSeries.NY1C007A:
                //// 7v
                case IcSeries.NY1P207A:
                    ///// 1st Mode
                    //t[O[v
                    FirstGroupBox = new RadioGroupBox();
                    // The NY1B007A, NY1B107A, NY1B207A, NY1C007A and NY1P207A chips get two mode
                    // boxes, each with OKY, IO1, IO2 and POP panels.
                    FirstGroupBox.Text = "1st Mode";
                    this.Controls.Add(FirstGroupBox);
                    FirstGroupBox.Location = new Point(6, 15);
                    // For the 5- and 7-group chips, 370 is exactly the row width: IO1 at 5, IO2 at
                    // 128, and POP at 251 ending at 364, plus a 6 px margin. No resize follows for
                    // this case.
                    FirstGroupBox.Size = new Size(370, 130);

                    ///// OKY
                    //t[O[v
                    G1OKYGroupBox = new RadioGroupBox();
                    G1OKYGroupBox.Text = "OKY Sequential Range";

                    //x
                    G1OKYLabel = new Label();
                    G1OKYGroupBox.Controls.Add(G1OKYLabel);
                    G1OKYLabel.AutoSize = true;
                    G1OKYLabel.Text = "Sentence 1 to";
                    G1OKYLabel.Location = new Point(6, 20);

                    //RrN{bN
                    G1OKYCombox = new ComboBox();
                    G1OKYGroupBox.Controls.Add(G1OKYCombox);
                    G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                    G1OKYCombox.Size = new Size(60, G1OKYCombox.Height);
                    G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                    G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1OKYGroupBox);
                    // OKY sits at (5, 20) inside FirstGroupBox, as in the NY1B005A two-mode
                    // layout.
                    G1OKYGroupBox.Location = new Point(5, 20);
                    G1OKYGroupBox.Size = new Size(160, 46);

                    if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                    {
                        //OKY
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY")
                            {
                                //OKY_Page0 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY_Page0")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G1OKYLabel.Enabled = true;
                                            G1OKYCombox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                            G1OKYCombox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G1OKYCombox.Items.Add(count.ToString());
                                            }
                                            if (G1OKYCombox.Items.Count > 0)
                                            {
                                                if (G1OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1OKYCombox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G1OKYCombox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G1OKYLabel.Enabled = false;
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
                        G1OKYGroupBox.Enabled = false;
                    }

                    ///// IO1
                    //t[O[v
                    G1IO1GroupBox = new RadioGroupBox();
                    G1IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G1IO1ComboBox = new ComboBox();
                    G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                    G1IO1ComboBox.Location = new Point(6, 16);
                    G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                    G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                    G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1IO1GroupBox);
                    // IO1 sits at (5, 76) inside FirstGroupBox, under the OKY box.
                    G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X, G1OKYGroupBox.Location.Y + G1OKYGroupBox.Height + 10);
                    G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G1IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G1IO1ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO1_Page0"))
                        {
                            G1IO1ComboBox.Items.Add(item);
                        }
                        if (G1IO1ComboBox.Items.Count > 0)
                        {
                            //IO1
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO1")
                                {
                                    //IO1_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO1_Page0")
                                        {
                                            if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G1IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1IO1GroupBox.Enabled = false;
                    }

                    ///// IO2
                    //t[O[v
                    G1IO2GroupBox = new RadioGroupBox();
                    G1IO2GroupBox.Text = "IO2 Sentence";

                    //RrN{bN X
                    G1IO2ComboBox = new ComboBox();
                    G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                    G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                    G1IO2ComboBox.Size = G1IO1ComboBox.Size;
                    G1IO2ComboBox.SelectedIndexChanged += new EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                    G1IO2ComboBox.LostFocus += new EventHandler(G1IO2ComboBox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1IO2GroupBox);
                    // IO2 lands at 5 + 113 + 10 = 128, Y 76, inside FirstGroupBox.
                    G1IO2GroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                    G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                    if (ProjectData.Settings.Io4.IsInput)
                    {
                        G1IO2ComboBox.Enabled = true;

                        //RrN{bN
                        G1IO2ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO2_Page0"))
                        {
                            G1IO2ComboBox.Items.Add(item);
                        }
                        if (G1IO2ComboBox.Items.Count > 0)
                        {
                            //IO2
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO2")
                                {
                                    //IO2_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO2_Page0")
                                        {
                                            if (G1IO2ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1IO2ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G1IO2ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        // Io4 not being an input greys IO2 here and, further down, in the second
                        // mode box as well.
                        G1IO2GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G1POPGroupBox = new RadioGroupBox();
                    G1POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G1POPCombobox = new ComboBox();
                    G1POPGroupBox.Controls.Add(G1POPCombobox);
                    G1POPCombobox.Location = G1IO1ComboBox.Location;
                    G1POPCombobox.Size = G1IO1ComboBox.Size;
                    G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                    G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1POPGroupBox);
                    G1POPGroupBox.Location = new Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                    G1POPGroupBox.Size = G1IO1GroupBox.Size;

                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G1POPCombobox.Enabled = true;

                        //RrN{bN
                        G1POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                        {
                            G1POPCombobox.Items.Add(item);
                        }
                        if (G1POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {
                                    //POP_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page0")
                                        {
                                            if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G1POPCombobox.SelectedItem = null;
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
                            G1POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1POPGroupBox.Enabled = false;
                    }

                    ///// 2nd Mode
                    //t[O[v
                    SecondGroupBox = new RadioGroupBox();
                    // The first mode's panels end above. Unlike the NY1B005A branch, no resize
                    // follows before the second box is placed.
                    SecondGroupBox.Text = "2nd Mode";
                    // The second mode box is added to the tab after all first-mode panels exist,
                    // so the first box's 370 width is final when this box's X is computed.
                    this.Controls.Add(SecondGroupBox);
                    // The second box sits 20 px right of the first: 6 + 370 + 20 gives X 396.
                    SecondGroupBox.Location = new Point(FirstGroupBox.Location.X + FirstGroupBox.Width + 20, FirstGroupBox.Location.Y);
                    // The copied 370 by 130 size is kept, so the pair spans X 6 to 766 on the tab
                    // with a 20 px gap between the boxes.
                    SecondGroupBox.Size = FirstGroupBox.Size;

                    ///// OKY
                    //t[O[v
                    G2OKYGroupBox = new RadioGroupBox();
                    G2OKYGroupBox.Text = "OKY Sequential Range";

                    //x
                    G2OKYLabel = new Label();
                    G2OKYGroupBox.Controls.Add(G2OKYLabel);
                    G2OKYLabel.AutoSize = true;
                    G2OKYLabel.Text = "Sentence 1 to";
                    G2OKYLabel.Location = new Point(6, 20);

                    //RrN{bN
                    G2OKYCombox = new ComboBox();
                    G2OKYGroupBox.Controls.Add(G2OKYCombox);
                    G2OKYCombox.Location = new Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                    G2OKYCombox.Size = new Size(60, G2OKYCombox.Height);
                    G2OKYCombox.SelectedIndexChanged += new EventHandler(G2OKYCombox_SelectedIndexChanged);
                    G2OKYCombox.LostFocus += new EventHandler(G2OKYCombox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2OKYGroupBox);
                    // Second-mode OKY sits at (5, 20) inside SecondGroupBox, which starts at X
                    // 396.
                    G2OKYGroupBox.Location = new Point(5, 20);
                    G2OKYGroupBox.Size = new Size(160, 46);

                    if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                    {
                        //OKY
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY")
                            {
                                //OKY_Page1 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY_Page1")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G2OKYLabel.Enabled = true;
                                            G2OKYCombox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                            // The second mode counts "OKY_Page1". After this
                                            // branch loads, totalCount holds that count whenever
                                            // this call was reached.
                                            G2OKYCombox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G2OKYCombox.Items.Add(count.ToString());
                                            }
                                            if (G2OKYCombox.Items.Count > 0)
                                            {
                                                if (G2OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G2OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G2OKYCombox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G2OKYCombox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G2OKYLabel.Enabled = false;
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
                        G2OKYGroupBox.Enabled = false;
                    }

                    ///// IO1
                    //t[O[v
                    G2IO1GroupBox = new RadioGroupBox();
                    G2IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G2IO1ComboBox = new ComboBox();
                    G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                    G2IO1ComboBox.Location = new Point(6, 16);
                    G2IO1ComboBox.Size = new Size(100, G2IO1ComboBox.Height);
                    G2IO1ComboBox.SelectedIndexChanged += new EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                    G2IO1ComboBox.LostFocus += new EventHandler(G2IO1ComboBox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2IO1GroupBox);
                    // Second-mode IO1 sits at (5, 76) inside SecondGroupBox.
                    G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X, G2OKYGroupBox.Location.Y + G2OKYGroupBox.Height + 10);
                    G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height);

                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G2IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G2IO1ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO1_Page1"))
                        {
                            G2IO1ComboBox.Items.Add(item);
                        }
                        if (G2IO1ComboBox.Items.Count > 0)
                        {
                            //IO1
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO1")
                                {
                                    //IO1_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO1_Page1")
                                        {
                                            if (G2IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G2IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G2IO1GroupBox.Enabled = false;
                    }

                    ///// IO2
                    //t[O[v
                    G2IO2GroupBox = new RadioGroupBox();
                    G2IO2GroupBox.Text = "IO2 Sentence";

                    //RrN{bN X
                    G2IO2ComboBox = new ComboBox();
                    G2IO2GroupBox.Controls.Add(G2IO2ComboBox);
                    G2IO2ComboBox.Location = G2IO1ComboBox.Location;
                    G2IO2ComboBox.Size = G2IO1ComboBox.Size;
                    G2IO2ComboBox.SelectedIndexChanged += new EventHandler(G2IO2ComboBox_SelectedIndexChanged);
                    G2IO2ComboBox.LostFocus += new EventHandler(G2IO2ComboBox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2IO2GroupBox);
                    G2IO2GroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                    // Second-mode IO2 sits at (128, 76) inside SecondGroupBox.
                    G2IO2GroupBox.Size = G2IO1GroupBox.Size;

                    // The second mode's IO2 panel shares the Io4 flag with the first mode but
                    // reads "IO2_Page1".
                    if (ProjectData.Settings.Io4.IsInput)
                    {
                        G2IO2ComboBox.Enabled = true;

                        //RrN{bN
                        G2IO2ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO2_Page1"))
                        {
                            G2IO2ComboBox.Items.Add(item);
                        }
                        if (G2IO2ComboBox.Items.Count > 0)
                        {
                            //IO2
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO2")
                                {
                                    //IO2_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO2_Page1")
                                        {
                                            if (G2IO2ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2IO2ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G2IO2ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G2IO2GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G2POPGroupBox = new RadioGroupBox();
                    G2POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G2POPCombobox = new ComboBox();
                    G2POPGroupBox.Controls.Add(G2POPCombobox);
                    G2POPCombobox.Location = G2IO1ComboBox.Location;
                    G2POPCombobox.Size = G2IO1ComboBox.Size;
                    G2POPCombobox.SelectedIndexChanged += new EventHandler(G2POPCombobox_SelectedIndexChanged);
                    G2POPCombobox.LostFocus += new EventHandler(G2POPCombobox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2POPGroupBox);
                    // Second-mode POP lands at 128 + 113 + 10 = 251, Y 76, ending at 364 inside
                    // the 370 px box.
                    G2POPGroupBox.Location = new Point(G2IO2GroupBox.Location.X + G2IO2GroupBox.Width + 10, G2IO2GroupBox.Location.Y);
                    G2POPGroupBox.Size = G2IO1GroupBox.Size;
                    
                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G2POPCombobox.Enabled = true;

                        //RrN{bN
                        G2POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page1"))
                        {
                            G2POPCombobox.Items.Add(item);
                        }
                        if (G2POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {

                                    //POP_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page1")
                                        {
                                            if (G2POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G2POPCombobox.SelectedItem = null;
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
                            G2POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        G2POPGroupBox.Enabled = false;
                    }
                    // This ends the two-mode layout for these chips, with eight panels built, four
                    // in each box.
                    break;

                case IcSeries.EV:
                    ///// 1st Mode
                    FirstGroupBox = new RadioGroupBox();
                    // For EV outside normal mode, each mode box gets an OKY2 panel beside OKY, in
                    // addition to the panels of the NY1B007A branch.
                    FirstGroupBox.Text = "1st Mode";
                    this.Controls.Add(FirstGroupBox);
                    FirstGroupBox.Location = new Point(6, 15);
                    // EV keeps the same 370 width. Its OKY/OKY2 row ends at 175 + 160 = 335 and
                    // its IO row ends at 364, so both fit inside.
                    FirstGroupBox.Size = new Size(370, 130);

                    ///// OKY
                    //t[O[v
                    G1OKYGroupBox = new RadioGroupBox();
                    G1OKYGroupBox.Text = "OKY Sequential Range";

                    //x
                    G1OKYLabel = new Label();
                    G1OKYGroupBox.Controls.Add(G1OKYLabel);
                    G1OKYLabel.AutoSize = true;
                    G1OKYLabel.Text = "Sentence 1 to";
                    G1OKYLabel.Location = new Point(6, 20);

                    //RrN{bN
                    G1OKYCombox = new ComboBox();
                    G1OKYGroupBox.Controls.Add(G1OKYCombox);
                    G1OKYCombox.Location = new Point(G1OKYLabel.Location.X + G1OKYLabel.Width, G1OKYLabel.Location.Y - 4);
                    G1OKYCombox.Size = new Size(60, G1OKYCombox.Height);
                    G1OKYCombox.SelectedIndexChanged += new EventHandler(G1OKYCombox_SelectedIndexChanged);
                    G1OKYCombox.LostFocus += new EventHandler(G1OKYCombox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1OKYGroupBox);
                    G1OKYGroupBox.Location = new Point(5, 20);
                    // OKY sits at (5, 20) inside FirstGroupBox, and OKY2 will sit at X 175 beside
                    // it.
                    G1OKYGroupBox.Size = new Size(160, 46);

                    if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                    {
                        //OKY
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY")
                            {
                                //OKY_Page0 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY_Page0")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G1OKYLabel.Enabled = true;
                                            G1OKYCombox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                                            G1OKYCombox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G1OKYCombox.Items.Add(count.ToString());
                                            }
                                            if (G1OKYCombox.Items.Count > 0)
                                            {
                                                if (G1OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1OKYCombox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G1OKYCombox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G1OKYLabel.Enabled = false;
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
                        G1OKYGroupBox.Enabled = false;
                    }


                    ///// OKY2
                    //t[O[v
                    G1OKY2GroupBox = new RadioGroupBox();
                    G1OKY2GroupBox.Text = "OKY2 Sequential Range";

                    //x
                    G1OKY2Label = new Label();
                    G1OKY2GroupBox.Controls.Add(G1OKY2Label);
                    G1OKY2Label.AutoSize = true;
                    G1OKY2Label.Text = "Sentence 1 to";
                    // OKY2's label copies the OKY label's location, and its combo box copies the
                    // OKY combo box's location and size, so both panels show the same inner
                    // layout.
                    G1OKY2Label.Location = G1OKYLabel.Location;

                    //RrN{bN
                    G1OKY2Combox = new ComboBox();
                    G1OKY2GroupBox.Controls.Add(G1OKY2Combox);
                    G1OKY2Combox.Location = G1OKYCombox.Location;
                    G1OKY2Combox.Size = G1OKYCombox.Size;
                    G1OKY2Combox.SelectedIndexChanged += new EventHandler(G1OKY2Combox_SelectedIndexChanged);
                    G1OKY2Combox.LostFocus += new EventHandler(G1OKY2Combox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1OKY2GroupBox);
                    // Inside the mode box OKY2 sits 10 px right of OKY: 5 + 160 + 10 gives X 175.
                    G1OKY2GroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                    // OKY2 has the same 160 by 46 size as OKY, with a 10 px gap between the two
                    // boxes from X 165 to 175.
                    G1OKY2GroupBox.Size = G1OKYGroupBox.Size;

                    if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                    {
                        //OKY2
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY2")
                            {
                                //OKY2_Page0 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY2_Page0")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G1OKY2Label.Enabled = true;
                                            G1OKY2Combox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                                            // In the EV two-mode layout the count calls run in the
                                            // order OKY_Page0, OKY2_Page0, OKY_Page1, OKY2_Page1.
                                            // Each call overwrites totalCount when it is reached,
                                            // so the last one reached decides the final value.
                                            G1OKY2Combox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G1OKY2Combox.Items.Add(count.ToString());
                                            }
                                            if (G1OKY2Combox.Items.Count > 0)
                                            {
                                                if (G1OKY2Combox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G1OKY2Combox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G1OKY2Combox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G1OKY2Combox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G1OKY2Label.Enabled = false;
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
                        G1OKY2GroupBox.Enabled = false;
                    }

                    ///// IO1
                    //t[O[v
                    G1IO1GroupBox = new RadioGroupBox();
                    G1IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G1IO1ComboBox = new ComboBox();
                    G1IO1GroupBox.Controls.Add(G1IO1ComboBox);
                    G1IO1ComboBox.Location = new Point(6, 16);
                    G1IO1ComboBox.Size = new Size(100, G1IO1ComboBox.Height);
                    G1IO1ComboBox.SelectedIndexChanged += new EventHandler(G1IO1ComboBox_SelectedIndexChanged);
                    G1IO1ComboBox.LostFocus += new EventHandler(G1IO1ComboBox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1IO1GroupBox);
                    // IO1 hangs under OKY, not OKY2, at (5, 76) inside FirstGroupBox.
                    G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X, G1OKYGroupBox.Location.Y + G1OKYGroupBox.Height + 10);
                    G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G1IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G1IO1ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO1_Page0"))
                        {
                            G1IO1ComboBox.Items.Add(item);
                        }
                        if (G1IO1ComboBox.Items.Count > 0)
                        {
                            //IO1
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO1")
                                {
                                    //IO1_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO1_Page0")
                                        {
                                            if (G1IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G1IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1IO1GroupBox.Enabled = false;
                    }

                    ///// IO2
                    //t[O[v
                    G1IO2GroupBox = new RadioGroupBox();
                    G1IO2GroupBox.Text = "IO2 Sentence";

                    //RrN{bN X
                    G1IO2ComboBox = new ComboBox();
                    G1IO2GroupBox.Controls.Add(G1IO2ComboBox);
                    G1IO2ComboBox.Location = G1IO1ComboBox.Location;
                    G1IO2ComboBox.Size = G1IO1ComboBox.Size;
                    G1IO2ComboBox.SelectedIndexChanged += new EventHandler(G1IO2ComboBox_SelectedIndexChanged);
                    G1IO2ComboBox.LostFocus += new EventHandler(G1IO2ComboBox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1IO2GroupBox);
                    // IO2 sits at (128, 76) inside FirstGroupBox.
                    G1IO2GroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                    G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                    if (ProjectData.Settings.Io4.IsInput)
                    {
                        G1IO2ComboBox.Enabled = true;

                        //RrN{bN
                        G1IO2ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO2_Page0"))
                        {
                            G1IO2ComboBox.Items.Add(item);
                        }
                        if (G1IO2ComboBox.Items.Count > 0)
                        {
                            //IO2
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO2")
                                {
                                    //IO2_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO2_Page0")
                                        {
                                            if (G1IO2ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1IO2ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G1IO2ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1IO2GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G1POPGroupBox = new RadioGroupBox();
                    G1POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G1POPCombobox = new ComboBox();
                    G1POPGroupBox.Controls.Add(G1POPCombobox);
                    G1POPCombobox.Location = G1IO1ComboBox.Location;
                    G1POPCombobox.Size = G1IO1ComboBox.Size;
                    G1POPCombobox.SelectedIndexChanged += new EventHandler(G1POPCombobox_SelectedIndexChanged);
                    G1POPCombobox.LostFocus += new EventHandler(G1POPCombobox_LostFocus);

                    //t[O[v
                    FirstGroupBox.Controls.Add(G1POPGroupBox);
                    // POP sits at (251, 76), ending at 364 inside the 370 px first mode box.
                    G1POPGroupBox.Location = new Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                    G1POPGroupBox.Size = G1IO1GroupBox.Size;

                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G1POPCombobox.Enabled = true;

                        //RrN{bN
                        G1POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page0"))
                        {
                            G1POPCombobox.Items.Add(item);
                        }
                        if (G1POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {
                                    //POP_Page0 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page0")
                                        {
                                            if (G1POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G1POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G1POPCombobox.SelectedItem = null;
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
                            G1POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        G1POPGroupBox.Enabled = false;
                    }

                    ///// 2nd Mode
                    //t[O[v
                    SecondGroupBox = new RadioGroupBox();
                    SecondGroupBox.Text = "2nd Mode";
                    this.Controls.Add(SecondGroupBox);
                    SecondGroupBox.Location = new Point(FirstGroupBox.Location.X + FirstGroupBox.Width + 20, FirstGroupBox.Location.Y);
                    // The second EV mode box lands at 6 + 370 + 20 = 396 with the same 370 by 130
                    // size, since EV has no resize step.
                    SecondGroupBox.Size = FirstGroupBox.Size;

                    ///// OKY
                    //t[O[v
                    G2OKYGroupBox = new RadioGroupBox();
                    G2OKYGroupBox.Text = "OKY Sequential Range";

                    //x
                    G2OKYLabel = new Label();
                    G2OKYGroupBox.Controls.Add(G2OKYLabel);
                    G2OKYLabel.AutoSize = true;
                    G2OKYLabel.Text = "Sentence 1 to";
                    G2OKYLabel.Location = new Point(6, 20);

                    //RrN{bN
                    G2OKYCombox = new ComboBox();
                    G2OKYGroupBox.Controls.Add(G2OKYCombox);
                    G2OKYCombox.Location = new Point(G2OKYLabel.Location.X + G2OKYLabel.Width, G2OKYLabel.Location.Y - 4);
                    G2OKYCombox.Size = new Size(60, G2OKYCombox.Height);
                    G2OKYCombox.SelectedIndexChanged += new EventHandler(G2OKYCombox_SelectedIndexChanged);
                    G2OKYCombox.LostFocus += new EventHandler(G2OKYCombox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2OKYGroupBox);
                    // Second-mode OKY sits at (5, 20) inside SecondGroupBox.
                    G2OKYGroupBox.Location = new Point(5, 20);
                    G2OKYGroupBox.Size = new Size(160, 46);

                    if (ProjectData.Settings.Oky1OptionInfo.IsInput)
                    {
                        //OKY
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY")
                            {
                                //OKY_Page1 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY_Page1")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G2OKYLabel.Enabled = true;
                                            G2OKYCombox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                                            // The second EV mode lists 1 to the "OKY_Page1" count.
                                            // OKY2 below then reads "OKY2_Page1" and overwrites
                                            // totalCount if it reaches its call.
                                            G2OKYCombox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G2OKYCombox.Items.Add(count.ToString());
                                            }
                                            if (G2OKYCombox.Items.Count > 0)
                                            {
                                                if (G2OKYCombox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G2OKYCombox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G2OKYCombox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G2OKYCombox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G2OKYLabel.Enabled = false;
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
                        G2OKYGroupBox.Enabled = false;
                    }

                    ///// OKY2
                    //t[O[v
                    G2OKY2GroupBox = new RadioGroupBox();
                    G2OKY2GroupBox.Text = "OKY2 Sequential Range";

                    //x
                    G2OKY2Label = new Label();
                    G2OKY2GroupBox.Controls.Add(G2OKY2Label);
                    G2OKY2Label.AutoSize = true;
                    G2OKY2Label.Text = "Sentence 1 to";
                    // The second mode's OKY2 label and combo box copy the positions of the second
                    // mode's OKY controls, not the first mode's. Each box's OKY2 therefore follows
                    // its own OKY label width.
                    G2OKY2Label.Location = G2OKYLabel.Location;

                    //RrN{bN
                    G2OKY2Combox = new ComboBox();
                    G2OKY2GroupBox.Controls.Add(G2OKY2Combox);
                    G2OKY2Combox.Location = G2OKYCombox.Location;
                    G2OKY2Combox.Size = G2OKYCombox.Size;
                    G2OKY2Combox.SelectedIndexChanged += new EventHandler(G2OKY2Combox_SelectedIndexChanged);
                    G2OKY2Combox.LostFocus += new EventHandler(G2OKY2Combox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2OKY2GroupBox);
                    // Second-mode OKY2 lands at 5 + 160 + 10 = 175, Y 20, inside SecondGroupBox.
                    G2OKY2GroupBox.Location = new Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                    G2OKY2GroupBox.Size = G2OKYGroupBox.Size;

                    // The second mode's OKY2 panel shares Oky2OptionInfo with the first mode but
                    // reads the "OKY2_Page1" group.
                    if (ProjectData.Settings.Oky2OptionInfo.IsInput)
                    {
                        //OKY2
                        foreach (IScript script in projectData.Pins)
                        {
                            if (script.Name == "OKY2")
                            {
                                //OKY2_Page1 T{@I
                                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                {
                                    if (sentenceGroup.Name == "OKY2_Page1")
                                    {
                                        //tO
                                        if (sentenceGroup.Sentences.Count > 0)
                                        {
                                            G2OKY2Label.Enabled = true;
                                            G2OKY2Combox.Enabled = true;

                                            //RrN{bNɑΏۂ SJnԍI_A^tĀA
                                            //RrN{bN
                                            totalCount = GetOKYSelectSentencesCount("OKY2_Page1");
                                            // The list runs from "1" to the "OKY2_Page1" count.
                                            // This is the last count call in the EV two-mode
                                            // layout, so when it is reached it sets the final
                                            // totalCount.
                                            G2OKY2Combox.Items.Clear();
                                            for (int count = 1; count <= totalCount; count++)
                                            {
                                                G2OKY2Combox.Items.Add(count.ToString());
                                            }
                                            if (G2OKY2Combox.Items.Count > 0)
                                            {
                                                if (G2OKY2Combox.Items.Contains(sentenceGroup.EndSentenceName))
                                                {
                                                    G2OKY2Combox.SelectedItem = sentenceGroup.EndSentenceName;
                                                }
                                                else
                                                {
                                                    G2OKY2Combox.SelectedItem = null;
                                                }
                                            }
                                            else
                                            {
                                                G2OKY2Combox.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            G2OKY2Label.Enabled = false;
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
                        G2OKY2GroupBox.Enabled = false;
                    }

                    ///// IO1
                    //t[O[v
                    G2IO1GroupBox = new RadioGroupBox();
                    G2IO1GroupBox.Text = "IO1 Sentence";

                    //RrN{bN X
                    G2IO1ComboBox = new ComboBox();
                    G2IO1GroupBox.Controls.Add(G2IO1ComboBox);
                    G2IO1ComboBox.Location = new Point(6, 16);
                    G2IO1ComboBox.Size = new Size(100, G2IO1ComboBox.Height);
                    G2IO1ComboBox.SelectedIndexChanged += new EventHandler(G2IO1ComboBox_SelectedIndexChanged);
                    G2IO1ComboBox.LostFocus += new EventHandler(G2IO1ComboBox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2IO1GroupBox);
                    // Second-mode IO1 sits at (5, 76), under the second mode's OKY box.
                    G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X, G2OKYGroupBox.Location.Y + G2OKYGroupBox.Height + 10);
                    G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height);

                    if (ProjectData.Settings.Io3.IsInput)
                    {
                        G2IO1ComboBox.Enabled = true;

                        //RrN{bN
                        G2IO1ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO1_Page1"))
                        {
                            G2IO1ComboBox.Items.Add(item);
                        }
                        if (G2IO1ComboBox.Items.Count > 0)
                        {
                            //IO1
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO1")
                                {
                                    //IO1_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO1_Page1")
                                        {
                                            if (G2IO1ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2IO1ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G2IO1ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G2IO1GroupBox.Enabled = false;
                    }

                    ///// IO2
                    //t[O[v
                    G2IO2GroupBox = new RadioGroupBox();
                    G2IO2GroupBox.Text = "IO2 Sentence";

                    //RrN{bN X
                    G2IO2ComboBox = new ComboBox();
                    G2IO2GroupBox.Controls.Add(G2IO2ComboBox);
                    G2IO2ComboBox.Location = G2IO1ComboBox.Location;
                    G2IO2ComboBox.Size = G2IO1ComboBox.Size;
                    G2IO2ComboBox.SelectedIndexChanged += new EventHandler(G2IO2ComboBox_SelectedIndexChanged);
                    G2IO2ComboBox.LostFocus += new EventHandler(G2IO2ComboBox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2IO2GroupBox);
                    // Second-mode IO2 sits at (128, 76) inside SecondGroupBox.
                    G2IO2GroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                    G2IO2GroupBox.Size = G2IO1GroupBox.Size;

                    if (ProjectData.Settings.Io4.IsInput)
                    {
                        G2IO2ComboBox.Enabled = true;

                        //RrN{bN
                        G2IO2ComboBox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("IO2_Page1"))
                        {
                            G2IO2ComboBox.Items.Add(item);
                        }
                        if (G2IO2ComboBox.Items.Count > 0)
                        {
                            //IO2
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "IO2")
                                {
                                    //IO2_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "IO2_Page1")
                                        {
                                            if (G2IO2ComboBox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2IO2ComboBox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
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
                            G2IO2ComboBox.Enabled = false;
                        }
                    }
                    else
                    {
                        G2IO2GroupBox.Enabled = false;
                    }

                    ///// POP
                    //t[O[v
                    G2POPGroupBox = new RadioGroupBox();
                    G2POPGroupBox.Text = "POP Sentence";

                    //RrN{bN X
                    G2POPCombobox = new ComboBox();
                    G2POPGroupBox.Controls.Add(G2POPCombobox);
                    G2POPCombobox.Location = G2IO1ComboBox.Location;
                    G2POPCombobox.Size = G2IO1ComboBox.Size;
                    G2POPCombobox.SelectedIndexChanged += new EventHandler(G2POPCombobox_SelectedIndexChanged);
                    G2POPCombobox.LostFocus += new EventHandler(G2POPCombobox_LostFocus);

                    //t[O[v
                    SecondGroupBox.Controls.Add(G2POPGroupBox);
                    // Second-mode POP sits at (251, 76), ending at 364 inside the 370 px second
                    // mode box, which spans X 396 to 766 on the tab.
                    G2POPGroupBox.Location = new Point(G2IO2GroupBox.Location.X + G2IO2GroupBox.Width + 10, G2IO2GroupBox.Location.Y);
                    G2POPGroupBox.Size = G2IO1GroupBox.Size;

                    if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnForOky1)
                    {
                        G2POPCombobox.Enabled = true;

                        //RrN{bN
                        G2POPCombobox.Items.Clear();
                        foreach (string item in GetIOSelectSentencesCount("POP_Page1"))
                        {
                            G2POPCombobox.Items.Add(item);
                        }
                        if (G2POPCombobox.Items.Count > 0)
                        {
                            //POP
                            foreach (IScript script in projectData.Pins)
                            {
                                if (script.Name == "POP")
                                {
                                    //POP_Page1 T{@I
                                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                                    {
                                        if (sentenceGroup.Name == "POP_Page1")
                                        {
                                            if (G2POPCombobox.Items.Contains(sentenceGroup.EndSentenceName))
                                            {
                                                G2POPCombobox.SelectedItem = sentenceGroup.EndSentenceName;
                                            }
                                            else
                                            {
                                                G2POPCombobox.SelectedItem = null;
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
                            G2POPCombobox.Enabled = false;
                        }
                    }
                    else
                    {
                        G2POPGroupBox.Enabled = false;
                    }
                    // This ends the EV two-mode layout, with ten panels in total, five in each
                    // mode box.
                    break;
            }
        }
    }
}
