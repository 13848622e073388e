/*
 * Hosts a sentence table plus rows of combo boxes that map table sentences onto named pins and
 * pages in the loaded project. Handlers prefixed G1 write to the "_Page0" pages and those prefixed
 * G2 to the "_Page1" pages. Each combo-box handler reads the selected item, writes it into
 * projectData.Pins through SetPinSentence, and then refreshes the other kind of combo box.
 * ContentChanged is raised only when SetPinSentence reports a difference. While the shared
 * `changing` flag is true, every SetValue method returns without writing. ReLocateSettings places
 * the group boxes in a strip under the table, choosing which boxes appear from the page Name and
 * the project's IcSeries.
 */
#pragma warning disable 618
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui.SentencesTable;
using Quaneno.NorriTec.Gui.SentenceComboBox;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class SentencesTabPage : TabPage
    {
        /// <summary>
        /// Fills the whole page in OnPaint with the system Control colour, because
        /// OnPaintBackground draws nothing.
        /// </summary>
        private Brush backgroundColor;

        /// <summary>
        /// Recomputed on every read of SimulationSentence, so its value is only as fresh as the
        /// last getter call.
        /// </summary>
        private ISentence simulationSentence;
        /// <summary>
        /// Each read reruns GetSimulationSentence against the Demo combo box and the table. It
        /// returns null when nothing is selected or when no sentence has the matching name.
        /// </summary>
        public ISentence SimulationSentence
        {
            get
            {
                GetSimulationSentence();
                return simulationSentence;
            }
        }
        /// <summary>
        /// Project whose Pins SetPinSentence edits and whose IcName and Io5 mode drive the layout.
        /// While it is null, ReLocateSettings does nothing.
        /// </summary>
        private IProject projectData;

        /// <summary>
        /// Controls for the page-0 set; their handlers write to the "OKY_Page0", "OKY2_Page0",
        /// "IO1_Page0", "IO2_Page0" and "POP_Page0" pages.
        /// </summary>
        private Label G1OKYLabel;
        private Label G1OKY2Label;
        private FastComboBox G1OKYCombox;
        private FastComboBox G1OKY2Combox;
        private FastComboBox G1IO1ComboBox;
        private FastComboBox G1IO2ComboBox;
        private FastComboBox G1POPComboBox;
        private FastComboBox G1DemoComboBox;
        private RadioGroupBox G1OKYGroupBox;
        private RadioGroupBox G1OKY2GroupBox;
        private RadioGroupBox G1IO1GroupBox;
        private RadioGroupBox G1IO2GroupBox;
        private RadioGroupBox G1POPGroupBox;
        private RadioGroupBox G1DemoGroupBox;

        /// <summary>
        /// Controls for the page-1 set; their handlers write to the matching "_Page1" pages.
        /// </summary>
        private Label G2OKYLabel;
        private Label G2OKY2Label;
        private FastComboBox G2OKYCombox;
        private FastComboBox G2OKY2Combox;
        private FastComboBox G2IO1ComboBox;
        private FastComboBox G2IO2ComboBox;
        private FastComboBox G2POPComboBox;
        private FastComboBox G2DemoComboBox;
        private RadioGroupBox G2OKYGroupBox;
        private RadioGroupBox G2OKY2GroupBox;
        private RadioGroupBox G2IO1GroupBox;
        private RadioGroupBox G2IO2GroupBox;
        private RadioGroupBox G2POPGroupBox;
        private RadioGroupBox G2DemoGroupBox;

        /// <summary>
        /// Table created in InitialComponent; it supplies every sentence list that this page reads
        /// and copies into pins.
        /// </summary>
        public SentencesTableControl SentencesTable { get; set; }

        /// <summary>
        /// Write-only property that sets the same caption on both the page-0 and the page-1 OKY
        /// group boxes, skipping either one that has not been created.
        /// </summary>
        public string OKYGroupName
        {
            set
            {
                if (G1OKYGroupBox != null)
                {
                    G1OKYGroupBox.Text = value;
                }

                if (G2OKYGroupBox != null)
                {
                    G2OKYGroupBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Same write-only caption broadcast as OKYGroupName, for the two OKY2 group boxes.
        /// </summary>
        public string OKY2GroupName
        {
            set
            {
                if (G1OKY2GroupBox != null)
                {
                    G1OKY2GroupBox.Text = value;
                }

                if (G2OKY2GroupBox != null)
                {
                    G2OKY2GroupBox.Text = value;
                }
            }
        }

        private int totalCount = 0;
        private int sentencesMax = 0;
        private int editedSentenceCount = -1;
        private int selectSentencesCount = -1;
        private readonly string ny1AOKYPinText = "TG";
        private readonly string ny1BOKYPinText = "OKY";

        private bool limit = false;
        /// <summary>
        /// When true, every G1/G2 SetValue method returns at once, so combo-box changes made while
        /// it is set never reach projectData.
        /// </summary>
        private bool changing = false;

        /// <summary>
        /// Raised with a null EventArgs and this page as sender whenever the table or a pin mapping
        /// changes.
        /// </summary>
        public event EventHandler ContentChanged;
        /// <summary>
        /// Forwards the table's event with the original arguments; only the sender is replaced by
        /// this page.
        /// </summary>
        public event EventHandler<SentencesTableEventArgs> EmptyStepCountChanged;

        /// <summary>
        /// Snapshot of the table's sentences. It is refreshed when the table reports a content
        /// change and again before each Demo lookup.
        /// </summary>
        private List<ISentence> currentSentences = new List<ISentence>();

        /// <summary>
        /// Sets the paint styles before building the child controls.
        /// </summary>
        public SentencesTabPage()
            : base()
        {
            // Together with OptimizedDoubleBuffer and the empty OnPaintBackground, this makes the
            // page paint once per WM_PAINT into a buffer, so resizes do not flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            // Builds the table and hooks its events and the static section update. The combo boxes
            // and group boxes are not created here.
            InitialComponent();
        }

        #region definition

        /// <summary>
        /// The table takes the top of the page; the bottom 58 pixels are left for the group-box
        /// strip laid out by ReLocateSettings.
        /// </summary>
        private void InitialComponent()
        {
            backgroundColor = new SolidBrush(SystemColors.Control);
            // Keeps the inherited font size and only changes the face to Arial.
            this.Font = new Font("Arial", this.Font.Size);

            SentencesTable = new SentencesTableControl();
            SentencesTable.Location = new Point(3, 5);
            // At y=5 with height Height-58, the table ends at Height-53. That leaves a 4-pixel gap
            // above the group boxes placed at Height-49.
            SentencesTable.Size = new Size(this.Width - 6, this.Height - 58);
            SentencesTable.ContentChanged += new EventHandler(sentencesTable_ContentChanged);
            SentencesTable.EmptyStepCountChanged += new EventHandler<SentencesTableEventArgs>(sentencesTable_EmptyStepCountChanged);
            SentencesTable.MuteStepLengthChanged += new EventHandler(sentencesTable_MuteStepLengthChanged);

            this.Controls.Add(SentencesTable);

            // The handler lives on a static event, so it stays attached for as long as
            // ProjectServices holds it, independent of this page's visibility.
            ProjectServices.SectionUpdate += new EventHandler<ProjectEventArgs>(ProjectServices_SectionUpdate);
        }


        /// <summary>
        /// Cancelling Opening keeps any context menu wired to this handler from ever showing.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Skipping the base call avoids a separate background erase; OnPaint fills the background
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // We do nothing here
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills before base.OnPaint so that Paint subscribers draw on top of the filled
            // background.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);

            base.OnPaint(e);
        }

        /// <summary>
        /// Repeats the geometry from InitialComponent and then moves the group boxes.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            SentencesTable.Location = new Point(3, 5);
            SentencesTable.Size = new Size(this.Width - 6, this.Height - 58);
            // Must follow the table resize, because the boxes take their X from
            // SentencesTable.Location.X.
            ReLocateSettings();
            base.OnResize(eventargs);
        }


        /// <summary>
        /// Re-raises ContentChanged from this page without touching any data.
        /// </summary>
        private void sentencesEditor_ContentChanged(object sender, EventArgs e)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Same pass-through as sentencesEditor_ContentChanged.
        /// </summary>
        private void sectionManager_ContentChanged(object sender, EventArgs e)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Reloads the whole page from the project carried by the event.
        /// </summary>
        private void ProjectServices_SentenceUpdate(object sender, ProjectEventArgs e)
        {
            LoadData(e.Project);
        }

        /// <summary>
        /// Reloads only the table data from the project carried by the event.
        /// </summary>
        private void ProjectServices_SectionUpdate(object sender, ProjectEventArgs e)
        {
            LoadSentecesTableData(e.Project);
        }

        /// <summary>
        /// Takes a fresh copy of the table's sentences before RefreshPinsSetting runs. Only after
        /// both steps does it notify listeners, so they see pins that match the table.
        /// </summary>
        private void sentencesTable_ContentChanged(object sender, EventArgs e)
        {
            if (SentencesTable != null)
            {
                currentSentences = SentencesTable.GetCurrentSentences();
            }

            RefreshPinsSetting(projectData);

            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Re-raises only when someone is subscribed; the arguments pass through unchanged.
        /// </summary>
        private void sentencesTable_EmptyStepCountChanged(object sender, SentencesTableEventArgs e)
        {
            if (EmptyStepCountChanged != null)
            {
                EmptyStepCountChanged(this, e);
            }
        }

        /// <summary>
        /// A mute step length change counts as a content change for listeners, with no pin refresh.
        /// </summary>
        private void sentencesTable_MuteStepLengthChanged(object sender, EventArgs e)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Finds the sentence picked in the Demo combo box. The page-0 box wins whenever it is on
        /// this page; the page-1 box is used only when the page-0 box is absent.
        /// </summary>
        private void GetSimulationSentence()
        {
            // Cleared first, so every early return leaves the property null.
            simulationSentence = null;

            if (currentSentences == null)
            {
                return;
            }

            int index = -1;

            // Controls.Contains matters because a combo box can exist without its group box being
            // placed on this page.
            if ((G1DemoGroupBox != null) && (this.Controls.Contains(G1DemoGroupBox)))
            {
                if ((G1DemoComboBox != null) && (G1DemoComboBox.SelectedIndex != -1))
                {
                    index = G1DemoComboBox.SelectedIndex;
                }
            }
            else if ((G2DemoGroupBox != null) && (this.Controls.Contains(G2DemoGroupBox)))
            {
                if ((G2DemoComboBox != null) && (G2DemoComboBox.SelectedIndex != -1))
                {
                    index = G2DemoComboBox.SelectedIndex;
                }
            }

            if (index != -1)
            {
                // Combo index is zero-based while sentence names count from 1. For example,
                // SelectedIndex 2 looks for the sentence named "3".
                index += 1;

                if (SentencesTable != null)
                {
                    // Re-reads the table so that a lookup never uses a snapshot older than the
                    // current edit.
                    currentSentences = SentencesTable.GetCurrentSentences();
                }

                // The first sentence whose Name matches is used; later duplicates are ignored.
                foreach (ISentence sentence in currentSentences)
                {
                    if (sentence.Name == index.ToString())
                    {
                        simulationSentence = sentence;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lays out a strip of 46-pixel-high group boxes under the table. Their X positions are
        /// chained with 10-pixel gaps, and which boxes appear depends on the page Name and the
        /// project's IC series.
        /// </summary>
        private void ReLocateSettings()
        {
            if (projectData == null)
            {
                return;
            }

            // The page Name selects which pin's layout applies. Names matching no case leave every
            // box where it is.
            switch (this.Name)
            {
                case "OKY_Page0":

                    //A
                    if ((projectData.IcName == IcSeries.NY1A003A) ||
                        (projectData.IcName == IcSeries.NY1A103A) ||
                        (projectData.IcName == IcSeries.NY1A003B) ||
                        (projectData.IcName == IcSeries.NY1A103B))
                    {
                        // In the first IC group, only OKY, POP and Demo boxes are laid out, and
                        // the OKY box is the narrow 113-pixel width.
                        if (G1OKYGroupBox != null)
                        {
                            // Y of Height-49 with a height of 46 leaves a 3-pixel bottom margin.
                            G1OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new Size(113, 46);


                            if (G1POPGroupBox != null)
                            {
                                // Each box starts 10 pixels right of the previous one. Here POP
                                // lands at 3+113+10=126 and Demo at 126+113+10=249.
                                G1POPGroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                                G1POPGroupBox.Size = G1OKYGroupBox.Size;

                                G1DemoGroupBox.Location = new Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                                G1DemoGroupBox.Size = G1POPGroupBox.Size;
                            }
                        }
                    }
                    else if ((projectData.IcName == IcSeries.NY1B005A) ||
                             (projectData.IcName == IcSeries.NY1B105A))
                    {
                        // In the second IC group, the OKY box widens to 174 and one IO box follows
                        // it.
                        if (G1OKYGroupBox != null)
                        {
                            G1OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new Size(174, 46);


                            if (G1IO1GroupBox != null)
                            {
                                // IO1 sits at x=3+174+10=187 with a width of 113. POP then lands
                                // at 310 and Demo at 433.
                                G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                                G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                                if (G1POPGroupBox != null)
                                {
                                    G1POPGroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                                    G1POPGroupBox.Size = G1IO1GroupBox.Size;

                                    G1DemoGroupBox.Location = new Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                                    G1DemoGroupBox.Size = G1POPGroupBox.Size;
                                }
                            }
                        }
                    }
                    else if ((projectData.IcName == IcSeries.EV) ||
                             (projectData.IcName == IcSeries.NY1B007A) ||
                             (projectData.IcName == IcSeries.NY1B107A) ||
                             (projectData.IcName == IcSeries.NY1B207A) ||
                             (projectData.IcName == IcSeries.NY1C007A) ||
                             (projectData.IcName == default(IcSeries)))
                    {
                        // The third IC group also covers the enum's default value, so a project
                        // with no IC set gets this five-box layout.
                        if (G1OKYGroupBox != null)
                        {
                            G1OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G1OKYGroupBox.Size = new Size(174, 46);


                            if (G1IO1GroupBox != null)
                            {
                                // Traced positions: OKY at 3 (width 174), IO1 at 187, IO2 at 310,
                                // POP at 433 and Demo at 556, each 113 wide after OKY.
                                G1IO1GroupBox.Location = new Point(G1OKYGroupBox.Location.X + G1OKYGroupBox.Width + 10, G1OKYGroupBox.Location.Y);
                                G1IO1GroupBox.Size = new Size(113, G1OKYGroupBox.Height);

                                if (G1IO2GroupBox != null)
                                {
                                    G1IO2GroupBox.Location = new Point(G1IO1GroupBox.Location.X + G1IO1GroupBox.Width + 10, G1IO1GroupBox.Location.Y);
                                    G1IO2GroupBox.Size = G1IO1GroupBox.Size;

                                    if (G1POPGroupBox != null)
                                    {
                                        G1POPGroupBox.Location = new Point(G1IO2GroupBox.Location.X + G1IO2GroupBox.Width + 10, G1IO2GroupBox.Location.Y);
                                        G1POPGroupBox.Size = G1IO1GroupBox.Size;

                                        G1DemoGroupBox.Location = new Point(G1POPGroupBox.Location.X + G1POPGroupBox.Width + 10, G1POPGroupBox.Location.Y);
                                        G1DemoGroupBox.Size = G1POPGroupBox.Size;
                                    }
                                }
                            }
                        }
                    }

                    break;

                // An OKY2 page gets its strip only for the EV series: a 160-pixel OKY2 box at x=3,
                // then Demo at 173 with a width of 113.
                case "OKY2_Page0":

                    if (projectData.IcName == IcSeries.EV)
                    {
                        if (G1OKY2GroupBox != null)
                        {
                            G1OKY2GroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G1OKY2GroupBox.Size = new Size(160, 46);

                            G1DemoGroupBox.Location = new Point(G1OKY2GroupBox.Location.X + G1OKY2GroupBox.Width + 10, G1OKY2GroupBox.Location.Y);
                            G1DemoGroupBox.Size = new Size(113, G1OKY2GroupBox.Height);
                        }
                    }

                    break;

                case "OKY_Page1":

                    // In normal mode the page-1 boxes are not positioned at all.
                    if (projectData.Settings.Io5.IsNormalMode)
                    {
                        break;
                    }

                    if ((projectData.IcName == IcSeries.NY1B005A) ||
                        (projectData.IcName == IcSeries.NY1B105A))
                    {
                        // Mirrors the second-group page-0 layout, using the G2 controls.
                        if (G2OKYGroupBox != null)
                        {
                            G2OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G2OKYGroupBox.Size = new Size(174, 46);


                            if (G2IO1GroupBox != null)
                            {
                                G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                                G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height);

                                if (G2POPGroupBox != null)
                                {
                                    G2POPGroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                                    G2POPGroupBox.Size = G2IO1GroupBox.Size;

                                    G2DemoGroupBox.Location = new Point(G2POPGroupBox.Location.X + G2POPGroupBox.Width + 10, G2POPGroupBox.Location.Y);
                                    G2DemoGroupBox.Size = G2POPGroupBox.Size;
                                }
                            }
                        }
                    }
                    else if ((projectData.IcName == IcSeries.EV) ||
                             (projectData.IcName == IcSeries.NY1B007A) ||
                             (projectData.IcName == IcSeries.NY1B107A) ||
                             (projectData.IcName == IcSeries.NY1B207A) ||
                             (projectData.IcName == IcSeries.NY1C007A) ||
                             (projectData.IcName == default(IcSeries)))
                    {
                        // Mirrors the third-group page-0 layout, including the default IC value,
                        // using the G2 controls.
                        if (G2OKYGroupBox != null)
                        {
                            G2OKYGroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G2OKYGroupBox.Size = new Size(174, 46);


                            if (G2IO1GroupBox != null)
                            {
                                G2IO1GroupBox.Location = new Point(G2OKYGroupBox.Location.X + G2OKYGroupBox.Width + 10, G2OKYGroupBox.Location.Y);
                                G2IO1GroupBox.Size = new Size(113, G2OKYGroupBox.Height);

                                if (G2IO2GroupBox != null)
                                {
                                    G2IO2GroupBox.Location = new Point(G2IO1GroupBox.Location.X + G2IO1GroupBox.Width + 10, G2IO1GroupBox.Location.Y);
                                    G2IO2GroupBox.Size = G2IO1GroupBox.Size;

                                    if (G2POPGroupBox != null)
                                    {
                                        G2POPGroupBox.Location = new Point(G2IO2GroupBox.Location.X + G2IO2GroupBox.Width + 10, G2IO2GroupBox.Location.Y);
                                        G2POPGroupBox.Size = G2IO1GroupBox.Size;

                                        G2DemoGroupBox.Location = new Point(G2POPGroupBox.Location.X + G2POPGroupBox.Width + 10, G2POPGroupBox.Location.Y);
                                        G2DemoGroupBox.Size = G2POPGroupBox.Size;
                                    }
                                }
                            }
                        }
                    }

                    break;

                case "OKY2_Page1":

                    if (projectData.IcName == IcSeries.EV)
                    {
                        // Combines the EV check with the same normal-mode skip that OKY_Page1
                        // uses.
                        if ((projectData.Settings.Io5.IsNormalMode == false) && (G2OKY2GroupBox != null))
                        {
                            G2OKY2GroupBox.Location = new Point(SentencesTable.Location.X, this.Height - 49);
                            G2OKY2GroupBox.Size = new Size(160, 46);

                            G2DemoGroupBox.Location = new Point(G2OKY2GroupBox.Location.X + G2OKY2GroupBox.Width + 10, G2OKY2GroupBox.Location.Y);
                            G2DemoGroupBox.Size = new Size(113, G2OKY2GroupBox.Height);
                        }
                    }

                    break;

                // Other page names need no strip layout.
                default:
                    break;
            }
        }


        /// <summary>
        /// Writes a start..end sentence range onto a page of a pin, creating the pin or the page
        /// when it is missing. It returns true when anything changed. A start or end of "0" stores
        /// the names but leaves the sentence list untouched.
        /// </summary>
        private bool SetPinSentence(string pinName, string pageName, string startSentenceName, string endSentenceName)
        {
            // pinFound and pageFound let the code after the loop decide whether to create a pin,
            // create a page, or do nothing.
            bool result = false;
            bool pinFound = false;
            bool pageFound = false;

            //更新Pin
            foreach (IScript pin in projectData.Pins)
            {
                // Only the first pin with this name is considered; the break after the page loop
                // stops the search there.
                if (pin.Name == pinName)
                {
                    pinFound = true;


                    //更新Pin下的Page
                    foreach (ISentenceGroup page in pin.SentenceGroup)
                    {
                        if (page.Name == pageName)
                        {
                            pageFound = true;

                            // Compared before overwriting, so the result is true only when the
                            // stored range really differs. Clearing to "0","0" also counts as a
                            // change.
                            if ((page.StartSentenceName != startSentenceName) ||
                                (page.EndSentenceName != endSentenceName))
                            {
                                result = true;
                            }

                            page.StartSentenceName = startSentenceName;
                            page.EndSentenceName = endSentenceName;

                            // "0" marks an empty page. The range names are saved, but the existing
                            // Sentences list stays as it was.
                            if ((startSentenceName == "0") || (endSentenceName == "0"))
                            {
                                break;
                            }

                            // An existing page is refilled with every sentence the table currently
                            // returns, in the table's order, instead of being filtered by the
                            // range.
                            List<ISentence> newSentences = this.SentencesTable.GetCurrentSentences();

                            page.Sentences.Clear();

                            foreach (ISentence s in newSentences)
                            {
                                page.Sentences.Add(s);
                            }

                            break;
                        }
                    }

                    break;
                }
            }

            // A missing pin counts as a change and is created with its single page.
            if (!pinFound)
            {
                result = true;

                //新增Pin
                IScript newPin = new DefaultScript(pinName);
                //新增Pin下的Page
                ISentenceGroup newPage = new DefaultSentenceGroup(pageName);

                newPage.StartSentenceName = startSentenceName;
                newPage.EndSentenceName = endSentenceName;

                //判断是不是有数据
                if ((startSentenceName != "0") && (endSentenceName != "0"))
                {
                    List<ISentence> newSentences = this.SentencesTable.GetCurrentSentences();

                    // The range names must be numeric here; a non-numeric name makes
                    // Convert.ToInt32 throw a FormatException.
                    int numS = Convert.ToInt32(startSentenceName);
                    int numE = Convert.ToInt32(endSentenceName);

                    // Collects one sentence per number. For example, start "1" and end "3" add the
                    // first sentences named "1", "2" and "3", and a missing number is skipped. If
                    // start is greater than end, nothing is added.
                    while (numS <= numE)
                    {
                        string numTxt = numS.ToString();

                        foreach (ISentence newSentence in newSentences)
                        {
                            if (newSentence.Name == numTxt)
                            {
                                newPage.Sentences.Add(newSentence);
                                break;
                            }
                        }

                        numS++;
                    }
                }

                newPin.SentenceGroup.Add(newPage);

                projectData.Pins.Add(newPin);
            }
            else
            {
                // The pin exists but lacks this page, so a new page is built with the same
                // range-filling rules as for a new pin.
                if (!pageFound)
                {
                    result = true;

                    //更新Pin
                    foreach (IScript pin in projectData.Pins)
                    {
                        // Searches the pins again because the first loop did not keep a reference
                        // to the matched pin.
                        if (pin.Name == pinName)
                        {
                            //新增Pin下的Page
                            ISentenceGroup newPage = new DefaultSentenceGroup(pageName);

                            newPage.StartSentenceName = startSentenceName;
                            newPage.EndSentenceName = endSentenceName;

                            if ((startSentenceName != "0") && (endSentenceName != "0"))
                            {
                                List<ISentence> newSentences = this.SentencesTable.GetCurrentSentences();

                                int numS = Convert.ToInt32(startSentenceName);
                                int numE = Convert.ToInt32(endSentenceName);

                                while (numS <= numE)
                                {
                                    string numTxt = numS.ToString();

                                    foreach (ISentence newSentence in newSentences)
                                    {
                                        if (newSentence.Name == numTxt)
                                        {
                                            newPage.Sentences.Add(newSentence);
                                            break;
                                        }
                                    }

                                    numS++;
                                }
                            }

                            pin.SentenceGroup.Add(newPage);

                            break;
                        }
                    }
                }
            }

            // True if the range changed, or if a pin or page was created.
            return result;
        }

        /// <summary>
        /// Maps the page-0 OKY selection to a range starting at sentence "1". An empty selection
        /// clears the page.
        /// </summary>
        private void G1OKYComboBoxSetValue()
        {
            // Returns without writing while the combo box is being filled, or when it was never
            // created.
            if ((changing) || (G1OKYCombox == null))
            {
                return;
            }

            // An empty selection is treated as "0", which SetPinSentence stores as an empty page.
            string strCode = "0";

            if (G1OKYCombox.SelectedItem != null)
            {
                strCode = G1OKYCombox.SelectedItem.ToString();
            }

            bool result = false;

            if (strCode == "0")
            {
                result = SetPinSentence("OKY", "OKY_Page0", "0", "0");
            }
            else
            {
                // A selection of "5" stores the range "1".."5" on OKY_Page0.
                result = SetPinSentence("OKY", "OKY_Page0", "1", strCode);
            }

            if (result == true)
            {
                // An OKY change refreshes the IO boxes; an IO or POP change does the reverse.
                RefreshIOComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }


        /// <summary>
        /// Same range mapping as G1OKYComboBoxSetValue, applied to the OKY2 pin's page 0.
        /// </summary>
        private void G1OKY2ComboBoxSetValue()
        {
            if ((changing) || (G1OKY2Combox == null))
            {
                return;
            }

            string strCode = "0";

            if (G1OKY2Combox.SelectedItem != null)
            {
                strCode = G1OKY2Combox.SelectedItem.ToString();
            }

            // Starts as true, but both branches overwrite it before it is read.
            bool result = true;

            if (strCode == "0")
            {
                result = SetPinSentence("OKY2", "OKY2_Page0", "0", "0");
            }
            else
            {
                result = SetPinSentence("OKY2", "OKY2_Page0", "1", strCode);
            }

            if (result == true)
            {
                // Refreshes the IO boxes, as the OKY handler does.
                RefreshIOComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Stores a single-sentence range (start equals end) taken from the page-0 IO1 selection.
        /// </summary>
        private void G1IO1ComboBoxSetValue()
        {
            if ((changing) || (G1IO1ComboBox == null))
            {
                return;
            }

            string pinName = "";
            string pageName = "";

            // For the first IC group, this box writes to the OKY pin's page 0 instead of the IO1
            // pin.
            if ((projectData.IcName == IcSeries.NY1A003A) ||
                (projectData.IcName == IcSeries.NY1A103A) ||
                (projectData.IcName == IcSeries.NY1A003B) ||
                (projectData.IcName == IcSeries.NY1A103B))
            {
                pinName = "OKY";
                pageName = "OKY_Page0";
            }
            else
            {
                pinName = "IO1";
                pageName = "IO1_Page0";
            }

            string strCode = "0";

            if (G1IO1ComboBox.SelectedItem != null)
            {
                strCode = G1IO1ComboBox.SelectedItem.ToString();
            }

            // A selection of "4" stores "4".."4". An empty selection stores "0".."0", which marks
            // the page empty.
            bool result = SetPinSentence(pinName, pageName, strCode, strCode);

            if (result == true)
            {
                // Refreshes the OKY boxes after an IO-side change.
                RefreshOKYComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }


        /// <summary>
        /// Single-sentence mapping for the IO2 pin's page 0; start and end are the same selected
        /// name.
        /// </summary>
        private void G1IO2ComboBoxSetValue()
        {
            if ((changing) || (G1IO2ComboBox == null))
            {
                return;
            }

            string strCode = "0";

            if (G1IO2ComboBox.SelectedItem != null)
            {
                strCode = G1IO2ComboBox.SelectedItem.ToString();
            }

            bool result = SetPinSentence("IO2", "IO2_Page0", strCode, strCode);

            if (result == true)
            {
                RefreshOKYComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Single-sentence mapping for the POP pin's page 0, followed by an OKY refresh and a
        /// notification.
        /// </summary>
        private void G1POPComboboxSetValue()
        {
            if ((changing) || (G1POPComboBox == null))
            {
                return;
            }

            string strCode = "0";

            if (G1POPComboBox.SelectedItem != null)
            {
                strCode = G1POPComboBox.SelectedItem.ToString();
            }

            bool result = SetPinSentence("POP", "POP_Page0", strCode, strCode);

            if (result == true)
            {
                RefreshOKYComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// SelectedIndexChanged and LostFocus both commit. The second call normally finds no
        /// difference in SetPinSentence, so listeners are told once.
        /// </summary>
        private void G1OKYCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            G1OKYComboBoxSetValue();
        }


        /// <summary>
        /// Commits the selection when focus leaves, covering edits that did not change the index.
        /// </summary>
        private void G1OKYCombox_LostFocus(object sender, EventArgs e)
        {
            G1OKYComboBoxSetValue();
        }

        /// <summary>
        /// Delete clears the OKY page-0 mapping directly, without the OKY SetValue method or a
        /// refresh of the IO boxes.
        /// </summary>
        private void G1OKYCombox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                if (this.G1OKYCombox != null)
                {
                    this.G1OKYCombox.DroppedDown = false;
                    // Closing the drop-down before clearing the item keeps the list from staying
                    // open over an empty selection.
                    this.G1OKYCombox.SelectedItem = null;

                    // Writes "0","0" even when the box was already empty; ContentChanged fires
                    // only if the stored range differed.
                    bool result = SetPinSentence("OKY", "OKY_Page0", "0", "0");

                    if ((result == true) && (this.ContentChanged != null))
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }
        /// <summary>
        /// Commits the OKY2 page-0 selection on index change; repeated commits are absorbed by the
        /// change check.
        /// </summary>
        private void G1OKY2Combox_SelectedIndexChanged(object sender, EventArgs e)
        {
            G1OKY2ComboBoxSetValue();
        }


        /// <summary>
        /// Commits the OKY2 page-0 selection when focus leaves.
        /// </summary>
        private void G1OKY2Combox_LostFocus(object sender, EventArgs e)
        {
            G1OKY2ComboBoxSetValue();
        }

        /// <summary>
        /// Delete closes the drop-down, clears the selection and marks OKY2_Page0 empty.
        /// </summary>
        private void G1OKY2Combox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                if (this.G1OKY2Combox != null)
                {
                    this.G1OKY2Combox.DroppedDown = false;
                    this.G1OKY2Combox.SelectedItem = null;

                    bool result = SetPinSentence("OKY2", "OKY2_Page0", "0", "0");

                    if ((result == true) && (this.ContentChanged != null))
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Commits the page-0 IO1 selection, including the IC-group redirect to the OKY pin.
        /// </summary>
        private void G1IO1ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            G1IO1ComboBoxSetValue();
        }


        private void G1IO1ComboBox_LostFocus(object sender, EventArgs e)
        {
            G1IO1ComboBoxSetValue();
        }

        /// <summary>
        /// Delete always clears the IO1 pin's page 0, whatever the IC group.
        /// </summary>
        private void G1IO1ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                if (this.G1IO1ComboBox != null)
                {
                    this.G1IO1ComboBox.DroppedDown = false;
                    this.G1IO1ComboBox.SelectedItem = null;

                    bool result = SetPinSentence("IO1", "IO1_Page0", "0", "0");

                    if ((result == true) && (this.ContentChanged != null))
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Commits the page-0 IO2 selection on index change.
        /// </summary>
        private void G1IO2ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            G1IO2ComboBoxSetValue();
        }


        private void G1IO2ComboBox_LostFocus(object sender, EventArgs e)
        {
            G1IO2ComboBoxSetValue();
        }

        /// <summary>
        /// Delete closes the drop-down, clears the selection and marks IO2_Page0 empty.
        /// </summary>
        private void G1IO2ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                if (this.G1IO2ComboBox != null)
                {
                    this.G1IO2ComboBox.DroppedDown = false;
                    this.G1IO2ComboBox.SelectedItem = null;

                    bool result = SetPinSentence("IO2", "IO2_Page0", "0", "0");

                    if ((result == true) && (this.ContentChanged != null))
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Commits the page-0 POP selection on index change.
        /// </summary>
        private void G1POPCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            G1POPComboboxSetValue();
        }


        private void G1POPCombobox_LostFocus(object sender, EventArgs e)
        {
            G1POPComboboxSetValue();
        }

        /// <summary>
        /// Delete closes the drop-down, clears the selection and marks POP_Page0 empty.
        /// </summary>
        private void G1POPCombobox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                if (G1POPComboBox != null)
                {
                    this.G1POPComboBox.DroppedDown = false;
                    this.G1POPComboBox.SelectedItem = null;

                    bool result = SetPinSentence("POP", "POP_Page0", "0", "0");

                    if ((result == true) && (this.ContentChanged != null))
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Page-1 copy of the OKY range mapping: a selection "n" stores "1".."n" on OKY_Page1, and
        /// an empty selection stores "0".."0".
        /// </summary>
        private void G2OKYComboBoxSetValue()
        {
            if ((changing) || (G2OKYCombox == null))
            {
                return;
            }

            string strCode = "0";

            if (G2OKYCombox.SelectedItem != null)
            {
                strCode = G2OKYCombox.SelectedItem.ToString();
            }

            bool result = false;

            if (strCode == "0")
            {
                result = SetPinSentence("OKY", "OKY_Page1", "0", "0");
            }
            else
            {
                result = SetPinSentence("OKY", "OKY_Page1", "1", strCode);
            }

            if (result == true)
            {
                RefreshIOComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Page-1 copy of the OKY2 range mapping, writing to OKY2_Page1.
        /// </summary>
        private void G2OKY2ComboBoxSetValue()
        {
            if ((changing) || (G2OKY2Combox == null))
            {
                return;
            }

            string strCode = "0";

            if (G2OKY2Combox.SelectedItem != null)
            {
                strCode = G2OKY2Combox.SelectedItem.ToString();
            }

            bool result = false;

            if (strCode == "0")
            {
                result = SetPinSentence("OKY2", "OKY2_Page1", "0", "0");
            }
            else
            {
                result = SetPinSentence("OKY2", "OKY2_Page1", "1", strCode);
            }

            if (result == true)
            {
                RefreshIOComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Unlike the page-0 IO1 handler, this one always writes to the IO1 pin, whatever the IC
        /// series.
        /// </summary>
        private void G2IO1ComboBoxSetValue()
        {
            if ((changing) || (G2IO1ComboBox == null))
            {
                return;
            }

            string strCode = "0";

            if (G2IO1ComboBox.SelectedItem != null)
            {
                strCode = G2IO1ComboBox.SelectedItem.ToString();
            }

            bool result = SetPinSentence("IO1", "IO1_Page1", strCode, strCode);

            if (result == true)
            {
                RefreshOKYComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Single-sentence mapping for the IO2 pin's page 1.
        /// </summary>
        private void G2IO2ComboBoxSetValue()
        {
            if ((changing) || (G2IO2ComboBox == null))
            {
                return;
            }

            string strCode = "0";

            if (G2IO2ComboBox.SelectedItem != null)
            {
                strCode = G2IO2ComboBox.SelectedItem.ToString();
            }

            bool result = SetPinSentence("IO2", "IO2_Page1", strCode, strCode);

            if (result == true)
            {
                RefreshOKYComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Single-sentence mapping for the POP pin's page 1, followed by an OKY refresh.
        /// </summary>
        private void G2POPComboBoxSetValue()
        {
            if ((changing) || (G2POPComboBox == null))
            {
                return;
            }

            string strCode = "0";

            if (G2POPComboBox.SelectedItem != null)
            {
                strCode = G2POPComboBox.SelectedItem.ToString();
            }

            bool result = SetPinSentence("POP", "POP_Page1", strCode, strCode);

            if (result == true)
            {
                RefreshOKYComboBoxContent();

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Commits the page-1 OKY selection on index change.
        /// </summary>
        private void G2OKYCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            G2OKYComboBoxSetValue();
        }


        /// <summary>
        /// Commits the page-1 OKY selection when focus leaves; the change check in SetPinSentence
        /// suppresses duplicate notifications.
        /// </summary>
        private void G2OKYCombox_LostFocus(object sender, EventArgs e)
        {
            G2OKYComboBoxSetValue();
        }
        #endregion
    }
}
