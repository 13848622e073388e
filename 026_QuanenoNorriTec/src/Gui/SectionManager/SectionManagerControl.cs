using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using Quaneno.NorriTec.Commands.Menu;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.ExceptionHandle;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.SectionManager;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.SectionManager
{
    public class SectionManagerControl : Panel
    {
        #region - Event Definitions -

        /// <summary>
        /// This event is invoked if selected item changed.
        /// </summary>
        public event EventHandler<SectionManagerEventArgs> SelectedItemChaneged;

        /// <summary>
        /// This event is invoked after current sentence changed.
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// This event is invoked if selected section's name or length changed.
        /// </summary>
        public event EventHandler<SectionManagerEventArgs> SectionPropertiesChanged;

        #endregion

        #region - Fields -

        /// <summary>
        /// True sort increment, false sort decrement.
        /// </summary>
        private bool changSortIcon = true;

        /// <summary>
        /// To keep count of the new section number.
        /// </summary>
        private int sectionCount = 1;

        /// <summary>
        /// To keep count of mute section number.
        /// </summary>
        private int muteCount = 1;

        /// <summary>
        /// String color.
        /// </summary>
        private readonly Brush stringColor = new SolidBrush(Color.Black);

        /// <summary>
        /// Error string color.
        /// </summary>
        private readonly Brush errorStringColor = new SolidBrush(Color.Red);

        /// <summary>
        /// SectionManagerControl background color.
        /// </summary>
        private readonly Brush backgroundColor;

        /// <summary>
        /// SectionManagerControl border color.
        /// </summary>
        private readonly Pen borderColor;

        /// <summary>
        /// Record added and removed sections.
        /// </summary>
        private readonly UndoManager actionRecorder = new UndoManager(Int32.MaxValue);

        /// <summary>
        /// Current selected sentence.
        /// </summary>
        private ISentence currentSentence;

        /// <summary>
        /// Section item collection.
        /// </summary>
        private readonly SectionsViewPanel sectionsView;

        /// <summary>
        /// Section toolbar.
        /// </summary>
        private ToolStrip sectionManagerToobar;

        /// <summary>
        /// Returns section's ascending order or decending order.
        /// </summary>
        public SortOrder SortOrder { get; } = SortOrder.Ascending;

        /// <summary>
        /// If check box is checked, new section will be an editable section.If not, it will be an mute section.
        /// </summary>
        private bool editable = true;

        /// <summary>
        /// List to hold context menu items.
        /// </summary>
        private ContextMenuStrip popMenu;

        /// <summary>
        /// Change if it's reversed or not.
        /// </summary>
        private bool rev;

        /// <summary>
        /// To record section items selecte index after add or remove section action.
        /// </summary>
        private int index;

        #endregion

        #region - Properties -

        /// <summary>
        /// Dialog for a new section.
        /// </summary>
        private readonly NewSectionDialog newSectionDialog;

        /// <summary>
        /// The exact size of romSizeStr.
        /// </summary>
        private SizeF romSizeStrSize;

        /// <summary>
        /// The sort section item.
        /// </summary>
        private ToolStripItem sortSectionToolStripItem;

        /// <summary>
        /// The string of current data rom size and max data rom size.
        /// </summary>
        private string romSizeStr = "";

        /// <summary>
        /// To record old sections each rom sizes.
        /// </summary>
        private readonly Dictionary<string, long> oldSectionDataRomSizes;

        private long dataSize;

        /// <summary>
        /// Setting this value repaints the control, so the size text and its color update right
        /// away.
        /// </summary>
        public long DataSize { set { dataSize = value; Refresh(); } get { return dataSize; } }

        /// <summary>
        /// Get or set each section's data rom sizes.
        /// </summary>
        private Dictionary<string, long> sectionDataRomSizes;

        /// <summary>
        /// Get or set each section's data rom sizes.
        /// </summary>
        public Dictionary<string, long> SectionDataRomSizes
        {
            set
            {                
                sectionDataRomSizes = value;

                // Assigning a new dictionary refreshes the limits and usage on every non-mute item
                // and then repaints.
                RefreshSectionDataRomSizes();
            }
            get
            {
                return sectionDataRomSizes;
            }
        }

        /// <summary>
        /// Indicates whether section's data rom size is over max rom size.
        /// </summary>
        public bool OverRomSize
        {
            get
            {
                // The total data size is compared with the usable size, not the raw chip size, so
                // on ICSD and EV chips the step count lowers the limit.
                if (dataSize > GetUsableDataRomSize())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The string of max data rom size.
        /// </summary>
        public string MaxRomSize
        {
            get
            {
                // The value is formatted as uppercase hex with no prefix, matching the "H" suffix
                // drawn in OnPaint.
                return GetUsableDataRomSize().ToString("X");
            }
        }


        /// <summary>
        /// Check if there are more undoes.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return actionRecorder.CanUndo;
            }
        }

        /// <summary>
        /// Check if there are more redoes.
        /// </summary>
        public bool CanRedo
        {
            get
            {
                return actionRecorder.CanRedo;
            }
        }

        /// <summary>
        /// If section's data depends doesn't be empty, then return true.If not, then return false.
        /// </summary>
        public bool CanRemove
        {
            get
            {
                if (sectionsView.Items.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Indicate whether sectionsView has focus or not.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return sectionsView.Focused;
            }
        }

        /// <summary>
        /// Get ISection object of SelectedItem Property inside sectionsView property.
        /// </summary>
        public ISection SelectedSection
        {
            get
            {
                if (sectionsView.SelectedItem != null)
                {
                    return (sectionsView.SelectedItem as SectionItem).SectionContent;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets if it's editable or not. If editable is false, the section control's toolbar will be disable.
        /// </summary>
        public bool Editable
        {
            get
            {
                return editable;
            }
            set
            {
                editable = value;

                if (sectionManagerToobar != null)
                {
                    RefreshToolBar();
                }

                if (sectionsView != null)
                {       
                    // The drop setting follows the Editable value, so reordering by drag works
                    // only while editing is allowed.
                    sectionsView.AllowDrop = value;
                }
            }
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return popMenu;
            }
            set
            {
                popMenu = value;
                // The menu is also handed to the inner view, since clicks land on the view rather
                // than on this panel.
                sectionsView.SetContextMenuStrip(popMenu);
            }
        }

        #endregion

        #region - Constructors -

        public SectionManagerControl()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Control draw
            backgroundColor = new SolidBrush(SystemColors.Control);
            borderColor = new Pen(SystemColors.ControlDark);

            // Initializes toolbar.
            InitializeTooBar();
            // The toolbar stays disabled until LoadData gives the control a project.
            sectionManagerToobar.Enabled = false;

            // Initializes sectionsView.
            sectionsView = new SectionsViewPanel(currentSentence);
            // Layout style.
            sectionsView.LayoutStyle = ItemViewLayoutType.Vertical;
            // Event handling        
            sectionsView.SelectedItemChanged += sectionsView_SelectedItemChanged;
            sectionsView.ItemSizeChanged += sectionsView_ItemSizeChanged;       
            sectionsView.ItemRemoved += sectionsView_ItemRemoved;
            sectionsView.HotkeyEdited += sectionsView_HotkeyEdited;
            sectionsView.SectionNameChanged += sectionsView_SectionNameChanged;
            sectionsView.ItemIndexChanged += sectionsView_ItemIndexChanged;
            Controls.Add(sectionsView);

            #region Layout

            // Layout of sectionsView
            sectionsView.Location = new Point(sectionManagerToobar.Location.X, sectionManagerToobar.Location.Y + sectionManagerToobar.Height + 1);
            // This runs while the control still has its default size. OnResize sets the real
            // layout once Size is set below.
            sectionsView.Size = new Size(this.Width - 2, this.Height - sectionsView.Location.Y - NECESSARY_SPANCE);

            // Size of control
            Size = new Size(260, 500);

            // Show drag cursor.
            AllowDrop = true;

            // Font 
            this.Font = new Font("Arial", this.Font.Size);
            #endregion
            // These are handlers on ProjectServices events. Adds and removals made anywhere in the
            // project reach this control through them.
            ProjectServices.SectionAdded += ProjectServices_SectionAdded;
            ProjectServices.SectionRemoved += ProjectServices_SectionRemoved;
            ProjectServices.ProjectBeforeBuilding += ProjectServices_ProjectBeforeBuilding;

            newSectionDialog = new NewSectionDialog();
            newSectionDialog.FormClosing += newSectionDialog_FormClosing;
        }

        #endregion

        #region - Initialization -

        /// <summary>
        /// The panel's height.
        /// </summary>
        private const int PANN_HEIGHT = 30;

        /// <summary>
        /// The necessary spance.
        /// </summary>
        private const int NECESSARY_SPANCE = 20;

        /// <summary>
        /// It initializes toolbar.
        /// </summary>
        private void InitializeTooBar()
        {
            sectionManagerToobar = new ToolStrip();
            sectionManagerToobar.Dock = DockStyle.None;
            sectionManagerToobar.AutoSize = false;

            Controls.Add(sectionManagerToobar);

            sectionManagerToobar.Location = new Point(1, 1);
            sectionManagerToobar.Size = new Size(this.Width - 2, PANN_HEIGHT);

            List<ToolStripItem> items = new List<ToolStripItem>();

            // Add section button.
            CreateToolStripItem(MenuCommandType.AddSection, ref items);

            // Add mute section button.
            CreateToolStripItem(MenuCommandType.AddMuteSection, ref items);

            // Remove section button.
            CreateToolStripItem(MenuCommandType.RemoveSection, ref items);

            // Sort section button.
            sortSectionToolStripItem = ToolBarItemFactory.Create(this, MenuCommandType.Sort);
            sortSectionToolStripItem.Name = MenuCommandType.Sort.ToString();
            items.Add(sortSectionToolStripItem);

            // Flush to toolbar.
            foreach (ToolStripItem item in items)
            {
                item.ImageTransparentColor = Color.White;
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                item.Margin = new Padding(2, 1, 2, 2);
                item.Padding = new Padding(0, 3, 0, 3);
                item.Size = new Size(23, 27);
                sectionManagerToobar.Items.Add(item);
            }
        }

        /// <summary>
        /// It creates toolbar items.
        /// </summary>
        /// <param name="menuCommandType">Menu command type. </param>
        /// <param name="toolStripItems">Toolbar items. </param>
        private void CreateToolStripItem(MenuCommandType menuCommandType, ref List<ToolStripItem> toolStripItems)
        {
            ToolStripItem toolItem = ToolBarItemFactory.Create(this, menuCommandType);
            toolItem.Name = menuCommandType.ToString();
            toolStripItems.Add(toolItem);
        }

        #endregion

        #region - SectionsView Methods -

        /// <summary>
        /// Fires if sectionsView gets focus.
        /// </summary>
        private void sectionsView_GotFocus(object sender, EventArgs e)
        {
            // Change selected frame color.
            foreach (IViewItem item in sectionsView.Sections)
            {
                if (item is SectionItem)
                {
                    (item as SectionItem).SelectedFrameColor = Color.Orange;
                }
            }
            sectionsView.PaintItemView();
        }

        /// <summary>
        /// Fires if sectionsView lose focus.
        /// </summary>
        private void sectionsView_LostFocus(object sender, EventArgs e)
        {
            // Change selected frame color.
            foreach (IViewItem item in sectionsView.Sections)
            {
                if (item is SectionItem)
                {
                    (item as SectionItem).SelectedFrameColor = Color.LightGray;
                }
            }
            sectionsView.PaintItemView();
        }

        /// <summary>
        /// The moved section is reinserted in the project at its new index. SectionsData is then
        /// rebuilt from the view order, so the two lists stay in the same order.
        /// </summary>
        private void sectionsView_ItemIndexChanged(object sender, SectionsViewEventArgs e)
        {
            // Insert section.
            ProjectServices.InsertSectionAt(e.ItemIndex, (e.Item as SectionItem).SectionContent);

            // Reorder section.
            sectionsView.SectionsData.Clear();

            foreach (IViewItem viewItem in sectionsView.Sections)
            {
                // View items with no section content are left out of SectionsData.
                if (viewItem is SectionItem && (viewItem as SectionItem).SectionContent != null)
                {                  
                    sectionsView.SectionsData.Add((viewItem as SectionItem).SectionContent);
                }
            }

            // Invoke ContentChanged event.
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        private void sectionsView_SectionNameChanged(object sender, SectionsViewEventArgs e)
        {
            // Update section's name in project.
            ProjectServices.RenameSection(e.OldName, e.NewName);

            // Invoke ContentChanged event.
            if (ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        private void sectionsView_HotkeyEdited(object sender, SectionsViewEventArgs e)
        {
            switch (e.HotkeyEditStatus)
            {
                case HotkeyEdit.Add:
                    AddSection();
                    break;

                case HotkeyEdit.Remove:
                    RemoveSection();
                    break;
            }
        }

        private void sectionsView_ItemRemoved(object sender, SectionsViewEventArgs e)
        {
            // Remove each Section data object after removed from SectionView.
            if (ProjectServices.ContainsSection(e.Item.Name))
            {
                ProjectServices.RemoveSection((e.Item as SectionItem).SectionContent);
            }

            // Invoke ContentChanged event.
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }
        }

        private void sectionsView_ItemSizeChanged(object sender, ItemViewEventArgs e)
        {
            // Paint control.
            sectionsView.PaintItemView();
        }
        #endregion

        /// <summary>
        /// Fires while the new section dialog is closing. Rejects a name that already exists.
        /// </summary>
        private void newSectionDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The dialog is kept open only when OK was pressed and the name clashes. Cancel always
            // closes it.
            if (CheckDuplicateName(newSectionDialog.SectionName) && newSectionDialog.DialogResult == DialogResult.OK)
            {
                MessageBoxEx.Show(FormSingleton.MainForm, "“ " + newSectionDialog.SectionName + " ”has already existed! Please rename it.", Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        // When the quickmenu opens, call this function.   
        private void quickMenu_Opening(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        ///  Get usable data rom size.
        /// </summary>
        /// <returns> Usable DataRomSize. </returns>
        private long GetUsableDataRomSize()
        {
            long usableDataRomSize = 0;

            if (ProjectServices.CurrentProject != null)
            {
                if (ProjectServices.CurrentProject.IcName == IcSeries.ICSD || ProjectServices.CurrentProject.IcName == IcSeries.EV)
                {
                    // On ICSD and EV chips, 8 data units per step are taken from the data memory.
                    // For example, with a DataSize of 0x1000 and 16 steps, the usable size is
                    // 0x1000 - 128 = 0xF80. With no project open, the usable size is 0.
                    usableDataRomSize = ChipSpecification.ChipInfo.Memory.DataSize - ProjectServices.GetStepCount() * 8;
                }
                else
                {
                    usableDataRomSize = ChipSpecification.ChipInfo.Memory.DataSize;
                }
            }

            return usableDataRomSize;
        }

        /// <summary>
        /// Fires while compling.Check if each sections data rom sizes is under maximum section data rom size.
        /// </summary>
        private void ProjectServices_ProjectBeforeBuilding(object sender, CancelEventArgs e)
        {
            // When no section sizes have been set, nothing is checked and the build is never
            // blocked here.
            if (sectionDataRomSizes != null)
            {
                bool overSectionLength = false;
                // Every section in sectionDataRomSizes is checked against the normal section
                // limit, mute sections included.
                long sectionMaxLength = Convert.ToInt64(ChipSpecification.ChipInfo.Memory.SectionLength);
                Dictionary<string, long> overSections = new Dictionary<string, long>();

                foreach (KeyValuePair<string, long> kvp in sectionDataRomSizes)
                {
                    // A size equal to the limit passes; only a strictly larger size blocks the
                    // build.
                    if (kvp.Value > sectionMaxLength)
                    {
                        overSections.Add(kvp.Key, kvp.Value);
                        overSectionLength = true;
                    }
                }

                if (overSectionLength)
                {
                    string sectionMaxDataRomSizeInfo = "";

                    foreach (KeyValuePair<string, long> kvp in overSections)
                    {
                        string info = "Section " + kvp.Key + " Rom Size is over maximum " + sectionMaxLength.ToString("X") + ChipSpecification.ChipInfo.Memory.SectionLengthUnit + "!";
                        sectionMaxDataRomSizeInfo += info;
                        // overSections holds at least one entry whenever this loop runs, so every
                        // message, the last one included, ends with a line break.
                        if (overSections.Count > 0)
                        {
                            sectionMaxDataRomSizeInfo += "\n\r";
                        }
                    }

                    // The box has only an OK button. When it closes with OK the build is
                    // cancelled; any other result lets the build go on.
                    if (MessageBoxEx.Show(FormSingleton.MainForm, sectionMaxDataRomSizeInfo, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fires after removed a section from project.
        /// </summary>
        private void ProjectServices_SectionRemoved(object sender, SectionEventArgs e)
        {
            foreach (IViewItem item in sectionsView.Items)
            {
                // Items are matched by reference to the removed section, not by name. Only the
                // first match is handled.
                if (item is SectionItem && (item as SectionItem).SectionContent == e.Section)
                {                    
                    // Remove data.
                    sectionsView.SectionsData.Remove(e.Section);

                    // Remove selected item from sectionsView after removed a section from project.
                    index = sectionsView.Items.IndexOf(item);
                    sectionsView.Items.Remove(item);
                    if (index < sectionsView.Items.Count)
                    {
                        sectionsView.Items[index].IsSelected = true;
                        sectionsView.SelectedItem = sectionsView.Items[index];
                    }
                    else if (sectionsView.Items.Count > 0)
                    {
                        sectionsView.Items[sectionsView.Items.Count - 1].IsSelected = true;
                        sectionsView.SelectedItem = sectionsView.Items[sectionsView.Items.Count - 1];
                    }
                    else
                    {
                        sectionsView.SelectedItem = null;
                    }

                    // Paint control.
                    sectionsView.PaintItemView();

                    // Invoke SelectedItemChanged event.
                    if (SelectedItemChaneged != null)
                    {
                        SectionManagerEventArgs smea = new SectionManagerEventArgs();
                        smea.SelectedItem = sectionsView.SelectedItem;
                        SelectedItemChaneged(this, smea);
                    }

                    // Add to action for undo/redo.
                    List<IViewItem> removedItems = new List<IViewItem>();
                    removedItems.Add(item);
                    // The undo entry is pushed from this event handler, so every removal raised by
                    // the project, whether it came from this control or elsewhere, becomes an undo
                    // step.
                    RemoveDataUndo removeDataUndo = new RemoveDataUndo(this, removedItems);
                    actionRecorder.Push(removeDataUndo);

                    break;
                }
            }

            RefreshToolBar();
        }

        /// <summary>
        /// Fires after added a section in project.
        /// </summary>
        private void ProjectServices_SectionAdded(object sender, SectionEventArgs e)
        {
            SectionItem sectionItem = new SectionItem();
            sectionItem.SectionContent = e.Section;

            // Add section into sectionsView.
            sectionsView.Sections.Add(sectionItem);

            // Add data.
            sectionsView.SectionsData.Add(e.Section);

            // Deselect previous selected item.
            if (sectionsView.SelectedItem != null)
            {
                sectionsView.SelectedItem.IsSelected = false;
            }

            // Welcome new one.
            sectionItem.IsSelected = true;
            sectionsView.SelectedItem = sectionItem;
            sectionsView.EnsureItemVisible(sectionsView.Sections.IndexOf(sectionItem));

            // Paint control.
            sectionsView.PaintItemView();

            // Add to action for undo/redo.
            List<IViewItem> addedItems = new List<IViewItem>();
            addedItems.Add(sectionItem);
            AddDataUndo addDataUndo = new AddDataUndo(this, addedItems);
            // Every SectionAdded event pushes an undo step, including the sections that the add
            // buttons create.
            actionRecorder.Push(addDataUndo);            

            // Refresh state of toolbar.
            RefreshToolBar();
        }

        #region - Paint related -

        /// <summary>
        /// Default don't paint own background.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// It repaints itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw background and border.
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            e.Graphics.DrawRectangle(borderColor, 0, 0, this.Width - 1, this.Height - 1);
            e.Graphics.DrawLine(borderColor, 0, sectionsView.Location.Y - 1, this.Width, sectionsView.Location.Y - 1);
            e.Graphics.DrawLine(borderColor, 0, sectionsView.Location.Y + sectionsView.Height + 1, this.Width, sectionsView.Location.Y + sectionsView.Height + 1);
            #region Draw data rom size information.

            // Draw data rom size information.          
            romSizeStr = "Rom Size: " + dataSize.ToString("X") + " H / " + GetUsableDataRomSize().ToString("X") + " H";
            romSizeStrSize = e.Graphics.MeasureString(romSizeStr, this.Font);
            // When the text does not fit, it is drawn from the left edge and may be cut off;
            // otherwise it is right-aligned with a 1 pixel margin.
            if (romSizeStrSize.Width + 2 > this.Width)
            {
                // Red text means the total size is over the usable size, the same test that
                // OverRomSize uses.
                if (dataSize > GetUsableDataRomSize())
                {

                    e.Graphics.DrawString(romSizeStr, this.Font, errorStringColor, 1, this.Height - 17);

                }
                else
                {
                    e.Graphics.DrawString(romSizeStr, this.Font, stringColor, 1, this.Height - 17);
                }
            }
            else
            {
                if (dataSize > GetUsableDataRomSize())
                {
                    e.Graphics.DrawString(romSizeStr, this.Font, errorStringColor, this.Width - 1 - romSizeStrSize.Width, this.Height - 17);
                }
                else
                {
                    e.Graphics.DrawString(romSizeStr, this.Font, stringColor, this.Width - 1 - romSizeStrSize.Width, this.Height - 17);
                }
            }
            #endregion

            base.OnPaint(e);
        }

        #endregion

        #region - Resize related -

        /// <summary>
        /// Fires if control size is changed.
        /// </summary>
        protected override void OnResize(System.EventArgs eventargs)
        {

            // Resize toolbar.
            sectionManagerToobar.Location = new Point(1, 1);
            sectionManagerToobar.Size = new Size(this.Width - 2, PANN_HEIGHT);

            // Resize sectionsView.
            sectionsView.Location = new Point(sectionManagerToobar.Location.X, sectionManagerToobar.Location.Y + sectionManagerToobar.Height + 1);
            sectionsView.Size = new Size(this.Width - 2, this.Height - sectionsView.Location.Y - NECESSARY_SPANCE);

            // Refresh preview waveform.
            RefreshPreview();

            base.OnResize(eventargs);
        }

        #endregion

        /// <summary>
        /// Fires if position of selected item at dataview changed.
        /// </summary>
        private void sectionsView_SelectedItemChanged(object sender, EventArgs e)
        {
            // Invoke SelectedItemChanged event.
            if (SelectedItemChaneged != null)
            {
                SectionManagerEventArgs smea = new SectionManagerEventArgs();
                smea.SelectedItem = sectionsView.SelectedItem;
                SelectedItemChaneged.Invoke(this, smea);
            }
        }

        #region - Button Click -

        /// <summary>
        /// Fires when click the add mute section button.
        /// </summary>
        private void addMuteSectionButton_Click(object sender, EventArgs e)
        {
            // Moving focus to the toolbar ends an in-place rename. If renaming is still on after
            // that, the rename was rejected and no section is added.
            if (sectionsView.IsRenaming)
            {
                sectionManagerToobar.Focus();
                if (sectionsView.IsRenaming)
                {
                    return;
                }
            }

            // A new section is refused once the item count would go above the chip's section
            // number, so the list can hold at most SectionNumber items.
            if (sectionsView.Items.Count + 1 > ChipSpecification.ChipInfo.Table.SectionNumber)
            {
                MessageBoxEx.Show(FormSingleton.MainForm, "Section count reaches maximum“" + ChipSpecification.ChipInfo.Table.SectionNumber.ToString() + "”.", Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (sectionsView.IsRenaming)
            {
                sectionManagerToobar.Focus();
            }

            ISection section = new DefaultSection("Mute" + muteCount);
            section.IsMute = true;

            // The name is tested before the counter is bumped, so the first rename reuses the
            // starting number. For example, with "Mute1" taken, the name becomes "Mute1" again,
            // the counter goes to 2, and the next pass tries "Mute2". The match ignores case and
            // surrounding spaces.
            while (CheckDuplicateName(section.Name))
            {
                section.Name = "Mute" + muteCount;
                muteCount++;
            }
            // The counter is reset after every add, so each new mute section searches upward from
            // 1 for the lowest free name, not from the last number used.
            muteCount = 1;

            // Set the default time for mutesection.which is 1000mS
            double maxLength = ProjectServices.GetMaxMuteLength();
            // The default mute length is 1000, capped at the project's largest allowed mute
            // length. For example, a max of 600 gives channels that run from 0 to 600.
            double timeIncremental = 1000;
            if (timeIncremental > maxLength)
            {
                timeIncremental = maxLength;
            }


            // One channel is made per chip channel, taken in pin order, and each channel starts
            // with two flat nodes, at time 0 and at the end time.
            for (int i = 0; i < ChipSpecification.ChipInfo.Io.ChannelNumber; i++)
            {
                IChannel channel = new DefaultChannel(ChipSpecification.ChipInfo.Io.Pins[i].Name);
                string pinText = ChipSpecification.GetPinText(channel.Name);
                if (pinText == "")
                {
                    // An empty pin text is routed to ExceptionHandler code 1. When that call
                    // returns, the channel keeps no label and the loop goes on.
                    ExceptionHandler.Throw(1);
                }
                else
                {
                    channel.Label = pinText;
                }
                channel.Nodes.Add(new GeneralNode(0, 0));
                channel.Nodes.Add(new GeneralNode(timeIncremental, 0));
                section.Channels.Add(channel);
            }

            // Add into project.
            ProjectServices.AddSection(section);

            // Invoke ContentChanged event.
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }

            RefreshToolBar();
            sectionsView.SelectedItemRename();

            // Invoke SelectedItemChaneged event.
            if (SelectedItemChaneged != null)
            {
                SectionManagerEventArgs smea = new SectionManagerEventArgs();
                smea.SelectedItem = sectionsView.SelectedItem;
                SelectedItemChaneged(this, smea);
            }
        }

        /// <summary>
        /// Fires when click the sort section button.
        /// </summary>
        private void sortSectionButton_Click(object sender, EventArgs e)
        {
            // The icon shown is the one for the next click, so after an ascending sort the
            // descending icon appears.
            if (changSortIcon)
            {
                // Change icon.
                sortSectionToolStripItem.Image = new Bitmap(System.Reflection.Assembly.GetAssembly(typeof(SectionManagerControl)).GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.SortDec.png"));

                // Sort ascending.
                sectionsView.Sort(SortOrder.Ascending);
            }
            else
            {
                // Change icon.
                sortSectionToolStripItem.Image = new Bitmap(System.Reflection.Assembly.GetAssembly(typeof(SectionManagerControl)).GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.SortInc.png"));

                // Sort descending.
                sectionsView.Sort(SortOrder.Descending);
            }
            changSortIcon = !changSortIcon;
        }

        /// <summary>
        /// Fires when click remove section button.
        /// </summary>
        private void removeSectionButton_Click(object sender, EventArgs e)
        {

            // With no items, or with no item selected, the method returns without asking anything.
            if (sectionsView.Items.Count == 0 || sectionsView.SelectedItem == null)
            {
                return;
            }

            // While a rename is in progress the user is told to enter a name, the rename is
            // restarted, and nothing is removed.
            if (sectionsView.IsRenaming && MessageBoxEx.Show(FormSingleton.MainForm, "Please enter section name.", Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
            {
                sectionsView.SelectedItemRename();
                return;
            }

            if (MessageBoxEx.Show(FormSingleton.MainForm, "All sentences including this section will be affected. Continue ?", Application.ProductName,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Only the project removal happens here. The view item, the new selection and the
                // undo entry are handled in ProjectServices_SectionRemoved.
                ProjectServices.RemoveSection((sectionsView.SelectedItem as SectionItem).SectionContent);

                // Invoke ContentChanged event.
                if (ContentChanged != null)
                {
                    ContentChanged(this, null);
                }

                RefreshToolBar();
            }
            
        }

        /// <summary>
        /// Fires when click add section button.
        /// </summary>
        private void addSectionButton_Click(object sender, EventArgs e)
        {
            if (sectionsView.IsRenaming)
            {
                sectionManagerToobar.Focus();

                if (sectionsView.IsRenaming)
                {
                    return;
                }
            }

            // Check if section count is out of range or not.
            if (sectionsView.Items.Count + 1 > ChipSpecification.ChipInfo.Table.SectionNumber)
            {
                MessageBoxEx.Show(FormSingleton.MainForm, "Section count reaches maximum“" + ChipSpecification.ChipInfo.Table.SectionNumber.ToString() + "”.", Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Finish editting.
            if (sectionsView.IsRenaming)
            {
                sectionManagerToobar.Focus();
            }

            // Create an empty section.
            ISection section = new DefaultSection("Sec" + sectionCount);
            // The same lowest-free-number search is used as for mute sections, here with the "Sec"
            // prefix. The counter is reset to 1 after every add.
            while (CheckDuplicateName(section.Name))
            {
                section.Name = "Sec" + sectionCount;
                sectionCount++;
            }sectionCount = 1;

            // Add channels and default values.
            for (int i = 0; i < ChipSpecification.ChipInfo.Io.ChannelNumber; i++)
            {
                IChannel channel = new DefaultChannel(ChipSpecification.ChipInfo.Io.Pins[i].Name);
                string pinText = ChipSpecification.GetPinText(channel.Name);
                if (pinText == "")
                {
                    ExceptionHandler.Throw(1);
                }
                else
                {
                    channel.Label = pinText;
                }
                channel.Nodes.Add(new GeneralNode(0, 0));
                // A normal section's channels always span 0 to 1000, with no cap from the mute
                // limit.
                channel.Nodes.Add(new GeneralNode(1000, 0));

                section.Channels.Add(channel);
            }

            // Add into project.
            ProjectServices.AddSection(section);

            // Invoke ContentChanged event.
            if (ContentChanged != null)
            {
                ContentChanged(this, null);
            }

            RefreshToolBar();
            sectionsView.SelectedItemRename();

            // Invoke SelectedItemChanged event.
            if (SelectedItemChaneged != null)
            {
                SectionManagerEventArgs smea = new SectionManagerEventArgs();
                smea.SelectedItem = sectionsView.SelectedItem;
                SelectedItemChaneged(this, smea);
            }
        }

        #endregion

        /// <summary>
        /// Check if there is already a section with the same name.
        /// </summary>
        /// <param name = "CheckName"> Name which is to be checked </param>
        /// <returns> True - meet the duplicate condition ; False - Not duplicate, name can be changed </returns>
        private bool CheckDuplicateName(string CheckName)
        {
            // The result is kept in the rev field, which is overwritten on every call.
            rev = false;
            CheckName = CheckName.Trim();
            // Names are compared after trimming and lowercasing, so "Sec1" and " sec1 " count as
            // duplicates.
            CheckName = CheckName.ToLower();
            // Ignore case and use for each to reduce the amount of coding, the loop will affect the speed of processing, but since the number of sections will not be much, so do not do much of a concern
            foreach (SectionItem SI in sectionsView.Sections)
            {
                if (SI.Name.Trim().ToLower() == CheckName)
                {
                    rev = true;
                    break;
                }
            }
            return rev;
        }

        /// <summary>
        /// Refreshes toolbar.
        /// </summary>
        private void RefreshToolBar()
        {
            if (sectionsView == null)
            {
                sectionManagerToobar.Enabled = false;
                return;
            }

            // Refresh status of toolbar.
            if (editable)
            {
                sectionManagerToobar.Enabled = true;
            }
            else
            {
                sectionManagerToobar.Enabled = false;
            }
        }

        /// <summary>
        /// Set section each data rom sizes.
        /// </summary>
        private void RefreshSectionDataRomSizes()
        {
            foreach (SectionItem item in sectionsView.Sections)
            {
                // Refresh preview waveform.
                double timeLine = 0;

                // The preview time span is the last node's time on the first channel, or 0 when
                // fewer than two nodes exist. Every item is assumed to have at least one channel.
                if (item.Channels[0].Nodes.Count >= 2)
                {
                    timeLine = item.Channels[0].Nodes[item.Channels[0].Nodes.Count - 1].Time;
                }
                else
                {
                    timeLine = 0;
                }

                ActionGraphicProperties actionProperties =
                    new ActionGraphicProperties(new Size((int)item.Size.Width, (int)item.Size.Height), new Resolution(timeLine, 100));
                actionProperties.DrawLineColor = new Pen(Color.Blue);

                ISection section = ProjectServices.GetSection(item.Name);
                if (section != null)
                {
                    // Ignore mute section.
                    if (!section.IsMute && sectionDataRomSizes != null && sectionDataRomSizes.ContainsKey(section.Name))
                    {
                        item.MaxDataRomSize = ChipSpecification.ChipInfo.Memory.SectionLength;
                        item.UsedDataRomSize = sectionDataRomSizes[section.Name];
                        item.DataRomSizeUnit = ChipSpecification.ChipInfo.Memory.SectionLengthUnit;
                    }

                }
                else
                {
                    // An item whose name has no matching project section stops the refresh with an
                    // exception.
                    throw new Exception("找不到 Section");
                }
            }

            // Repaint control
            sectionsView.PaintItemView();
        }

        /// <summary>
        /// Clears all sections.
        /// </summary>
        private void ClearAll()
        {
            // The field is set directly so that no repaint happens before the new data is loaded.
            dataSize = 0;
            currentSentence = null;
            sectionManagerToobar.Enabled = false;

            sectionsView.Sections.Clear();
            sectionsView.SectionsData.Clear();
        }

        #region - Public Methods -

        /// <summary>
        /// Add new section.
        /// </summary>
        public void AddSection()
        {
            addSectionButton_Click(null, null);
        }

        /// <summary>
        /// Add new mute section.
        /// </summary>
        public void AddMuteSection()
        {
            addMuteSectionButton_Click(null, null);
        }

        /// <summary>
        /// Sort.
        /// </summary>
        public void SortSection()
        {
            sortSectionButton_Click(null, null);
        }

        #endregion

        #region - Action Methods -
        /// <summary>
        /// Add section on SectionManager.
        /// </summary>
        /// <param name="AddItems">It contains the section iViewItem to be added </param>
        internal void AddSection(List<IViewItem> AddItems)
        {
            foreach (IViewItem vi in AddItems)
            {
                // Items are appended at the end, not at their earlier position, and SectionsData
                // and the project are left as they were.
                sectionsView.Sections.Add(vi);
            }

            // Paint control.
            sectionsView.PaintItemView();
        }
        #endregion

        /// <summary>
        /// Remove section.
        /// </summary>
        public void RemoveSection()
        {
            removeSectionButton_Click(null, null);
        }

        #region - Undo/Redo Action -

        /// <summary>
        /// Remove section.
        /// </summary>
        internal void RemoveSection(List<IViewItem> RemoveItems)
        {
            foreach (IViewItem vi in RemoveItems)
            {
                sectionsView.Sections.Remove(vi);
            }

            // Paint control.
            sectionsView.PaintItemView();
        }

        #endregion

        /// <summary>
        /// Sets selected section property.
        /// </summary>
        public void SetSectionProperties()
        {
            /*
             * In here pop up dialog box to allow user to modify selected section item properties
             * */
            if (sectionsView.SelectedItem == null)
            {
                return;
            }
            SectionPropertiesDialog spd = new SectionPropertiesDialog((sectionsView.SelectedItem as SectionItem).SectionContent, ProjectServices.GetMaxMuteLength());
            spd.ShowInTaskbar = false;

            List<string> existSections = new List<string>();
            foreach (IViewItem item in sectionsView.Items)
            {
                // The selected item's own name is left out, so keeping the same name is not
                // treated as a clash.
                if (item != sectionsView.SelectedItem)
                {
                    existSections.Add(item.Name);
                }
            }
            spd.ExistSectionNames = existSections;
            spd.MaxMuteLength = ProjectServices.GetMaxMuteLength();

            if (spd.ShowDialog() == DialogResult.OK)
            {
                if (sectionsView.SelectedItem != null)
                {
                    /*                    
                     * Allow user to change the selected section item ' name and length
                     * OK button click event, observer the SectionPropertiesChanged event automatically.                   
                     * */
                    ProjectServices.RenameSection((sectionsView.SelectedItem as SectionItem).SectionContent.Name, spd.SectionName);

                    // Invoke SectionPropertiesChanged event.
                    if (SectionPropertiesChanged != null)
                    {
                        SectionManagerEventArgs smea = new SectionManagerEventArgs();
                        smea.ChangedSection = (sectionsView.SelectedItem as SectionItem).SectionContent;
                        smea.Length = spd.SignalLength;
                        smea.SectionName = spd.SectionName;
                        SectionPropertiesChanged(this, smea);
                    }
                }

                // Repaint sectionsView.
                sectionsView.PaintItemView();
            }
        }

        /// <summary>
        /// Undo.
        /// </summary>
        public bool Undo()
        {
            bool undone = false;

            if (actionRecorder.CanUndo)
            {
                // Undo and redo steps replay through AddSection and RemoveSection with item lists,
                // which change only the view's Sections and do not touch the project.
                actionRecorder.Undo();
                undone = true;
            }

            return undone;
        }

        /// <summary>
        /// Redo.
        /// </summary>
        public bool Redo()
        {
            bool redone = false;

            if (actionRecorder.CanRedo)
            {
                actionRecorder.Redo();
                redone = true;
            }

            return redone;
        }

        /// <summary>
        /// Refresh preview waveform.
        /// </summary>
        public void RefreshPreview()
        {
            foreach (SectionItem item in sectionsView.Sections)
            {
                double timeLine=0;

                if (item.Channels[0].Nodes.Count >= 2)
                {
                    timeLine = item.Channels[0].Nodes[item.Channels[0].Nodes.Count - 1].Time;
                }
                else
                {
                    timeLine = 0;
                }

                ActionGraphicProperties actionProperties =
                    new ActionGraphicProperties(new Size((int)item.Size.Width, (int)item.Size.Height), new Resolution(timeLine, 100));
                actionProperties.DrawLineColor = new Pen(Color.Blue);

                // Without section sizes, the limits and usage are left unchanged and only a
                // repaint happens.
                if (sectionDataRomSizes != null)
                {
                    // Refresh section each data rom size.
                    ISection section = ProjectServices.GetSection(item.Name);

                    if (section != null)
                    {
                        // Mute sections use their own limit, but their usage is shown in
                        // SectionLengthUnit like normal sections.
                        if (section.IsMute)
                        {
                            item.MaxDataRomSize = ChipSpecification.ChipInfo.Memory.MuteSectionLength;
                        }
                        else
                        {
                            item.MaxDataRomSize = ChipSpecification.ChipInfo.Memory.SectionLength;
                        }

                        if (sectionDataRomSizes.ContainsKey(section.Name))
                        {
                            item.UsedDataRomSize = sectionDataRomSizes[section.Name];
                            item.DataRomSizeUnit = ChipSpecification.ChipInfo.Memory.SectionLengthUnit;
                        }
                    }
                    else
                    {
                        // An item whose name is not in the project stops the refresh.
                        throw new Exception("找不到 Section");
                    }
                }                
            }

            // Repaint control
            sectionsView.PaintItemView();
        }

        /// <summary>
        /// Load data.
        /// </summary>
        /// <param name="ProjectData">ProjectData. </param>
        public void LoadData(Quaneno.NorriTec.Project.IProject ProjectData)
        {
            // The old items are cleared first, so loading the same project twice does not
            // duplicate sections.
            ClearAll();

            // When reset a project or opens another new project, clear sentence.
            currentSentence = new DefaultSentence("Default");

            sectionManagerToobar.Enabled = true;

            List<IViewItem> SectionItems = new List<IViewItem>();
            foreach (ISection section in ProjectData.Sections)
            {
                SectionItem temp = new SectionItem();
                temp.SectionContent = section;
                SectionItems.Add(temp);
                // Add data.
                sectionsView.SectionsData.Add(section);
            }

            // All items are added in one call, in project order, so the view order matches
            // ProjectData.Sections.
            sectionsView.Sections.AddRange(SectionItems);

            // The first section is selected only when there is one; an empty project leaves
            // nothing selected.
            if (sectionsView.Sections.Count > 0)
            {
                sectionsView.Sections[0].IsSelected = true;
                sectionsView.SelectedItem = sectionsView.Sections[0];
                sectionsView.EnsureItemVisible(0);
            }

            // Paint control.
            sectionsView.PaintItemView();
            RefreshToolBar();
            Refresh();
        }

        /// <summary>
        /// Restore to default.
        /// </summary>
        public void RestoreDefault()
        {
            currentSentence = null;
            sectionManagerToobar.Enabled = false;

            // Unlike ClearAll, this keeps SectionsData and the data size.
            sectionsView.Sections.Clear();

            // Refresh state of toolbar.
            RefreshToolBar();
        }

        /// <summary>
        /// Sets items properties.
        /// </summary>
        public void SetItemProperties()
        {
        }

        /// <summary>
        /// Set selected item.
        /// </summary>
        public void SetSelectedItem(string SectionName)
        {
            bool hasChanged = false;

            foreach (IViewItem item in sectionsView.Items)
            {
                // The name match here is exact and case-sensitive, unlike CheckDuplicateName. With
                // no match, no event is raised.
                if (item.Name == SectionName)
                {
                    hasChanged = true;

                    // Deselect previous selected item.
                    if (sectionsView.SelectedItem != null)
                    {
                        sectionsView.SelectedItem.IsSelected = false;
                    }

                    // Welcome new one.
                    item.IsSelected = true;
                    sectionsView.SelectedItem = item;

                    // Paint control.
                    sectionsView.PaintItemView();

                    break;
                }
            }

            // Invoke SelectedItemChaneged event.
            if (hasChanged && SelectedItemChaneged != null)
            {
                SectionManagerEventArgs smea = new SectionManagerEventArgs();
                smea.SelectedItem = sectionsView.SelectedItem;
                SelectedItemChaneged(this, smea);
            }
        }

        /// <summary>
        /// It sets option selected item.
        /// </summary>  
        /// <param name="ItemIndex">Index of the to be selected item.</param>
        public void SetSelectedItem(int ItemIndex)
        {
            // Only the upper bound is checked, so a negative index is not rejected here.
            if (ItemIndex < sectionsView.Items.Count)
            {
                // Deselect previous selected item.
                if (sectionsView.SelectedItem != null)
                {
                    sectionsView.SelectedItem.IsSelected = false;
                }

                // Welcome new one.
                sectionsView.Items[ItemIndex].IsSelected = true;
                sectionsView.SelectedItem = sectionsView.Items[ItemIndex];

                // Paint control.
                sectionsView.PaintItemView();

                // Invoke SelectedItemChaneged event.
                if (SelectedItemChaneged != null)
                {
                    SectionManagerEventArgs smea = new SectionManagerEventArgs();
                    smea.SelectedItem = sectionsView.SelectedItem;
                    SelectedItemChaneged(this, smea);
                }
            }
        }

        #region - Finish renaming -
        public void FinishRename()
        {

            // This only sets the flag on the view; what ending a rename does is up to
            // SectionsViewPanel.
            sectionsView.IsRenaming = true;
        }
        #endregion

    }
}
