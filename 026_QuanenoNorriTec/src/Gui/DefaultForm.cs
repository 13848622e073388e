/*
 * Main application window that hosts the menu, three tool strips, a status bar and a tab control
 * for editing project sections, and keeps all of them in step with the project services.
 * Construction builds every control in a fixed order, subscribes to project events, and starts a
 * 500 ms timer whose ticks poll menu and toolbar items for their state and refresh status bar
 * text. The bottom "select information" strip shows start, end, length and signal length in
 * milliseconds. Text typed there is aligned to the chip time base and pushed into the current
 * section editor, and editor events write values back. Tool strip positions are restored on load
 * and saved on close, and the dirty flag drives both the caption asterisk and the save prompt on
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;

using Quaneno.Gui;
using Quaneno.NorriTec.Services;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Settings;
using Quaneno.NorriTec.Commands;
using Quaneno.NorriTec.Commands.Menu;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui.SectionEditor;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Utility;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui
{
    public class DefaultForm : Form
    {
        #region Constant

        /// <summary>
        /// These are ToolStrip names used as keys. LoadToolStripsSettings and SetToolStripSetting
        /// compare a strip's Name against them, ignoring case, to decide which saved location and
        /// parent panel belong to that strip.
        /// </summary>
        private const string fileToolStripName = "file";
        private const string functionsToolStripName = "functions";
        private const string selectInfoToolStripName = "selectInfo";

        #endregion

        #region Private Members

        /// <summary>
        /// Top menu built by CreateMainMenu. UpdateMenu polls it on each timer tick, and
        /// tabManagerControl_MultiChannelBeginEdit searches it by item name.
        /// </summary>
        private MenuStrip TopMenu;

        /// <summary>
        /// Strip for the file and build commands, which also holds the IC body label and combo. Its
        /// position is the reference point when SetToolStripSetting saves the function and
        /// select-info strips.
        /// </summary>
        private ToolStrip toolBar;
        private ToolStrip functionToolBar;
        /// <summary>
        /// Bottom strip whose items the handlers below find by name, using the MenuCommandType
        /// string. Its millisecond fields are written with the "N0" format, so their text can
        /// contain group separators.
        /// </summary>
        private ToolStrip selectInformationToolBar;
        private ToolStripContainer toolStripContainer;

        private StatusBar statusBar;
        /// <summary>
        /// Progress panel inside the status bar. The public progress methods check it for null and
        /// do nothing when it is missing.
        /// </summary>
        private StatusBarProgressPanel statusBarProgressPanel;

        /// <summary>
        /// Polling timer started in InitializeComponent; each 500 ms tick runs DoUpdateDefaultForm.
        /// </summary>
        private Timer updateTimer;

        /// <summary>
        /// Start-screen images shown while no project is open. DoProjectLoaded hides them,
        /// DoProjectClosed shows them again, and DoResize positions them.
        /// </summary>
        private PictureBox logoPictureBox;
        private Label productLabel;
        private PictureBox toolNamePictureBox; 

        /// <summary>
        /// Backing field for IsDirty. Content changes set it to true, and loading or closing a
        /// project resets it to false.
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// Written by UpdataDataRom and read by ChangeIcSeriesHandle, which compares it with the
        /// selected chip's data memory. It stays 0 until the first report arrives.
        /// </summary>
        private long dataRomSize; //数据区域用了的rom容量

        /// <summary>
        /// Delegate with the same signature as UpdataDataRom, used to re-enter that method on the
        /// UI thread through Invoke.
        /// </summary>
        private delegate void UpdateDataRomInfoCallBarck(long dataRomValue, Dictionary<string, long> sectionDataRomSize);
        #endregion

        #region Public Members

        /// <summary>
        /// Returns the tab manager's current tab, so it depends on TabManagerControl having been
        /// created in InitializeComponent.
        /// </summary>
        public TabPage SelectedTabPage
        {
            get { return TabManagerControl.SelectedTab; }
        }

        /// <summary>
        /// Tab control assigned once in CreateTabManager. Other code can read it, but only this
        /// class can replace it.
        /// </summary>
        public TabManagerControl TabManagerControl
        {
            get;
            private set;
        }

        public bool IsDirty
        {
            get { return isDirty; }
            // SetCaption runs on every assignment, even when the value is unchanged. Because of
            // this, resetting the flag to false after a project loads also refreshes the title
            // with the new project path.
            set
            {
                if (isDirty != value)
                {
                    isDirty = value;
                }

                SetCaption();
            }
        }
        #endregion

        #region Constructor

        public DefaultForm()
        {
            // All controls, event subscriptions and the update timer are created here, so the form
            // is fully wired when the constructor returns. The saved tool strip layout is applied
            // later, in OnLoad.
            InitializeComponent();
        }

        #endregion

        #region Publice Methods

        /// <summary>
        /// Forwards to the project services and returns their result. The form reacts to a
        /// successful load through the ProjectLoaded event, which DoProjectLoaded handles.
        /// </summary>
        public bool LoadProject(string filePath)
        {
            return ProjectServices.LoadProject(filePath);
        }

        /// <summary>
        /// Starts the status bar progress display. Does nothing when the progress panel does not
        /// exist.
        /// </summary>
        public void BeginProgress()
        {
            if (statusBarProgressPanel != null)
            {
                statusBarProgressPanel.Begin();
            }
        }

        /// <summary>
        /// Handles a value committed in the start, end or length field, and only when a design tab
        /// is selected. The value is aligned to the chip time base. A start past the end, or an end
        /// before the start, swaps the pair, and end values are capped at the section length. The
        /// resulting range, or a cursor position when the range is empty, is then pushed to the
        /// section editor.
        /// </summary>
        public void ChangeSelectInfoValue(MenuCommandType commandType, float changedValue)
        {
            if (TabManagerControl.SelectedTab is DesignTabPage)
            {
                if (selectInformationToolBar != null)
                {
                    // The typed value after alignment to the time base. All the branches below
                    // work with this aligned value, not the raw input.
                    float changedVaule = ChipSpecification.GetAlignmentTimeBaseValue(changedValue);
                    ToolStripItem start = null;
                    ToolStripItem end = null;
                    ToolStripItem length = null;

                    float startValue = 0;
                    float endValue = 0;
                    //统一处理时基的问题
                    foreach (ToolStripItem item in selectInformationToolBar.Items)
                    {
                        // The loop reads the current contents of all three fields before the
                        // change is applied. Empty or unparsable text is replaced by "0" and
                        // counts as 0. Commas are stripped before parsing because the fields were
                        // written with "N0" group separators.
                        if (string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0)
                        {
                            start = item;
                            float startTime = 0;
                            if (start.Text != string.Empty && float.TryParse(start.Text.Replace(",", ""), out startTime))
                            {
                                startValue = ChipSpecification.GetAlignmentTimeBaseValue(startTime);
                            }
                            else
                            {
                                startValue = 0;
                                start.Text = "0";
                            }
                        }
                        else if (string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                        {
                            end = item;
                            float endTime = 0;
                            if (end.Text != string.Empty && float.TryParse(end.Text.Replace(",", ""), out endTime))
                            {
                                endValue = ChipSpecification.GetAlignmentTimeBaseValue(endTime);
                            }
                            else
                            {
                                endValue = 0;
                                end.Text = "0";
                            }
                        }
                        else if (string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0)
                        {
                            length = item;
                            float lengthTime = 0;
                            if (length.Text != string.Empty && float.TryParse(length.Text.Replace(",", ""), out lengthTime))
                            {
                                ChipSpecification.GetAlignmentTimeBaseValue(lengthTime);
                            }
                            else
                            {
                                // Resetting bad length text to "0" keeps the later float.Parse of
                                // this field from seeing it.
                                length.Text = "0";
                            }
                        }
                    }

                    // Start changed. Suppose alignment leaves the values unchanged and the fields
                    // show start 100 and end 300. Typing 400 moves the old end 300 into start and
                    // puts 400, or the section length if that is smaller, into end, giving length
                    // 100. Typing 200 instead just sets start to 200, and length becomes 100.
                    if (commandType == MenuCommandType.StartMsTime)
                    {
                        if (changedVaule > endValue)
                        {
                            // The old end becomes the new start, so start never ends up past end.
                            start.Text = ChipSpecification.GetRoundValue(endValue).ToString("N0");

                            // The project section with the editor's current section name supplies
                            // the Length that bounds the new end value.
                            Quaneno.Action.Core.ISection currentSec = ProjectServices.GetSection((TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.SectionName);
                            if (changedVaule > currentSec.Length)//对于mute段 显示的结束时间要最大设到sec.length；
                                changedVaule = (float)currentSec.Length;

                            end.Text = ChipSpecification.GetRoundValue(changedVaule).ToString("N0");

                            // startValue and endValue follow the swapped pair, so the editor
                            // receives the same range the fields show.
                            startValue = endValue;
                            endValue = changedVaule;

                        }
                        else
                        {
                            start.Text = ChipSpecification.GetRoundValue(changedVaule).ToString("N0");
                            startValue = changedVaule;
                        }
                        // Length is recomputed from the formatted end and start texts, so it
                        // matches the rounded values on screen rather than the unrounded floats.
                        length.Text = ChipSpecification.GetRoundValue(float.Parse(end.Text.Replace(",", "")) - float.Parse(start.Text.Replace(",", ""))).ToString("N0");
                    }
                    else if (commandType == MenuCommandType.EndMsTime)
                    {
                        // End changed. With start 200, typing 50 as the end moves 50 into start
                        // and 200 into end, giving length 150. Typing 500 sets end to 500, capped
                        // at the section length, and leaves start alone.
                        if (changedVaule < startValue)
                        {
                            start.Text = ChipSpecification.GetRoundValue(changedVaule).ToString("N0");
                            end.Text = ChipSpecification.GetRoundValue(startValue).ToString("N0");
                            endValue = startValue;
                            startValue = changedVaule;
                        }
                        else
                        {
                            Quaneno.Action.Core.ISection currentSec = ProjectServices.GetSection((TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.SectionName);
                            if (changedVaule > currentSec.Length)//对于mute段 显示的结束时间要最大设到sec.length；
                                changedVaule = (float)currentSec.Length;
                            end.Text = ChipSpecification.GetRoundValue(changedVaule).ToString("N0");
                            endValue = changedVaule;
                        }
                        length.Text = ChipSpecification.GetRoundValue(float.Parse(end.Text.Replace(",", "")) - float.Parse(start.Text.Replace(",", ""))).ToString("N0");
                    }
                    else if (commandType == MenuCommandType.LengthMsTime)
                    {
                        length.Text = ChipSpecification.GetRoundValue(changedVaule).ToString("N0");
                        end.Text = ChipSpecification.GetRoundValue(float.Parse(start.Text.Replace(",", "")) + float.Parse(length.Text.Replace(",", ""))).ToString("N0");
                        // The editor's end is the aligned start plus the aligned length. The
                        // displayed end, by contrast, is the sum of the rounded start and length
                        // texts.
                        endValue = ChipSpecification.GetAlignmentTimeBaseValue(startValue) + changedVaule;
                    }

                    // Equal start and end mean an empty range, so the editor gets a cursor
                    // position instead of a selection.
                    if ((TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
                    {
                        if (startValue == endValue)
                            (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.SetCursorLineOffset(startValue);
                        else
                            (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.SetSelectedRange(startValue, endValue);

                    }
                }
            }
        }

        /// <summary>
        /// After a value is committed, keyboard focus cycles round the three time fields: start to
        /// end, end to length, and length back to start. Committing the signal length sends focus
        /// back to the section editor instead.
        /// </summary>
        public void ChangeSelectInfoFocus(MenuCommandType commandType)
        {
            if (TabManagerControl.SelectedTab is DesignTabPage)
            {
                foreach (ToolStripItem item in selectInformationToolBar.Items)
                {
                    if ((commandType == MenuCommandType.StartMsTime && string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                        || (commandType == MenuCommandType.EndMsTime && string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0)
                        || (commandType == MenuCommandType.LengthMsTime && string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0))
                    {
                        (item as ToolStripTextBox).Focus();
                        // Returning at the first match moves focus exactly one step.
                        return;
                    }
                    else if (commandType == MenuCommandType.SignalMsLength)
                    {
                        if ((TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
                        {
                            (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the signal length field and applies it to the section editor, then rewrites
        /// the field from the editor. Text that is empty, not an integer, or below 8 is rejected,
        /// and the field reverts to the editor's current signal length.
        /// </summary>
        public void ChangeSignalLength(string changedValue)
        {
            if (TabManagerControl.SelectedTab is DesignTabPage)
            {
                SectionEditorControl sectionEditor = (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor;
                if (selectInformationToolBar != null)
                {
                    foreach (ToolStripItem item in selectInformationToolBar.Items)
                    {
                        if (string.Compare(item.Name, MenuCommandType.SignalMsLength.ToString(), true) == 0)
                        {
                            int intValue = 0;
                            // Text with a fractional part fails int.TryParse, so it is treated as
                            // invalid and reverted.
                            if (item.Text == string.Empty || !int.TryParse(item.Text.Replace(",", ""), out intValue) || intValue < 8)
                            {
                                item.Text = ChipSpecification.GetRoundValue(sectionEditor.SignalLength).ToString("N0");
                            }
                            else  // 需要考虑mute的情况。
                            {
                                // An accepted value is aligned to the time base first and then
                                // clamped between timebase and maxValue.
                                float newValue = ChipSpecification.GetAlignmentTimeBaseValue(float.Parse(item.Text.Replace(",", "")));
                                float timebase = ChipSpecification.TimeBase;
                                //无mute段的最大限制
                                float maxValue = 1000000.0f;

                                // Mute sections use a lower bound of eight time bases and the
                                // project's maximum mute length as the upper bound. Example: in a
                                // non-mute section, typing 2,000,000 is clamped to 1,000,000.
                                if (sectionEditor.CurrentSection != null && sectionEditor.CurrentSection.IsMute)
                                {
                                    timebase = ChipSpecification.TimeBase * 8;
                                    maxValue = (float)ProjectServices.GetMaxMuteLength();
                                }
                                if (newValue < timebase)
                                {
                                    newValue = timebase;
                                }
                                else if (newValue > maxValue)
                                {
                                    newValue = maxValue;
                                }
                                sectionEditor.SetSignalLength(newValue);
                                // The field is refreshed from the editor's SignalLength rather
                                // than from newValue, so it shows what the editor holds after the
                                // call.
                                item.Text = ChipSpecification.GetRoundValue(sectionEditor.SignalLength).ToString("N0");
                            }
                            // Stops after the first item with the signal length name.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends the status bar progress display. Does nothing when the progress panel does not
        /// exist.
        /// </summary>
        public void EndProgress()
        {
            if (statusBarProgressPanel != null)
            {
                statusBarProgressPanel.Done();
            }
        }

        /// <summary>
        /// Passes the percentage straight to the progress panel; no range check is made here.
        /// </summary>
        public void SetProgressPercentage(int percentage)
        {
            if (statusBarProgressPanel != null)
            {
                statusBarProgressPanel.Percentage = percentage;
            }
        }

        /// <summary>
        /// Records the data ROM usage reported by a build and hands the total and per-section sizes
        /// to the tab manager. When called off the UI thread, it re-invokes itself through Invoke,
        /// which waits for completion, so the fields and controls are always written on the thread
        /// that owns them.
        /// </summary>
        public void UpdataDataRom(long dataRomValue,Dictionary<string,long> sectionDataRomSize)
        {
            if (InvokeRequired)
            {
                UpdateDataRomInfoCallBarck callback = new UpdateDataRomInfoCallBarck(UpdataDataRom);
                Invoke(callback, dataRomValue, sectionDataRomSize);
            }
            else
            {
                // Until the tab manager exists, the report is dropped, and dataRomSize is left
                // unchanged as well.
                if (TabManagerControl != null)
                {
                    dataRomSize = dataRomValue;
                    TabManagerControl.DataRomSize = dataRomValue;
                    TabManagerControl.SectionDataRomSize = sectionDataRomSize;
                }
            }
        }

        //生成自动保存的路径名
        public string GetAutoSavePath()
        {
            // Builds a path in a Temp folder beside the entry executable. The file name comes from
            // the current project's path, or is "Project.prj" when the project has no path yet.
            // Example: a project saved as demo.prj maps to Temp/demo.prj under the executable's
            // folder. The folder is not created here.
            string dir = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string proName = "Project.prj";
            if (ProjectServices.CurrentProject.FilePath != "" && ProjectServices.CurrentProject.FilePath != string.Empty)
            {
                proName = Path.GetFileName(ProjectServices.CurrentProject.FilePath);
            }
            return Path.Combine(dir, "Temp", proName);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Refills the IC body combo on the file strip with every IcSeries name while trying to
        /// keep the previous selection. An old index below the last position is kept, so -1 stays
        /// -1 and nothing is selected. Any other index selects the last entry. Example: with five
        /// names, old index 2 stays 2 and old index 7 becomes 4. Called after the advanced dialog
        /// is accepted.
        /// </summary>
        private void AddIcBodyEvOption()
        {
            //在 F6 option下创建IC Body选项 Q-lights IC
            if (toolBar != null)
            {
                foreach (ToolStripItem item in toolBar.Items)
                {
                    if (string.Compare(item.Name, MenuCommandType.IcBody.ToString(), true) == 0 && item is NoWheelToolstripComboBox)
                    {
                        NoWheelToolstripComboBox cb = item as NoWheelToolstripComboBox;
                        int oldSelectedIndex = cb.SelectedIndex;
                        // Clearing the items resets the combo's selection, which is why the old
                        // index is read first.
                        cb.Items.Clear();
                        cb.Items.AddRange(Enum.GetNames(typeof(IcSeries)));
                        if (oldSelectedIndex < cb.Items.Count - 1)
                            cb.SelectedIndex = oldSelectedIndex;
                        else
                            cb.SelectedIndex = cb.Items.Count - 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Puts a strip into one of the container's four panels, chosen by a parent string such as
        /// "toolStripContainer.Top" and matched ignoring case. SaveToolStripsSettings stores these
        /// same strings. An unrecognised string leaves the strip out of the container altogether.
        /// </summary>
        private void AddToolStrip(ToolStrip toolStrip, string parent)
        {
            if (string.Compare(parent, "toolStripContainer.Top", true) == 0)
            {
                toolStripContainer.TopToolStripPanel.Controls.Add(toolStrip);
            }
            else if (string.Compare(parent, "toolStripContainer.Left", true) == 0)
            {
                toolStripContainer.LeftToolStripPanel.Controls.Add(toolStrip);
            }
            else if (string.Compare(parent, "toolStripContainer.Right", true) == 0)
            {
                toolStripContainer.RightToolStripPanel.Controls.Add(toolStrip);
            }
            else if (string.Compare(parent, "toolStripContainer.Bottom", true) == 0)
            {
                toolStripContainer.BottomToolStripPanel.Controls.Add(toolStrip);
            }
        }

        /// <summary>
        /// Builds the whole window: double-buffered user painting, a white 1138 by 624 form centred
        /// on screen, and an icon from an embedded resource. The tool strip container must be
        /// created first, because the background, tool strips and tab manager are added into its
        /// panels. The menu and status bar go straight onto the form. The layouts suspended while
        /// creating the container and strips are resumed at the end, after every item exists.
        /// Project and section events are subscribed here, and the 500 ms update timer starts.
        /// </summary>
        private void InitializeComponent()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.CacheText, true);
            BackColor = Color.White;
            DesktopBounds = new Rectangle(DesktopLocation.X,DesktopLocation.Y,1138,624);
            Font = new Font("Arial", this.Font.Size, this.Font.Style);
            Icon = new Icon( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.NorriTec.ico"));
            StartPosition = FormStartPosition.CenterScreen;
            this.Resize += new EventHandler(DefaultForm_Resize);

            Controls.Clear();
            CreateToolStripContainer();
            CreateDefaultBackGround();
            CreateToolBar();
            CreateMainMenu();
            CreateStatusBar();
            CreateTabManager();

            updateTimer = new Timer();
            updateTimer.Tick += new EventHandler(DoUpdateDefaultForm);
            updateTimer.Interval = 500;
            updateTimer.Start();

            ProjectServices.ProjectLoaded += new EventHandler<ProjectEventArgs>(DoProjectLoaded);
            ProjectServices.ProjectClosed += new EventHandler<ProjectEventArgs>(DoProjectClosed);
            ProjectServices.IcSeriesChanged += new EventHandler<ProjectEventArgs>(DoIcSeriesChanged);
            ProjectServices.ImmediateBuilded += new EventHandler<RomInfoEventArgs>(DoImmediateBuilded);

            ProjectServices.SectionAdded += new EventHandler<SectionEventArgs>(ProjectServices_SectionCountChanged);
            ProjectServices.SectionRemoved += new EventHandler<SectionEventArgs>(ProjectServices_SectionCountChanged);

            SetCaption();

            toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            toolStripContainer.BottomToolStripPanel.PerformLayout();
            toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            toolStripContainer.TopToolStripPanel.PerformLayout();
            toolStripContainer.ResumeLayout(false);
            toolStripContainer.PerformLayout();
            toolBar.ResumeLayout(false);
            toolBar.PerformLayout();
            functionToolBar.ResumeLayout(false);
            functionToolBar.PerformLayout();
            selectInformationToolBar.ResumeLayout(false);
            selectInformationToolBar.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Handles both section added and section removed. When the project has no sections left,
        /// the four millisecond fields are zeroed and the select-info strip is disabled. Once any
        /// section exists, the strip is enabled again.
        /// </summary>
        void ProjectServices_SectionCountChanged(object sender, SectionEventArgs e)
        {
            if (ProjectServices.CurrentProject.Sections.Count <= 0)
            {
                foreach (ToolStripItem item in selectInformationToolBar.Items)
                {
                    if (string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0)
                    {
                        item.Text = "0";
                    }
                    else if (string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                    {
                        item.Text = "0";
                    }
                    else if (string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0)
                    {
                        item.Text = "0";
                    }
                    else if (string.Compare(item.Name, MenuCommandType.SignalMsLength.ToString(), true) == 0)
                    {
                        item.Text = "0";
                    }
                }
                selectInformationToolBar.Enabled = false;
            }
            else
            {
                selectInformationToolBar.Enabled = true;
            }

        }

        /// <summary>
        /// On resize, keeps the select-info strip 18 pixels from the form's right edge. Skipped
        /// while the form is narrower than the strip.
        /// </summary>
        void DefaultForm_Resize(object sender, EventArgs e)
        {
            if (selectInformationToolBar != null && this.Width > selectInformationToolBar.Width)
            {
                selectInformationToolBar.Location = new Point(this.Width - selectInformationToolBar.Width - 18, selectInformationToolBar.Location.Y);
            }
        }

        /// <summary>
        /// Shows an error when the last reported data ROM size exceeds the data memory of the chip
        /// now selected. Message 102 is filled with the section manager's MaxRomSize text. The
        /// method only shows the message; it changes no data.
        /// </summary>
        private void ChangeIcSeriesHandle()
        {
            if (dataRomSize > ChipSpecification.ChipInfo.Memory.DataSize)
            {
                string[] msgParams = { TabManagerControl.SectionsPage.SectionManager.MaxRomSize };
                string msg = MessageBook.GetMessage(102, msgParams);
                MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads the start-screen images from embedded resources and adds them to the content
        /// panel. The logo is stretched into 630 by 133 pixels and the tool name image into 500 by
        /// 150. DoResize places them, and the project events toggle their visibility.
        /// </summary>
        private void CreateDefaultBackGround()
        {
            //加载logo
            logoPictureBox = new PictureBox();
            logoPictureBox.Size = new Size(630, 133);
            logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            logoPictureBox.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.Dialog.QuanenoFormLogo.PNG"));
            toolStripContainer.ContentPanel.Controls.Add(logoPictureBox);

            //加载q-light的logo
            toolNamePictureBox = new PictureBox();
            toolNamePictureBox.Size = new Size(500, 150);
            toolNamePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            toolNamePictureBox.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.Dialog.Q-Light_Logo.png"));
            toolStripContainer.ContentPanel.Controls.Add(toolNamePictureBox);

            productLabel = new Label();
            productLabel.AutoSize = true;
            productLabel.ForeColor = Color.Blue;
            productLabel.Font = new Font("this.Font.FontFamily", 54, FontStyle.Bold | FontStyle.Italic);
            productLabel.Size = new Size(191, 55);
            productLabel.Text = ApplicationInfo.AssemblyTitle;
        }

        /// <summary>
        /// Creates the container that fills the form and holds every tool strip plus the content
        /// area. Its panel layouts stay suspended until the end of InitializeComponent. Size
        /// changes of the content panel run DoResize, which keeps the tab manager and start screen
        /// fitted.
        /// </summary>
        private void CreateToolStripContainer()
        {
            toolStripContainer = new ToolStripContainer();
            toolStripContainer.BottomToolStripPanel.SuspendLayout();
            toolStripContainer.TopToolStripPanel.SuspendLayout();
            toolStripContainer.SuspendLayout();
            toolStripContainer.Name = "toolStripContainer";
            toolStripContainer.Dock = DockStyle.Fill;
            toolStripContainer.ContentPanel.SizeChanged += new EventHandler(DoResize);
            Controls.Add(toolStripContainer);
        }

        /// <summary>
        /// Creates the tab manager hidden; DoProjectLoaded shows it. Its events feed the handlers
        /// below: content changes mark the form dirty and trigger a build, and location changes
        /// update the time panel. Cursor and selection changes fill the select-info strip, section
        /// changes reload that strip, and multi-channel editing clicks a Functions submenu command.
        /// </summary>
        private void CreateTabManager()
        {
            TabManagerControl = new TabManagerControl();
            TabManagerControl.ItemSize = new Size(TabManagerControl.ItemSize.Width, 23);
            TabManagerControl.Appearance = TabAppearance.FlatButtons;
            TabManagerControl.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold);
            TabManagerControl.Visible = false;
            TabManagerControl.ContentChanged += DoTabManagerControlContentChanged;
            TabManagerControl.CurrentLocationChanged += DoSectionEditorCurrentLocationChanged;
            TabManagerControl.CursorLineOffsetChanged += DoSectionEditorCursorLineOffsetChanged;
            TabManagerControl.SelectedRangeChanged += DoSectionEditorSelectedRangeChanged;

            TabManagerControl.SelectedSectionChanged += DoCurrentSectionChanged;
            TabManagerControl.MultiChannelBeginEdit += tabManagerControl_MultiChannelBeginEdit;
            toolStripContainer.ContentPanel.Controls.Add(TabManagerControl);
        }

        /// <summary>
        /// Builds the top menu from MenuItemFactory, one top-level entry per command group, in the
        /// order they are added. An existing menu is cleared and reused rather than replaced. The
        /// menu is docked at the top of the form, outside the tool strip container.
        /// </summary>
        private void CreateMainMenu()
        {
            //将menu的操作用命令的机制统一起来
            if (TopMenu != null)
            {
                TopMenu.Items.Clear();
            }
            else
            {
                TopMenu = new MenuStrip();
            }

            TopMenu.SuspendLayout();

            TopMenu.Items.Clear();
            TopMenu.Font = this.Font;
            TopMenu.GripStyle = ToolStripGripStyle.Hidden;

            ToolStripItem item = null;

            item = MenuItemFactory.Create(this, MenuCommandType.File);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.Edit);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.View);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.Functions);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.Options);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.SimulationGroup);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.Compiler);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.Tools);
            TopMenu.Items.Add(item);
            item = MenuItemFactory.Create(this, MenuCommandType.Help);
            TopMenu.Items.Add(item);

            TopMenu.Dock = DockStyle.Top;
            this.Controls.Add(TopMenu);
            TopMenu.ResumeLayout();
        }

        /// <summary>
        /// Builds the three tool strips. Every item comes from CreateToolStripItem, so its Name
        /// equals its MenuCommandType string, which is how the rest of the class finds items.
        /// Button items show only their image at 23 by 27 pixels. The IC body label and combo are
        /// created hidden.
        /// </summary>
        private void CreateToolBar()
        {
            //添加toolbar
            toolBar = new ToolStrip();
            toolBar.Name = fileToolStripName;
            toolBar.SuspendLayout();
            toolBar.AutoSize = true;
            toolBar.Font = this.Font;
            toolBar.Dock = DockStyle.None;

            // One list is reused for all three strips and cleared before each group is collected.
            List<ToolStripItem> items = new List<ToolStripItem>();

            items.Clear();
            CreateToolStripItem(MenuCommandType.NewProject, ref items);
            CreateToolStripItem(MenuCommandType.OpenProject, ref items);
            CreateToolStripItem(MenuCommandType.RecentFiles, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Save, ref items);
            CreateToolStripItem(MenuCommandType.SaveAs, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Exit, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Build, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.IcBodyLabel, ref items);
            CreateToolStripItem(MenuCommandType.IcBody, ref items);

            foreach (ToolStripItem item in items)
            {
                //创建toolbar条目
                item.ImageTransparentColor = Color.White;
                item.Padding = new Padding(0, 3, 0, 3);
                // The IcBody item is cast to ToolStripComboBox here, so the factory has to return
                // a combo box for that command type.
                if (string.Compare(MenuCommandType.IcBody.ToString(),item.Name) == 0)
                {
                    (item as ToolStripComboBox).DropDownStyle = ComboBoxStyle.DropDownList;
                    (item as ToolStripComboBox).FlatStyle = FlatStyle.System;
                    item.Font = new Font("Arial", 9, FontStyle.Regular);
                    item.ForeColor=Color.Maroon;
                    item.Size = new Size(90, 15);
                    item.Visible = false;
                }
                else if (string.Compare(MenuCommandType.IcBodyLabel.ToString(), item.Name) == 0)
                {
                    item.Font = new Font(this.Font.FontFamily,this.Font.Size,FontStyle.Bold);
                    item.Padding = new Padding(20, 0, 0, 2);
                    item.Visible = false;
                }
                else if (string.Compare(MenuCommandType.RecentFiles.ToString(), item.Name) == 0)
                {
                    // The recent files item displays neither image nor text and is only 13 pixels
                    // wide, unlike the 23 pixel image buttons.
                    item.DisplayStyle = ToolStripItemDisplayStyle.None;
                    item.Size = new Size(13, 27);
                }
                else 
                {
                    item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    item.Size = new Size(23, 27);
                }
                toolBar.Items.Add(item);
            }

            // The strip is added to the top panel now. LoadToolStripsSettings later empties every
            // panel and re-adds the strips in their saved places.
            toolStripContainer.TopToolStripPanel.Controls.Add(toolBar);

            //add toolbar function
            functionToolBar = new ToolStrip();
            functionToolBar.Name = functionsToolStripName;
            functionToolBar.SuspendLayout();
            functionToolBar.AutoSize = true;
            functionToolBar.Dock = DockStyle.None;

            items.Clear();
            CreateToolStripItem(MenuCommandType.Cut, ref items);
            CreateToolStripItem(MenuCommandType.Copy, ref items);
            CreateToolStripItem(MenuCommandType.Paste, ref items);
            CreateToolStripItem(MenuCommandType.Undo, ref items);
            CreateToolStripItem(MenuCommandType.Redo, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.InsertMode, ref items);
            CreateToolStripItem(MenuCommandType.ReplaceMode, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.SelectMode, ref items);
            CreateToolStripItem(MenuCommandType.EditMode, ref items);

            CreateToolStripItem(MenuCommandType.RomOptimize, ref items);


            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Line, ref items);
            CreateToolStripItem(MenuCommandType.CubicSpline, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.LevelHigh, ref items);
            CreateToolStripItem(MenuCommandType.LevelLow, ref items);
            CreateToolStripItem(MenuCommandType.LevelControl, ref items);
            CreateToolStripItem(MenuCommandType.Ascend, ref items);
            CreateToolStripItem(MenuCommandType.Descend, ref items);
            CreateToolStripItem(MenuCommandType.Flashing, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Invert, ref items);
            CreateToolStripItem(MenuCommandType.Reverse, ref items);
            CreateToolStripItem(MenuCommandType.Offset, ref items);
            CreateToolStripItem(MenuCommandType.Shift, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.Simulation, ref items);
            CreateToolStripItem(MenuCommandType.LoopSimulation, ref items);         

            foreach (ToolStripItem item in items)
            {
                //创建toolbar条目
                item.ImageTransparentColor = Color.White;
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                item.Margin = new Padding(2, 1, 2, 2);
                item.Padding = new Padding(0, 3, 0, 3);
                item.Size = new Size(23, 27);
                functionToolBar.Items.Add(item);
            }
            toolStripContainer.TopToolStripPanel.Controls.Add(functionToolBar);


            // The select-info strip is built the same way and placed in the bottom panel until
            // LoadToolStripsSettings moves it to its saved parent and to the right edge.
            items.Clear();
            selectInformationToolBar = new ToolStrip();
            selectInformationToolBar.SuspendLayout();
            selectInformationToolBar.Name = selectInfoToolStripName;
            selectInformationToolBar.AutoSize = true;
            selectInformationToolBar.Dock = DockStyle.None;
            selectInformationToolBar.Font = this.Font;

            CreateToolStripItem(MenuCommandType.SelectInformation, ref items);
            CreateToolStripItem(MenuCommandType.StartTime, ref items);
            CreateToolStripItem(MenuCommandType.StartMsTime, ref items);
            CreateToolStripItem(MenuCommandType.EndTime, ref items);
            CreateToolStripItem(MenuCommandType.EndMsTime, ref items);
            CreateToolStripItem(MenuCommandType.LengthTime, ref items);
            CreateToolStripItem(MenuCommandType.LengthMsTime, ref items);
            items.Add(new ToolStripSeparator());
            CreateToolStripItem(MenuCommandType.SignalLength, ref items);
            CreateToolStripItem(MenuCommandType.SignalMsLength, ref items);

            foreach (ToolStripItem item in items)
            {
                //创建toolbar条目
                item.Margin = new Padding(2, 3, 2, 3);
                item.Padding = new Padding(0,3,0,3);

                // Caption items such as StartTime are 80 pixels wide. The editable millisecond
                // fields are 50 wide, with a smaller font and a tighter margin. Separators also
                // fall into the 50 pixel branch.
                if (string.Compare(MenuCommandType.SelectInformation.ToString(), item.Name) == 0
                    || string.Compare(MenuCommandType.StartTime.ToString(), item.Name) == 0
                    || string.Compare(MenuCommandType.EndTime.ToString(), item.Name) == 0
                    || string.Compare(MenuCommandType.LengthTime.ToString(), item.Name) == 0
                    || string.Compare(MenuCommandType.SignalLength.ToString(), item.Name) == 0)
                {
                    item.Size = new Size(80, 27);
                }
                else
                {
                    if( string.Compare(MenuCommandType.StartMsTime.ToString(), item.Name) == 0 
                        || string.Compare(MenuCommandType.EndMsTime.ToString(), item.Name) == 0 
                        || string.Compare(MenuCommandType.LengthMsTime.ToString(), item.Name) == 0 
                        || string.Compare(MenuCommandType.SignalMsLength.ToString(), item.Name) == 0)
                    {
                        item.Margin = new Padding(1, 3, 1, 0);
                        item.Font = new Font(this.Font.FontFamily, 8.75f);
                    }
                    item.Size = new Size(50, 27);
                }
                selectInformationToolBar.Items.Add(item);
            }
            toolStripContainer.BottomToolStripPanel.Controls.Add(selectInformationToolBar);
        }

        /// <summary>
        /// Creates one item through ToolBarItemFactory and names it after the command type. That
        /// name is the key this class uses whenever it searches strip items.
        /// </summary>
        private void CreateToolStripItem(MenuCommandType menuCommandType, ref List<ToolStripItem> toolStripItems)
        {
            ToolStripItem item = ToolBarItemFactory.Create(this, menuCommandType);
            item.Name = menuCommandType.ToString();
            toolStripItems.Add(item);
        }

        /// <summary>
        /// Builds the status bar with five panels in this order: a spring panel that takes the
        /// spare width, the 100 pixel progress panel, zoom ratio, edit mode and time.
        /// UpdateStatusBar and the location handler find panels by these Name strings.
        /// </summary>
        private void CreateStatusBar()
        {
            statusBar = new StatusBar();
            statusBar.Dock = DockStyle.Bottom;
            statusBar.SizingGrip = false;
            statusBar.ShowPanels = true;
            statusBar.SuspendLayout();

            StatusBarPanel panel = new StatusBarPanel();
            panel.AutoSize = StatusBarPanelAutoSize.Spring;
            statusBar.Panels.Add(panel);

            //添加statusbarprogress
            statusBarProgressPanel = new StatusBarProgressPanel();
            statusBarProgressPanel.Name = "statusBarProgressPanel";
            statusBarProgressPanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
            statusBarProgressPanel.Width = 100;
            statusBarProgressPanel.Alignment = HorizontalAlignment.Center;
            statusBarProgressPanel.AutoSize = StatusBarPanelAutoSize.None;
            statusBar.Panels.Add(statusBarProgressPanel);

            //添加zooming ratio信息条
            StatusBarPanel zoomRatioPanel = new StatusBarPanel();
            zoomRatioPanel.Name = "zoomingRatioPanel";
            zoomRatioPanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
            zoomRatioPanel.Width = 55;
            zoomRatioPanel.Alignment = HorizontalAlignment.Center;
            zoomRatioPanel.AutoSize = StatusBarPanelAutoSize.None;
            zoomRatioPanel.ToolTipText = "Zoom Ratio";
            statusBar.Panels.Add(zoomRatioPanel);

            //添加编辑模式信息条
            StatusBarPanel modePanel = new StatusBarPanel();
            modePanel.Name = "modePanel";
            modePanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
            modePanel.Width = 55;
            modePanel.Alignment = HorizontalAlignment.Center;
            modePanel.AutoSize = StatusBarPanelAutoSize.None;
            modePanel.ToolTipText = "Edit Tool";
            statusBar.Panels.Add(modePanel);

            //添加时间及电平信息条
            StatusBarPanel timePanel = new StatusBarPanel();
            timePanel.Alignment = HorizontalAlignment.Left;
            timePanel.Name = "timePanel";
            timePanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
            // The time panel starts just wide enough for a sample text plus 15 pixels.
            // DoSectionEditorCurrentLocationChanged widens it when longer text arrives.
            timePanel.Width = Quaneno.NorriTec.Core.Util.GetStringWidth("Time: 0, Level: 0", statusBar.Font) + 15;
            timePanel.AutoSize = StatusBarPanelAutoSize.None;
            timePanel.ToolTipText = "Time";
            statusBar.Panels.Add(timePanel);

            statusBar.ResumeLayout(false);
            // The progress panel paints itself through its own handler, hooked to the status bar's
            // DrawItem event.
            statusBar.DrawItem += statusBarProgressPanel.ParentDrawItemHandler;
            Controls.Add(statusBar);
        }

        /// <summary>
        /// Sets the title to the product name from the entry assembly's product name attribute. It
        /// adds " - " and the project path when a project file is set, and appends "*" while dirty.
        /// Example: product N, path a.prj, dirty gives "N - a.prj*".
        /// </summary>
        private void SetCaption()
        {
            //获取项目的名称
            string productName = (System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(Quaneno.Core.QuanenoProductNameAttribute), true)[0] as Quaneno.Core.QuanenoProductNameAttribute).ProductName;
            if (ProjectServices.CurrentProjectFilePath != string.Empty)
                productName = productName + " - " + ProjectServices.CurrentProjectFilePath;
            if (IsDirty)
                productName = productName + "*";
            this.Text = productName;
        }

        /// <summary>
        /// Runs on every timer tick. It asks each top-level menu item that implements IStatusUpdate
        /// to refresh its own state, and skips the other items.
        /// </summary>
        private void UpdateMenu()
        {
            if (TopMenu != null)
            {
                TopMenu.SuspendLayout();
                foreach (object item in TopMenu.Items)
                {
                    if (item is IStatusUpdate)
                    {
                        (item as IStatusUpdate).UpdateStatus();
                    }
                }
                TopMenu.ResumeLayout();
            }
        }
        /// <summary>
        /// Runs the same polling over the items of all three tool strips. Each strip's layout is
        /// suspended while its items update.
        /// </summary>
        private void UpdateToolbar()
        {
            if (toolBar != null)
            {
                toolBar.SuspendLayout();
                foreach (object item in toolBar.Items)
                {
                    if (item is IStatusUpdate)
                    {
                        (item as IStatusUpdate).UpdateStatus();
                    }
                }
                toolBar.ResumeLayout();
            }
            if (functionToolBar != null)
            {
                functionToolBar.SuspendLayout();
                foreach (object item in functionToolBar.Items)
                {
                    if (item is IStatusUpdate)
                    {
                        (item as IStatusUpdate).UpdateStatus();
                    }
                }
                functionToolBar.ResumeLayout();
            }
            if (selectInformationToolBar != null)
            {
                selectInformationToolBar.SuspendLayout();
                foreach (object item in selectInformationToolBar.Items)
                {
                    if (item is IStatusUpdate)
                    {
                        (item as IStatusUpdate).UpdateStatus();
                    }
                }
                selectInformationToolBar.ResumeLayout();
            }
        }

        /// <summary>
        /// Refreshes the mode and zoom panels from the current section on each tick. The mode panel
        /// shows "Pencil" in edit mode and "Select" otherwise. It stays empty for a section named
        /// "Default", in any case, or when no design tab is selected. The time panel is only
        /// cleared here; otherwise its text comes from the location handler.
        /// </summary>
        private void UpdateStatusBar()
        {
            foreach (StatusBarPanel panel in statusBar.Panels)
            {
                if (string.Compare(panel.Name, "modePanel", true) == 0)
                {
                    if (TabManagerControl != null && TabManagerControl.SelectedTab is DesignTabPage)
                    {
                        DesignTabPage tabPage = TabManagerControl.SelectedTab as DesignTabPage;
                        if (tabPage.SectionEditor.CurrentSection != null && string.Compare(tabPage.SectionEditor.CurrentSection.SectionName, "Default", true) != 0)
                        {
                            if (tabPage.SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit)
                            {
                                panel.Text = "Pencil";
                            }
                            else
                            {
                                panel.Text = "Select";
                            }
                        }
                        else
                            panel.Text = string.Empty;
                    }
                    else
                        panel.Text = string.Empty;
                }
                else if (string.Compare(panel.Name, "zoomingRatioPanel", true) == 0)
                {
                    // Zoom is shown as "1:" followed by the section's ZoomRatio, so a ratio of 4
                    // displays "1:4".
                    if (TabManagerControl != null && TabManagerControl.Visible && (TabManagerControl.SelectedTab is DesignTabPage) && (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null)
                    {
                        panel.Text = string.Format("1:{0}", (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.ZoomRatio);
                    }
                    else
                        panel.Text = string.Empty;
                }
                else if (string.Compare(panel.Name, "timePanel", true) == 0)
                {
                    if (!(TabManagerControl != null && TabManagerControl.Visible && (TabManagerControl.SelectedTab is DesignTabPage) && (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null))
                    {
                        panel.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the select-info fields from the editor's current state and syncs the IC body
        /// combo with the chip. With a selection, start and end show its bounds and length shows
        /// their difference. Without one, start and end both show the cursor offset and length is
        /// 0. Without a design tab, all four fields read "0". Called after a project loads or
        /// closes, the section changes, or the IC series changes.
        /// </summary>
        private void InitializeToolbar()
        {
            //初始化为默认值
            if (TabManagerControl != null && TabManagerControl.SelectedTab is DesignTabPage)
            {
                // section is null when the editor has no current section, and the time fields then
                // read 0.
                ActionWindow.ActionWindowControl section = (TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection;
                if (selectInformationToolBar != null)
                {
                    foreach (ToolStripItem item in selectInformationToolBar.Items)
                    {
                        if (string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0)
                        {
                            if (section != null)
                            {
                                if (section.HasSelectedRange)
                                {
                                    item.Text = ChipSpecification.GetRoundValue(section.SelectedRange.Start).ToString("N0");
                                }
                                else
                                {
                                    item.Text = ChipSpecification.GetRoundValue(section.CursorLineOffset).ToString("N0");
                                }
                            }
                            else
                            {
                                item.Text = "0";
                            }
                        }
                        else if (string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                        {
                            if (section != null)
                            {
                                if (section.HasSelectedRange)
                                {
                                    item.Text = ChipSpecification.GetRoundValue(section.SelectedRange.End).ToString("N0");
                                }
                                else
                                {
                                    item.Text = ChipSpecification.GetRoundValue(section.CursorLineOffset).ToString("N0");
                                }
                            }
                            else
                            {
                                item.Text = "0";
                            }
                        }
                        else if (string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0)
                        {
                            if (section != null && section.HasSelectedRange)
                            {
                                item.Text = ChipSpecification.GetRoundValue(section.SelectedRange.End - section.SelectedRange.Start).ToString("N0");
                            }
                            else
                            {
                                item.Text = "0";
                            }
                        }
                        else if (string.Compare(item.Name, MenuCommandType.SignalMsLength.ToString(), true) == 0)
                        {
                            if ((TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
                            {
                                item.Text = ChipSpecification.GetRoundValue((TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.SignalLength).ToString("N0");
                            }
                            else
                            {
                                item.Text = "0";
                            }
                        }
                    }
                }
            }
            else
            {
                if (selectInformationToolBar != null)
                {
                    foreach (ToolStripItem item in selectInformationToolBar.Items)
                    {
                        if (string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0)
                        {
                            item.Text = "0";
                        }
                        else if (string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                        {
                            item.Text = "0";
                        }
                        else if (string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0)
                        {
                            item.Text = "0";
                        }
                        else if (string.Compare(item.Name, MenuCommandType.SignalMsLength.ToString(), true) == 0)
                        {
                            item.Text = "0";
                        }
                    }
                }
            }

            if (toolBar != null)
            {
                foreach (ToolStripItem item in toolBar.Items)
                {
                    // The chip name's numeric value is used directly as the combo index. This
                    // relies on the combo listing its entries in that value order.
                    if (string.Compare(item.Name, MenuCommandType.IcBody.ToString(), true) == 0 && ((NoWheelToolstripComboBox)item).SelectedIndex != (int)ChipSpecification.ChipInfo.Name)
                    {
                        (item as NoWheelToolstripComboBox).SelectedIndex = (int)ChipSpecification.ChipInfo.Name;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the saved layout of the three tool strips, and runs from OnLoad. All four
        /// panels are emptied first. The file and function strips get their saved locations, and
        /// the select-info strip is placed 18 pixels from the form's right edge. The strips are
        /// sorted with ToolStripCompare, so they are added to their saved parent panels in that
        /// order.
        /// </summary>
        private void LoadToolStripsSettings()
        {
            if (toolStripContainer != null)
            {
                toolStripContainer.TopToolStripPanel.Controls.Clear();
                toolStripContainer.LeftToolStripPanel.Controls.Clear();
                toolStripContainer.RightToolStripPanel.Controls.Clear();
                toolStripContainer.BottomToolStripPanel.Controls.Clear();
            }

            List<ToolStrip> toolstrips = new List<ToolStrip>();
            toolBar.Location = ToolStrips.Default.FileToolStripLocation;
            toolstrips.Add(toolBar);
            functionToolBar.Location = ToolStrips.Default.FunctionToolStripLocation;
            toolstrips.Add(functionToolBar);
                selectInformationToolBar.Location = new Point(this.Width - selectInformationToolBar.Width-18, selectInformationToolBar.Location.Y);
                toolstrips.Add(selectInformationToolBar);
                
            
            toolstrips.Sort(new ToolStripCompare());
        
            foreach (ToolStrip toolStrip in toolstrips)
            {
                if (string.Compare(toolStrip.Name, fileToolStripName, true) == 0)
                {
                    AddToolStrip(toolStrip, ToolStrips.Default.FileToolStripParent);
                }
                else if (string.Compare(toolStrip.Name, functionsToolStripName, true) == 0)
                {
                    AddToolStrip(toolStrip, ToolStrips.Default.FunctionToolStripParent);
                }
                else if (string.Compare(toolStrip.Name, selectInfoToolStripName, true) == 0)
                {
                    AddToolStrip(toolStrip, ToolStrips.Default.SelectInfoParent);
                }
            }
        }

        /// <summary>
        /// Records the location and parent panel of every ToolStrip in each of the container's four
        /// panels, then persists the settings. OnClosing calls it once the close is going ahead.
        /// </summary>
        private void SaveToolStripsSettings()
        {
            foreach (object toolStrip in toolStripContainer.TopToolStripPanel.Controls)
                if (toolStrip is ToolStrip)
                    SetToolStripSetting(toolStrip as ToolStrip, "toolStripContainer.Top");

            foreach (object toolStrip in toolStripContainer.LeftToolStripPanel.Controls)
                if (toolStrip is ToolStrip)
                    SetToolStripSetting(toolStrip as ToolStrip, "toolStripContainer.Left");

            foreach (object toolStrip in toolStripContainer.RightToolStripPanel.Controls)
                if (toolStrip is ToolStrip)
                    SetToolStripSetting(toolStrip as ToolStrip, "toolStripContainer.Right");

            foreach (object toolStrip in toolStripContainer.BottomToolStripPanel.Controls)
                if (toolStrip is ToolStrip)
                    SetToolStripSetting(toolStrip as ToolStrip, "toolStripContainer.Bottom");

            ToolStrips.Default.Save();
        }

        /// <summary>
        /// Stores one strip's location and parent string under the settings that match its name.
        /// When the function or select-info strip shares the file strip's row and starts exactly at
        /// its right edge, the saved X is the file strip's X plus 187 rather than the actual X.
        /// Example: a file strip at (3, 0) that is 200 wide, with the function strip at (203, 0),
        /// saves (190, 0).
        /// </summary>
        private void SetToolStripSetting(ToolStrip toolStrip, string parent)
        {
            if (string.Compare(toolStrip.Name, fileToolStripName, true) == 0)
            {
                ToolStrips.Default.FileToolStripLocation = toolStrip.Location;
                ToolStrips.Default.FileToolStripParent = parent;
            }
            else if (string.Compare(toolStrip.Name, functionsToolStripName, true) == 0)
            {
                if (toolBar.Location.Y == toolStrip.Location.Y && toolBar.Location.X + toolBar.Size.Width == toolStrip.Location.X)
                {
                    ToolStrips.Default.FunctionToolStripLocation = new Point(toolBar.Location.X + 187, toolStrip.Location.Y);
                }
                else
                {
                    ToolStrips.Default.FunctionToolStripLocation = toolStrip.Location;
                }
                ToolStrips.Default.FunctionToolStripParent = parent;
            }
            else if (string.Compare(toolStrip.Name, selectInfoToolStripName, true) == 0)
            {
                if (toolBar.Location.Y == toolStrip.Location.Y && toolBar.Location.X + toolBar.Size.Width == toolStrip.Location.X)
                {
                    ToolStrips.Default.SelectInfoLocation = new Point(toolBar.Location.X + 187, toolStrip.Location.Y);
                }
                else
                {
                    ToolStrips.Default.SelectInfoLocation = toolStrip.Location;
                }
                ToolStrips.Default.SelectInfoParent = parent;
            }
            
        }

        /// <summary>
        /// When the IC series changes, the toolbar fields and combo are refreshed first. The
        /// existing ROM usage is then checked against the new chip's data memory.
        /// </summary>
        private void DoIcSeriesChanged(object sender, ProjectEventArgs e)
        {
            InitializeToolbar();
            ChangeIcSeriesHandle();
        }

        /// <summary>
        /// Build results reach the form through this event. UpdataDataRom takes care of switching
        /// to the UI thread.
        /// </summary>
        private void DoImmediateBuilded(object sender, RomInfoEventArgs e)
        {
            UpdataDataRom(e.DataRomSize, e.SectionDataRomSize); 
        }

        /// <summary>
        /// Lays out the content panel. The tab manager fills it, and the product label is centred
        /// 40 pixels below the middle. The logo sits 30 pixels above the label, and the tool name
        /// image directly below the logo. Example: a 1000 pixel wide panel puts the 630 pixel logo
        /// at X 185 and the 500 pixel image at X 250.
        /// </summary>
        private void DoResize(object sender, EventArgs e)
        {
            if (toolStripContainer.ContentPanel != null)
            {
                if (TabManagerControl != null)
                {
                    TabManagerControl.Location = new Point(0, 0);
                    TabManagerControl.Size = new Size(toolStripContainer.ContentPanel.Width, toolStripContainer.ContentPanel.Height);
                 }

                 if (productLabel != null && toolStripContainer != null)
                    productLabel.Location = new Point((toolStripContainer.ContentPanel.Width - productLabel.Width) / 2, (toolStripContainer.ContentPanel.Height - productLabel.Height) / 2 + 40);

                 if (logoPictureBox != null && toolStripContainer != null)
                    logoPictureBox.Location = new Point((toolStripContainer.ContentPanel.Width - logoPictureBox.Width) / 2, productLabel.Location.Y - logoPictureBox.Height - 30);

                 if (toolNamePictureBox != null && toolStripContainer != null)
                {
                    toolNamePictureBox.Location = new Point((toolStripContainer.ContentPanel.Width - toolNamePictureBox.Width) / 2, logoPictureBox.Location.Y + logoPictureBox.Height);
                }
            }
        }

        /// <summary>
        /// Switches from the start screen to the editor. The start screen is hidden and the tab
        /// manager shown. The dirty flag is then cleared, which also refreshes the caption, and the
        /// toolbar fields are reloaded.
        /// </summary>
        private void DoProjectLoaded(object sender, ProjectEventArgs e)
        {
            //把背景和相关logo信息去掉
            if (logoPictureBox != null)
                logoPictureBox.Visible = false;
            if (productLabel != null)
                productLabel.Visible = false;
            if (toolNamePictureBox != null)
                toolNamePictureBox.Visible = false;

            //如果载入了project显示tabmanagercontrol
            if (TabManagerControl != null)
            {
                TabManagerControl.Visible = true;
            }

            //初始化设置，表示还没有修改。
            IsDirty = false;
            InitializeToolbar();
        }

        /// <summary>
        /// Reverses DoProjectLoaded. It hides the tab manager and brings back the start screen. It
        /// then clears the dirty flag and zeroes the toolbar fields, since no design tab is
        /// selected.
        /// </summary>
        private void DoProjectClosed(object sender, ProjectEventArgs e)
        {
            //关掉tabmanagercontrol
            if (TabManagerControl != null)
            {
                TabManagerControl.Visible = false;
            }

            //显示default form的logo信息                                     
            if (logoPictureBox != null)
                logoPictureBox.Visible = true;
            if (productLabel != null)
                productLabel.Visible = true;
            if (toolNamePictureBox != null)
                toolNamePictureBox.Visible = true;

            //项目被关闭后，操作状态又回到初始化状态
            IsDirty = false;
            InitializeToolbar();
        }

        /// <summary>
        /// Timer tick every 500 ms that refreshes the menu, then the tool strips, then the status
        /// bar.
        /// </summary>
        private void DoUpdateDefaultForm(object sender, EventArgs e)
        {
            UpdateMenu();
            UpdateToolbar();
            UpdateStatusBar();
        }

        /// <summary>
        /// The tab manager switched sections, so the select-info fields are reloaded for the new
        /// one.
        /// </summary>
        private void DoCurrentSectionChanged(object sender, EventArgs e)
        {
            InitializeToolbar();
        }

        /// <summary>
        /// When the tab manager reports that multi-channel editing is starting, this finds the
        /// "Functions" top menu and clicks its "QColor" item as if the user had picked it. The
        /// search ends quietly if Functions is not a MenuCommand or has no such item.
        /// </summary>
        void tabManagerControl_MultiChannelBeginEdit(object sender, EventArgs e)
        {
            foreach (ToolStripItem menuItem in TopMenu.Items)
            {
                if (menuItem.Name == "Functions")
                {
                    if (!(menuItem is MenuCommand))
                        break;
                    foreach (ToolStripItem item in (menuItem as MenuCommand).DropDownItems)
                    {
                        if (item.Name == "QColor")
                        {
                            item.PerformClick();
                            return;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// A cursor placement replaces any selection display: start and end both show the rounded
        /// cursor offset, and length shows 0.
        /// </summary>
        private void DoSectionEditorCursorLineOffsetChanged(object sender, SectionEditorEventArgs e)
        {
            if (selectInformationToolBar != null)
            {
                foreach (ToolStripItem item in selectInformationToolBar.Items)
                {
                    if (string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0 || string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                    {
                        item.Text = ChipSpecification.GetRoundValue(e.CursorLineOffset).ToString("N0");
                    }
                    else if (string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0) 
                    {
                        item.Text = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Writes the pointer location into the time panel as milliseconds and level. A value of -1
        /// in either coordinate shows zeros. The panel is widened to the text width plus 10 when
        /// the text does not fit within its width minus 10, and it is never narrowed here. Example:
        /// a 150 pixel panel receiving 160 pixel text becomes 170 wide.
        /// </summary>
        private void DoSectionEditorCurrentLocationChanged(object sender, SectionEditorEventArgs e)
        {
            foreach (StatusBarPanel panel in statusBar.Panels)
            {
                if (string.Compare(panel.Name, "timePanel", true) == 0)
                {
                    if (e.CurrentLocation.Abscissa == -1 || e.CurrentLocation.Ordinate == -1)
                    {
                        panel.Text = "Time (ms): 0, Level: 0";
                        break;
                    }

                    string text = string.Format("Time (ms): {0}, Level: {1}", ChipSpecification.GetRoundValue(e.CurrentLocation.Abscissa),
                        ChipSpecification.GetRoundValue(e.CurrentLocation.Ordinate));

                    int width = Quaneno.NorriTec.Core.Util.GetStringWidth(text, statusBar.Font);
                    if (width > panel.Width - 10)
                    {
                        panel.Width = width + 10;
                    }
                    panel.Text = text;
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the new selection bounds, rounded. Length is computed from the rounded start and
        /// end captured earlier in the same loop. That only works because CreateToolBar adds the
        /// Start and End items before the Length item.
        /// </summary>
        private void DoSectionEditorSelectedRangeChanged(object sender, SectionEditorEventArgs e)
        {
            if (selectInformationToolBar != null)
            {
                int start = 0;
                int end = 0;
                foreach (ToolStripItem item in selectInformationToolBar.Items)
                {
                    if (string.Compare(item.Name, MenuCommandType.StartMsTime.ToString(), true) == 0)
                    {
                        start = ChipSpecification.GetRoundValue( e.SelectedRange.Start);
                        item.Text = start.ToString("N0");
                    }
                    else if (string.Compare(item.Name, MenuCommandType.EndMsTime.ToString(), true) == 0)
                    {
                        end = ChipSpecification.GetRoundValue(e.SelectedRange.End);
                        item.Text = end.ToString("N0");
                    }
                    else if (string.Compare(item.Name, MenuCommandType.LengthMsTime.ToString(), true) == 0)
                    {
                        item.Text = (end - start).ToString("N0");
                    }
                }

                // Repaints the strip at once so the new values show.
                selectInformationToolBar.Refresh();
            }
        }

        /// <summary>
        /// Any content change marks the project dirty. Only changes coming from a design tab
        /// trigger an immediate build, whose ROM report comes back through DoImmediateBuilded. Any
        /// exception from the build is caught and ignored, so editing carries on.
        /// </summary>
        private void DoTabManagerControlContentChanged(object sender, EventArgs e)
        {
            IsDirty = true;
            //只要进行了绘图，就构建项目
            try
            {
                if (sender is DesignTabPage)
                {
                    ProjectServices.ImmediateBuild();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// When the project is dirty, closing asks with message 3 and Yes, No and Cancel buttons.
        /// Yes runs SaveCommand and then closes, and No closes without saving. Cancel, or any other
        /// result, stops the close and returns before the tool strip layout is saved. Every close
        /// that goes ahead saves the layout.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (IsDirty)
            {
                string message = MessageBook.GetMessage(3);
                DialogResult result = MessageBoxEx.Show(FormSingleton.MainForm, message, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    new SaveCommand().Run();
                }
                else if (result != DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            SaveToolStripsSettings();
        }

        /// <summary>
        /// The layout is restored before base.OnLoad raises Load, so Load handlers already see the
        /// strips in their saved places.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            LoadToolStripsSettings();
            base.OnLoad(e);
        }

        /// <summary>
        /// Ctrl+Shift+Alt+Y, with all three modifiers required, opens AdvanceDialog. On OK, it sets
        /// EnEngineerVersion in ProjectServices, opens the tab manager's internal page, and refills
        /// the IC body combo. The keystroke is then passed to the base class in every case, so
        /// normal command key processing still happens.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData & Keys.Shift) == Keys.Shift && (keyData & Keys.Control) == Keys.Control && (keyData & Keys.Alt) == Keys.Alt && (keyData & Keys.KeyCode) == Keys.Y)
            {
                Gui.Dialog.AdvanceDialog ad = new Gui.Dialog.AdvanceDialog();
                if (ad.ShowDialog() == DialogResult.OK)
                {
                    ProjectServices.EnEngineerVersion = true;
                    if (TabManagerControl != null)
                        TabManagerControl.OpenInternalPage();
                    AddIcBodyEvOption();
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
    }
}
