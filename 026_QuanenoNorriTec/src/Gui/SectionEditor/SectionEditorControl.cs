/*
 * Hosts one ActionWindowControl per project section, each placed at the panel's origin at full
 * panel size, so only the editor at the front of the z-order is visible; that editor is tracked as
 * CurrentSection. Editors are created by LoadData, RefreshContent, SetSelectedSection and the
 * static ProjectServices SectionAdded event, and are removed by SectionRemoved, RefreshContent and
 * ClearAll. At most tempEditedSectionsCount editors are kept. When that cap is passed, the
 * back-most editors are dropped and their cursor, selection and selected channel names are saved
 * in actionWindowStatusList, so SetSelectedSection can restore them when it recreates the editor.
 * Most public members forward to CurrentSection and return false or a fixed default when it is
 * null. Change events from the child editors are re-raised with this panel as the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Core;
using Quaneno.Action.Core;
using System.IO;
using System.Collections.ObjectModel;


namespace Quaneno.NorriTec.Gui.SectionEditor {
    /// <summary>
    /// Child index 0 is the front of the WinForms z-order, so code that switches editors calls
    /// SetChildIndex(editor, 0). Code that trims editors removes Controls[Count - 1], the one
    /// furthest back, which is the editor least recently brought forward.
    /// </summary>
    public class SectionEditorControl: Panel {
        /// <summary>
        /// OnPaint uses this brush to fill the whole panel in the system control colour, because
        /// OnPaintBackground does nothing.
        /// </summary>
        private Brush backgroundColor = new SolidBrush(SystemColors.Control);
        /// <summary>
        /// Limits how many editors are kept as children. LoadData builds editors only for the first
        /// 32 sections, and SectionAdded and SetSelectedSection trim the child list back to this
        /// count.
        /// </summary>
        private int tempEditedSectionsCount = 32;

        /// <summary>
        /// Starts as the placeholder editor shown before any project is loaded. RefreshContent and
        /// RestoreDefault replace it. ClearAll removes it from Controls but leaves this field set,
        /// so OnResize keeps resizing it.
        /// </summary>
        private ActionWindowControl defaultActionWindow;

        // 用來保存哪些waveEditor現在不需要的，把他存到struct 然後予以清除節省記憶體的空間
        List<ActionWindowStatus> actionWindowStatusList = new List<ActionWindowStatus>();

        /// <summary>
        /// Holds the last collection given to LoadData. RefreshContent reconciles the children
        /// against it, and SetSelectedSection searches it by name to rebuild an editor that was
        /// trimmed away. It stays null until LoadData is called.
        /// </summary>
        ReadOnlyCollection<ISection> sectionData;

        /// <summary>
        /// Each of these is raised from a child editor's event of the same name, with this panel as
        /// the sender and a new args object. SelectedRange, CursorLineOffset and CurrentLocation
        /// each copy only their one field from the child's args.
        /// </summary>
        public event EventHandler<SectionEditorEventArgs> SelectedRangeChanged;
        public event EventHandler<SectionEditorEventArgs> CursorLineOffsetChanged;
        public event EventHandler<SectionEditorEventArgs> CurrentLocationChanged;
        public event EventHandler PreviewGraphicChanged;
        public event EventHandler<ActionWindowContentChangedEventArgs> ContentChanged;

        public event EventHandler<SectionEditorEventArgs> MultiChannelBeginEdit;


        /// <summary>
        /// Unlike OperatingMode, this reads CurrentSection without a null check, so it throws
        /// NullReferenceException while no editor is current.
        /// </summary>
        public ChannelMode Mode {
            get {
                return CurrentSection.OperatingMode;
            }
        }

        /// <summary>
        /// Cut needs Normal mode and a selection. In Insert mode a selection that spans the whole
        /// signal (End - Start == SignalLength) cannot be cut. It returns false when no editor is
        /// current.
        /// </summary>
        public bool CanCut {
            get {
                if (CurrentSection != null && CurrentSection.OperatingMode == ChannelMode.Normal) {
                    if (CurrentSection.PasteMethod == PasteType.Replace && CurrentSection.HasSelectedRange) {
                        return true;
                    }
                    else if (CurrentSection.PasteMethod == PasteType.Insert && CurrentSection.HasSelectedRange) {
                        if (CurrentSection.SelectedRange.End - CurrentSection.SelectedRange.Start == CurrentSection.SignalLength) {
                            return false;
                        }
                        else {
                            return true;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Set only by this class: when LoadData creates an editor, when SetSelectedSection
        /// switches editors, when SectionRemoved removes the current one, and to null by ClearAll.
        /// The constructor's placeholder editor is never assigned here, so the forwarding members
        /// return false until sections are loaded.
        /// </summary>
        public ActionWindowControl CurrentSection {
            get;
            private set;
        }

        /// <summary>
        /// CanUndo and CanRedo answer from the current editor only, so undo history in editors sent
        /// to the back is not reflected here.
        /// </summary>
        public bool CanUndo {
            get {
                if (CurrentSection != null) {
                    return CurrentSection.CanUndo;
                } else {
                    return false;
                }
            }
        }

        public bool CanRedo {
            get {
                if (CurrentSection != null) {
                    return CurrentSection.CanRedo;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// The control styles must be set before InitializeComponent adds the placeholder editor.
        /// The ProjectServices events are static, so the handlers attached here fire for every
        /// project loaded during this panel's lifetime.
        /// </summary>
        public SectionEditorControl() {
            // AllPaintingInWmPaint, UserPaint and OptimizedDoubleBuffer together let OnPaint draw
            // the background into a buffer. ResizeRedraw invalidates the whole panel on every
            // resize instead of only the newly exposed strip.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.InitializeComponent();
            ProjectServices.SectionAdded += new EventHandler<SectionEventArgs>(this.ProjectServices_SectionAdded);
            ProjectServices.SectionRemoved += new EventHandler<SectionEventArgs>(this.ProjectServices_SectionRemoved);
            ProjectServices.ModeStiched += new EventHandler<ProjectEventArgs> (this.ProjectServices_ModeStiched);
        }

        /// <summary>
        /// Reapplies each open editor's channel on/off state from the project's sections, matching
        /// by name. A section whose editor was trimmed away is skipped. It picks up the state when
        /// SetSelectedSection or RefreshContent loads it again.
        /// </summary>
        private void ProjectServices_ModeStiched(object sender, ProjectEventArgs e)
        {
            foreach (Control ctrl in this.Controls) {
                if (ctrl is ActionWindowControl) {
                    foreach (ISection section in e.Project.Sections) {
                        if (section.Name == (ctrl as ActionWindowControl).SectionName) {
                            (ctrl as ActionWindowControl).SetChannelOnOff(section);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first editor whose SectionName equals the removed section's name and removes
        /// it. If that editor was current, Controls[0] becomes current, or null when no children
        /// are left.
        /// </summary>
        private void ProjectServices_SectionRemoved(object sender, SectionEventArgs e) {
            int nCtrlIndex = 0;
            foreach (Control ctrl in this.Controls) {
                if (ctrl is ActionWindowControl && (ctrl as ActionWindowControl).SectionName == e.Section.Name) {
                    // The index is read before Remove, because Remove shifts every later child up
                    // by one and IndexOf would then return -1 for the removed control.
                    nCtrlIndex = this.Controls.IndexOf(ctrl);

                    this.Controls.Remove(ctrl);
                    if (ctrl == this.CurrentSection) {
                        this.CurrentSection = this.Controls.Count > 0 ? this.Controls[0] as ActionWindowControl : null;
                    }

                    if (nCtrlIndex == -1) {
                        break;
                    }
                    // Guards the reorder below. If the removed editor was at index 0 there is no
                    // preceding child. If the index fell past the new end of the list there is
                    // nothing to move.
                    if (nCtrlIndex - 1 < 0 || nCtrlIndex - 1 >= this.Controls.Count) {
                        break;
                    }
                    // Moves the child just in front of the removed one to the front. For example,
                    // removing the editor at index 3 brings the child now at index 2 forward.
                    this.Controls.SetChildIndex(this.Controls[nCtrlIndex - 1], 0);
                    // Every path ends the loop right after Remove, so the foreach never continues
                    // over the Controls collection it has just changed.
                    break;
                }
            }
        }

        /// <summary>
        /// True only for a name that is "Mute" followed by one or more characters that all match
        /// \d. For example, "Mute12" gives true, while "Mute" (length not above 4) and "MuteA1"
        /// give false.
        /// </summary>
        private Boolean IsMuteSeciton(string Name) {
            if (Name.Length > 4 && Name.Substring(0, 4) == "Mute") {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\d+$");
                if (regex.IsMatch(Name.Substring(4, Name.Length - 4))) {
                    return true;
                }
                else {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an editor for the new section and appends it at the back of the z-order. It is
        /// not made current and not brought forward, so the visible editor does not change.
        /// </summary>
        private void ProjectServices_SectionAdded(object sender, SectionEventArgs e) {
            // The loop trims down to one below the cap before the new editor is added, so the
            // count ends at exactly tempEditedSectionsCount. For example, 32 children drop to 31
            // and the add makes 32. If RefreshContent had raised the count to 35, four would be
            // removed.
            if (this.Controls.Count + 1 > this.tempEditedSectionsCount) {
                while (this.Controls.Count >= tempEditedSectionsCount) {
                    // The last child is the one furthest back. Its name, cursor, selection and
                    // selected channel names are saved so SetSelectedSection can restore them if
                    // the section is opened again.
                    ActionWindowControl delControl = this.Controls[this.Controls.Count - 1] as ActionWindowControl;
                    ActionWindowStatus status = new ActionWindowStatus();
                    status.Name = delControl.SectionName;
                    status.CursorLineOffset = delControl.CursorLineOffset;
                    status.HasSelectedRange = delControl.HasSelectedRange;
                    status.SelectedRange = delControl.SelectedRange;
                    foreach (IChannel id in delControl.SelectedChannels) {
                        status.SelectedPinNames.Add(id.Name);
                    }
                    actionWindowStatusList.Add(status);
                    this.Controls.RemoveAt(this.Controls.Count - 1);
                }
            }
            ActionWindowControl actionWindow = new ActionWindowControl();
            actionWindow.HorizontalTimeBase = ChipSpecification.TimeBase;
            actionWindow.VerticalTimeBase = 1f;
            actionWindow.CurrentLocationChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CurrentLocationChanged);
            actionWindow.CursorLineOffsetChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CursorLineOffsetChanged);
            actionWindow.SelectedRangeChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_SelectedRangeChanged);
            actionWindow.PreviewGraphicChanged += new EventHandler(this.actionWindow_PreviewGraphicChanged);
            actionWindow.ContentChanged += new EventHandler<ActionWindowContentChangedEventArgs>(this.actionWindow_ContentChanged);
            actionWindow.MultiChannelBeginEdit += new EventHandler<ActionWindowEventArgs>(this.actionWindow_MultiChannelBeginEdit);
            // The editor must be a child before its size is copied from the panel and LoadData
            // runs. The context menu is built with this panel as its target, so menu commands act
            // on this panel's forwarding methods.
            this.Controls.Add(actionWindow);
            actionWindow.Location = new Point(0, 0);
            actionWindow.Size = new Size(this.Width, this.Height);
            actionWindow.ContextMenuStrip = Quaneno.NorriTec.Commands.ContextMenu.ContextMenuFactory.Create(this, Quaneno.NorriTec.Commands.ContextMenu.ContextMenuTypes.ActionEditContextMenu);
            actionWindow.LoadData(e.Section);

            // A section flagged IsMute gets a disabled editor here, and SetSelectedSection keeps
            // it disabled whenever it is brought forward.
            if (e.Section.IsMute) {
                actionWindow.Enabled = false;
                
            }
            
        }

        /// <summary>
        /// Raises a new, empty SectionEditorEventArgs. Nothing from the child's
        /// ActionWindowEventArgs is passed on.
        /// </summary>
        private void actionWindow_MultiChannelBeginEdit(object sender, ActionWindowEventArgs e) {
            if (this.MultiChannelBeginEdit != null) {
                SectionEditorEventArgs args = new SectionEditorEventArgs();

                this.MultiChannelBeginEdit.Invoke(this, args);
            }
        }

        /// <summary>
        /// Passes the child's args object through unchanged. The placeholder editors made by
        /// InitializeDefaultActionWindow and RefreshContent have no ContentChanged handler
        /// attached, so their edits do not reach this event.
        /// </summary>
        private void actionWindow_ContentChanged(object sender, ActionWindowContentChangedEventArgs e) {
            if (this.ContentChanged != null) {
                this.ContentChanged.Invoke(this, e);
            }
        }

        private void ActionWaveService_CurrentSectionChanged(object sender, EventArgs e) {

        }

         /// <summary>
         /// This property and the ones after it read the current editor. With none they return
         /// fixed values: null here, Normal and General for the mode properties, (-1, -1) for
         /// ranges and coordinates, -1 for the cursor and 0 for the length.
         /// </summary>
         public IChannel SelectedChannel {
             get {
                 if (this.CurrentSection != null) {
                     return this.CurrentSection.SelectedChannel;
                 } else {
                     return null;
                 }
             }
         }

         /// <summary>
         /// With no current editor the setter does nothing. SetSelectedSection copies this mode
         /// onto an editor when it is brought forward, so the mode carries across section switches.
         /// </summary>
         public ChannelMode OperatingMode {
             get {
                 if (this.CurrentSection != null) {
                     return this.CurrentSection.OperatingMode;
                 } else {
                     return ChannelMode.Normal;
                 }
             }
             set {
                 if (this.CurrentSection != null) {
                     this.CurrentSection.OperatingMode = value;
                 }
             }
         }

         public NodeType NodeType {
             get {
                 if (this.CurrentSection != null) {
                     return this.CurrentSection.NodeType;
                 } else {
                     return NodeType.General;
                 }
             }
             set {
                 if (this.CurrentSection != null) {
                     this.CurrentSection.NodeType = value;
                 }
             }
         }

        /// <summary>
        /// The value (-1, -1) is not a real range. Callers should check HasSelectedRange, which is
        /// false whenever this fallback applies.
        /// </summary>
        public Quaneno.Action.Gui.ActionComponent.Range SelectedRange {
            get {
                if (this.CurrentSection != null) {
                    return this.CurrentSection.SelectedRange;
                } else {
                    return new Quaneno.Action.Gui.ActionComponent.Range(-1, -1);
                }
            }
        }

        public bool HasSelectedRange {
            get {
                if (this.CurrentSection != null) {
                    return this.CurrentSection.HasSelectedRange;
                } else {
                    return false;
                }
            }
        }

        public double CursorLineOffset {
            get {
                if (this.CurrentSection != null) {
                    return this.CurrentSection.CursorLineOffset;
                } else {
                    return -1;
                }
            }
        }

        public double SignalLength {
            get {
                if (this.CurrentSection != null) {
                    return this.CurrentSection.SignalLength;
                } else {
                    return 0;
                }

            }
        }

        public Quaneno.Action.Gui.ActionComponent.Coordinates CurrentLocation {
            get {
                if (this.CurrentSection != null) {
                    return this.CurrentSection.CurrentLocation;
                } else {
                    return new Quaneno.Action.Gui.ActionComponent.Coordinates(-1, -1);
                }
            }
        }


        /// <summary>
        /// Replaces every child with editors for the given sections and always returns true. The
        /// placeholder editor and all saved states from actionWindowStatusList are discarded first
        /// by ClearAll.
        /// </summary>
        public Boolean LoadData(ReadOnlyCollection<ISection> SectionsData) {
            this.ClearAll();

            this.sectionData = SectionsData;

            foreach (ISection section in SectionsData) {
                // Only sections at positions 0 to 31 get an editor now. The rest are built later
                // by SetSelectedSection when selected by name.
                if (SectionsData.IndexOf(section) >= this.tempEditedSectionsCount) {
                    break;
                }

                ActionWindowControl actionWindow = new ActionWindowControl();
                actionWindow.HorizontalTimeBase = ChipSpecification.TimeBase;
                actionWindow.VerticalTimeBase = 1f;
                actionWindow.CurrentLocationChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CurrentLocationChanged);
                actionWindow.CursorLineOffsetChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CursorLineOffsetChanged);
                actionWindow.SelectedRangeChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_SelectedRangeChanged);
                actionWindow.PreviewGraphicChanged += new EventHandler(this.actionWindow_PreviewGraphicChanged);
                actionWindow.ContentChanged += new EventHandler<ActionWindowContentChangedEventArgs>(this.actionWindow_ContentChanged);
                actionWindow.MultiChannelBeginEdit += new EventHandler<ActionWindowEventArgs>(this.actionWindow_MultiChannelBeginEdit);
                this.Controls.Add(actionWindow);
                actionWindow.Location = new Point(0, 0);
                actionWindow.Size = new Size(this.Width, this.Height);
                actionWindow.ContextMenuStrip = Quaneno.NorriTec.Commands.ContextMenu.ContextMenuFactory.Create(this, Quaneno.NorriTec.Commands.ContextMenu.ContextMenuTypes.ActionEditContextMenu);
                actionWindow.LoadData(section);

                if (section.IsMute) {
                    actionWindow.Enabled = false;
                }

                // Each new editor is moved to the front and made current, so after the loop the
                // last editor built is the visible one. For example, with 40 sections that is the
                // section at position 31.
                if (this.Controls.Count > 0) {
                    this.Controls.SetChildIndex(actionWindow, 0);
                    this.CurrentSection = actionWindow;
                }
            }

            return true;
        }

        /// <summary>
        /// Reconciles the children with sectionData after the project's section list has changed,
        /// then reapplies channel on/off states. It does nothing before LoadData has been called.
        /// </summary>
        public void RefreshContent() {

            if (this.sectionData == null) {
                return;
            }

            // With no sections, every child is replaced by a fresh placeholder editor.
            // CurrentSection is left null by ClearAll.
            if (this.sectionData.Count == 0) {
                this.ClearAll();
                this.defaultActionWindow = new ActionWindowControl();
                this.defaultActionWindow.HorizontalTimeBase = ChipSpecification.TimeBase;
                this.defaultActionWindow.VerticalTimeBase = 1f;
                this.defaultActionWindow.CurrentLocationChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CurrentLocationChanged);
                this.defaultActionWindow.CursorLineOffsetChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CursorLineOffsetChanged);
                this.defaultActionWindow.SelectedRangeChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_SelectedRangeChanged);
                this.defaultActionWindow.PreviewGraphicChanged += new EventHandler(this.actionWindow_PreviewGraphicChanged);
                this.defaultActionWindow.MultiChannelBeginEdit += new EventHandler<ActionWindowEventArgs>(this.actionWindow_MultiChannelBeginEdit);
                this.Controls.Add(this.defaultActionWindow);
                this.defaultActionWindow.Location = new System.Drawing.Point(0, 0);
                this.defaultActionWindow.Size = new System.Drawing.Size(this.Width, this.Height);
                return;
            }

            // This line dereferences CurrentSection, so the non-empty path requires an editor to
            // be current, as LoadData leaves one.
            string currentSectionName = this.CurrentSection.SectionName; 

            bool hasControl = false;
            // First pass: adds an editor for each section that has none. These editors are
            // appended at the back, get no context menu and are not counted against
            // tempEditedSectionsCount.
            for(int i=0; i<this.sectionData.Count;i++){
                hasControl = false;
                foreach (Control ctl in this.Controls) {
                    
                    if (ctl is ActionWindowControl && (ctl as ActionWindowControl).SectionName == this.sectionData[i].Name) {
                        hasControl = true;
                        break;
                    }
                }

                if (!hasControl) {
                    ActionWindowControl actionWindow = new ActionWindowControl();
                    actionWindow.HorizontalTimeBase = ChipSpecification.TimeBase;
                    actionWindow.VerticalTimeBase = 1f;
                    actionWindow.CurrentLocationChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CurrentLocationChanged);
                    actionWindow.CursorLineOffsetChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CursorLineOffsetChanged);
                    actionWindow.SelectedRangeChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_SelectedRangeChanged);
                    actionWindow.PreviewGraphicChanged += new EventHandler(this.actionWindow_PreviewGraphicChanged);
                    actionWindow.ContentChanged += new EventHandler<ActionWindowContentChangedEventArgs>(this.actionWindow_ContentChanged);
                    actionWindow.MultiChannelBeginEdit += new EventHandler<ActionWindowEventArgs>(this.actionWindow_MultiChannelBeginEdit);
                    this.Controls.Add(actionWindow);
                    actionWindow.Location = new Point(0, 0);
                    actionWindow.Size = new Size(this.Width, this.Height);
                    actionWindow.LoadData(this.sectionData[i]);
                }

                
            }

            hasControl = false;
            // Second pass: removes every child with no matching section name, including any child
            // that is not an ActionWindowControl, since hasControl stays false for it.
            for (int i = 0; i < this.Controls.Count; i++) {
                hasControl = false;
                if (this.Controls[i] is ActionWindowControl) {
                    foreach (ISection section in this.sectionData) {
                        if (section.Name == (this.Controls[i] as ActionWindowControl).SectionName) {
                            hasControl = true;
                            break;
                        }
                    }
                }
                if (!hasControl) {
                    this.Controls.Remove(this.Controls[i]);
                    // Removing a child shifts later indices down. Setting i to -1 makes the loop's
                    // i++ restart the scan at index 0, so no child is skipped.
                    i = -1;
                }
            }
       

           // Third pass: pushes each section's channel on/off state into its editor. A section
           // name held by several editors updates all of them.
           foreach (Control ctl in this.Controls) {
               if (ctl is ActionWindowControl) {
                   foreach (ISection section in this.sectionData) {
                       if (section.Name == (ctl as ActionWindowControl).SectionName) {
                           (ctl as ActionWindowControl).SetChannelOnOff(section);
                       }
                   }
               }
            }
        }

        /// <summary>
        /// Resets to a single placeholder editor. It is sized to the panel, but no event handlers
        /// are attached and it does not become CurrentSection.
        /// </summary>
        public void RestoreDefault() {
            this.ClearAll();
            this.defaultActionWindow = new ActionWindowControl();


            this.defaultActionWindow.HorizontalTimeBase = Quaneno.NorriTec.Core.ChipSpecification.TimeBase;
            this.defaultActionWindow.VerticalTimeBase = 1f; 
            this.Controls.Add(this.defaultActionWindow);
            this.defaultActionWindow.Location = new Point(0, 0);
            this.defaultActionWindow.Size = new Size(this.Width, this.Height);
        
        } 


        /// <summary>
        /// Same matching as ProjectServices_ModeStiched, but uses the caller's section list instead
        /// of a project's.
        /// </summary>
        public void SetChannelOnOff(ReadOnlyCollection<ISection> SectionsData) {
            foreach (Control ctrl in this.Controls) {
                if (ctrl is ActionWindowControl) {
                    foreach (ISection section in SectionsData) {
                        if (section.Name == (ctrl as ActionWindowControl).SectionName) {
                            (ctrl as ActionWindowControl).SetChannelOnOff(section);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the editor for SectionName visible and current. It reuses an existing child, or
        /// rebuilds the editor from sectionData when it was trimmed or never built. It returns true
        /// even when no section has that name.
        /// </summary>
        public bool SetSelectedSection(string SectionName) {
            bool hasControl = false;
            foreach (Control ctrl in this.Controls) {
                if (ctrl is ActionWindowControl) {
                    ActionWindowControl windowCtrl = ctrl as ActionWindowControl;
                    if (windowCtrl.SectionName == SectionName) {
                        hasControl = true;

                        // The new editor takes the outgoing editor's mode and paste method, so the
                        // editing mode does not change when switching sections. The outgoing
                        // editor is then disabled, leaving only the front one enabled.
                        if (this.CurrentSection != null) {
                            if (this.CurrentSection.OperatingMode != windowCtrl.OperatingMode) {
                                windowCtrl.OperatingMode = this.CurrentSection.OperatingMode;
                            }
                            if (this.CurrentSection.PasteMethod != windowCtrl.PasteMethod) {
                                windowCtrl.PasteMethod = this.CurrentSection.PasteMethod;
                            }

                            // If SectionName is already current, this disables it and the IsMute
                            // check below enables it again.
                            this.CurrentSection.Enabled = false;
                            
                        }


                        if (windowCtrl.IsMute) {
                            windowCtrl.Enabled = false;
                        }
                        else {
                            windowCtrl.Enabled = true;
                        }

                        // The editor is resized here because OnResize resizes only the current
                        // editor, so a child sent to the back may have an old size.
                        this.Controls.SetChildIndex(ctrl, 0);
                        this.CurrentSection = windowCtrl;
                        this.CurrentSection.Size = new Size(this.Width, this.Height);
                        // ReView and Refresh repaint the editor and panel right away, instead of
                        // waiting for the next invalidation.
                        this.CurrentSection.ReView();
                        this.Refresh();
                        break; 
                    }

                }
            }


            // This branch uses sectionData, so LoadData must have run before a name without an
            // editor is selected.
            if (!hasControl) {
                foreach (ISection section in this.sectionData) {
                    if (section.Name == SectionName) {
                        ActionWindowControl actionWindow = new ActionWindowControl();
                        actionWindow.HorizontalTimeBase = ChipSpecification.TimeBase;
                        actionWindow.VerticalTimeBase = 1f;
                        actionWindow.CurrentLocationChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CurrentLocationChanged);
                        actionWindow.CursorLineOffsetChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CursorLineOffsetChanged);
                        actionWindow.SelectedRangeChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_SelectedRangeChanged);
                        actionWindow.PreviewGraphicChanged += new EventHandler(this.actionWindow_PreviewGraphicChanged);
                        actionWindow.ContentChanged += new EventHandler<ActionWindowContentChangedEventArgs>(this.actionWindow_ContentChanged);
                        actionWindow.MultiChannelBeginEdit += new EventHandler<ActionWindowEventArgs>(this.actionWindow_MultiChannelBeginEdit);
                        this.Controls.Add(actionWindow);
                        actionWindow.Location = new Point(0, 0);
                        actionWindow.Size = new Size(this.Width, this.Height);
                        actionWindow.ContextMenuStrip = Quaneno.NorriTec.Commands.ContextMenu.ContextMenuFactory.Create(this, Quaneno.NorriTec.Commands.ContextMenu.ContextMenuTypes.ActionEditContextMenu);
                        actionWindow.LoadData(section);

                          

                        // Restores the first saved state whose name matches. A saved selection
                        // takes priority over the cursor offset. Selected channels are restored by
                        // name either way. Saved entries are not removed here, so several saved
                        // states can exist for one name.
                        foreach (ActionWindowStatus status in actionWindowStatusList) {
                            if (status.Name == section.Name) {
                                if (status.HasSelectedRange) {
                                    actionWindow.SetSelectedRange(status.SelectedRange.Start, status.SelectedRange.End);
                                }
                                else {
                                    actionWindow.SetCursorLineOffset(status.CursorLineOffset);
                                }
                                actionWindow.SetChannelSelected(status.SelectedPinNames);
                                break;
                            
                            }
                        }

                        if (this.CurrentSection != null) {
                            if (this.CurrentSection.OperatingMode != actionWindow.OperatingMode) {
                                actionWindow.OperatingMode = this.CurrentSection.OperatingMode;
                            }
                            if (this.CurrentSection.PasteMethod != actionWindow.PasteMethod) {
                                actionWindow.PasteMethod = this.CurrentSection.PasteMethod;
                            }

                        }

                        if (actionWindow.IsMute) {
                            actionWindow.Enabled = false;
                        }
                        else {
                            actionWindow.Enabled = true;
                        }

                        // The new editor is put at index 0 before trimming, so the loop below,
                        // which removes from the last index, never removes it.
                        this.Controls.SetChildIndex(actionWindow, 0);
                        this.CurrentSection = actionWindow;
                        // Unlike SectionAdded, this trims only while the count is above the cap,
                        // leaving exactly 32. For example, 33 children lose the one furthest back.
                        if (this.Controls.Count > this.tempEditedSectionsCount) {
                            while (this.Controls.Count > this.tempEditedSectionsCount) {
                                ActionWindowControl delControl = this.Controls[this.Controls.Count - 1] as ActionWindowControl;
                                ActionWindowStatus status = new ActionWindowStatus();
                                status.Name = delControl.SectionName;
                                status.CursorLineOffset = delControl.CursorLineOffset;
                                status.HasSelectedRange = delControl.HasSelectedRange;
                                status.SelectedRange = delControl.SelectedRange;
                                foreach (IChannel id in delControl.SelectedChannels) {
                                    status.SelectedPinNames.Add(id.Name);
                                }
                                actionWindowStatusList.Add(status);
                                this.Controls.RemoveAt(this.Controls.Count - 1);
                            }
                        }

                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the editor showing ChangedSection by its current name, renames it and changes its
        /// signal length only where they differ. It notifies ProjectServices only when a matching
        /// editor is found.
        /// </summary>
        public void SetSectionProperties(ISection ChangedSection, string SectionName, double Length){
            foreach(Control ctrl in this.Controls){
                if(ctrl is ActionWindowControl && (ctrl as ActionWindowControl).SectionName == ChangedSection.Name){
                    if((ctrl as ActionWindowControl).SectionName != SectionName){
                        (ctrl as ActionWindowControl).SectionName = SectionName;
                    }
                    if((ctrl as ActionWindowControl).SignalLength != Length){
                        (ctrl as ActionWindowControl).SetSignalLength(Length);
                    }

                    // Called even when neither the name nor the length changed.
                    ProjectServices.ChangeSectionContent();
                    break;
                    
                }
            }
        }
        

         /// <summary>
         /// Always returns true. It resets CurrentSection, removes all children including the
         /// placeholder, and drops every saved editor state.
         /// </summary>
         public bool ClearAll() {

             this.CurrentSection = null;

             this.Controls.Clear();
             // Saved states belong to the sections of the collection just unloaded. Clearing them
             // stops them from being applied to same-named sections loaded next.
             this.actionWindowStatusList.Clear();

             return true;
         }
 
         /// <summary>
         /// This method and the ones below forward to the same-named method on CurrentSection and
         /// return its result. With no current editor, each returns false and does nothing.
         /// </summary>
         public bool AddChannel(Quaneno.Action.Core.IChannel AddChannel) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.AddChannel(AddChannel);
             } else {
                 return false;
             }
         }
 
         public bool RemoveChannel(string ChannelName) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.RemoveChannel(ChannelName);
             } else {
                 return false;
             }
         }
 
         public bool RemoveChannel() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.RemoveChannel();
             } else {
                 return false;
             }
             
         }

         private bool AddNode(Quaneno.Action.Core.INode NewNode) {

             return false;
             
         }
 
         private bool RemoveNode(Quaneno.Action.Core.INode RemoveNode) {
             
             return false;
             
         }
 
         private bool DragNode(Quaneno.Action.Core.INode SrcNode, Quaneno.Action.Core.INode DecNode) {

             return false;
             
         }
 
         /// <summary>
         /// Works only on the visible section's editor. Other children are left untouched.
         /// </summary>
         public bool ClearNodes() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.ClearNodes();
             } else {
                 return false;
             }
             
         }

         /// <summary>
         /// The offset is passed through unchanged. Any range check is left to the current editor.
         /// </summary>
         public bool SetCursorLineOffset(float Offset) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.SetCursorLineOffset(Offset);
             } else {
                 return false;
             }
             
         }

         /// <summary>
         /// GoToStart and GoToEnd move within the current editor only. They report false when no
         /// section is shown.
         /// </summary>
         public bool GoToStart() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.GoToStart();
             } else {
                 return false;
             }
             
         }
 
         public bool GoToEnd() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.GoToEnd();
             } else {
                 return false;
             }
             
         }
 
         /// <summary>
         /// The zoom methods below follow the same rule: each acts on the current editor's view,
         /// and other editors keep their own zoom level.
         /// </summary>
         public bool ZoomIn() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.ZoomIn();
             } else {
                 return false;
             }
             
         }
 
        public bool ZoomInFull() {
            if (this.CurrentSection != null) {
                return this.CurrentSection.ZoomInFull();
            } else {
                return false;
            }
        }

        public bool ZoomToSelection() {
            if (this.CurrentSection != null) {
                return this.CurrentSection.ZoomToSelection();
            }
            return false;
            
        }
         public bool ZoomOut() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.ZoomOut();
             } else {
                 return false;
             }
             
         }
 
         public bool ZoomOutFull() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.ZoomOutFull();
             } else {
                 return false;
             }
             
         }

         /// <summary>
         /// Rounds Value to the nearest multiple of Unit. BotValue is the multiple found by
         /// truncating Value / Unit, and TopValue is the next one up. For example, Value 130 with
         /// Unit 62.5 gives 2 → BotValue 125, TopValue 187.5, and 130 is 5 from 125, so the result
         /// is 125.
         /// </summary>
         private double AlignToUnit(double Value, double Unit) {
             double NewValue = 0;
             double BotValue = 0, TopValue = 0;
             BotValue = ((int)(Value / Unit)) * Unit;
             TopValue = BotValue + Unit;
             // Ties go to TopValue. For example, Value 93.75 with Unit 62.5 is 31.25 from both
             // 62.5 and 125, so the result is 125.
             if (Value - BotValue < TopValue - Value) {
                 NewValue = BotValue;
             } else {
                 NewValue = TopValue;
             }

             return NewValue;
         }



        /// <summary>
        /// Sets the current editor's signal length after clamping and rounding. It then always
        /// notifies ProjectServices, and returns the editor's result. That result is forced to
        /// false when the requested length exceeds the chip's memory section length.
        /// </summary>
        public bool SetSignalLength(float NewLength) {
            bool ok = true;
            float originalLength = NewLength;
            if (this.CurrentSection != null) {
                // Lengths below one ChipSpecification.TimeBase are raised to it.
                if (NewLength < ChipSpecification.TimeBase) {
                    NewLength = ChipSpecification.TimeBase;
                }
                if (this.CurrentSection.IsMute) {
                    // For a mute section the length becomes at least 62.5 (0.0625 × 1000) and a
                    // multiple of 62.5. For example, 40 becomes 62.5, and 150 (150 % 62.5 = 25)
                    // rounds to 125.
                    float muteTime = (float)0.0625 * 1000;
                    if (NewLength < muteTime) {
                        NewLength = muteTime;
                    }
                    else if (NewLength % muteTime != 0) {
                        NewLength = (float)AlignToUnit(NewLength, muteTime);
                    }
                }
                // The notification runs even when the editor rejects the length.
                ok = this.CurrentSection.SetSignalLength(NewLength);
                ProjectServices.ChangeSectionContent();
                // The check uses the length the caller asked for, before clamping. An over-long
                // request is still applied to the editor, but the call reports false.
                if (originalLength > ChipSpecification.ChipInfo.Memory.SectionLength) {
                    ok = false;
                }
                return ok;
            }
            else {
                return false;
            }
        }

         /// <summary>
         /// Start and End are passed unchanged to the current editor, and its result is returned.
         /// </summary>
         public bool SetSelectedRange(float Start, float End) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.SetSelectedRange(Start, End);
         } else {
             return false;
             }
         }
        

        
        

         /// <summary>
         /// Both DrawLevelLow overloads, like the DrawLevelHigh pair below, pass their arguments to
         /// the matching overload of the current editor, or return false with none.
         /// </summary>
         public bool DrawLevelLow(float Start, float End) {
             if (this.CurrentSection != null) {
                return this.CurrentSection.DrawLevelLow(Start, End);
             } else {
                 return false;
             }
             
         }

         public bool DrawLevelLow() {
            if (this.CurrentSection != null) {
                return this.CurrentSection.DrawLevelLow();
             } else {
                 return false;
             }
             
         }

         public bool DrawLevelHigh(float Start, float End) {
             if (this.CurrentSection != null) {
                return this.CurrentSection.DrawLevelHigh(Start, End);
             } else {
                 return false;
             }
             
         }

         public bool DrawLevelHigh() {
             if (this.CurrentSection != null) {
                return this.CurrentSection.DrawLevelHigh();
             } else {
                 return false;
             }
             
         }


        /// <summary>
        /// The three DrawLevelControl overloads differ only in how many of Start, End and Level
        /// they pass on. Each forwards to the overload with the same parameters.
        /// </summary>
        public bool DrawLevelControl(float Start, float End, float Level)
        {
            if (this.CurrentSection != null)
            {
                return this.CurrentSection.DrawLevelControl(Start, End, Level);
            }
            else
            {
                return false;
            }

        }


        public bool DrawLevelControl(float Level)
        {
            if (this.CurrentSection != null)
            {
                return this.CurrentSection.DrawLevelControl(Level);
            }
            else
            {
                return false;
            }

        }

        public bool DrawLevelControl()
        {
            if (this.CurrentSection != null)
            {
                return this.CurrentSection.DrawLevelControl();
            }
            else
            {
                return false;
            }

        }
        

        
        
        /// <summary>
        /// DrawAscend and the DrawDescend overloads below pass their ranges and levels straight to
        /// the current editor, with no checks here.
        /// </summary>
        public bool DrawAscend(float Start, float End, float StartLevel, float EndLevel) {
            if(this.CurrentSection != null){
                return this.CurrentSection.DrawAscend(Start,End,StartLevel,EndLevel);
            }else{
                return false;
            }
        }

        public bool DrawAscend(float StartLevel, float EndLevel) {
            if(this.CurrentSection != null){
                return this.CurrentSection.DrawAscend(StartLevel,EndLevel);
            }else{
                return false;
            }
            
         }

         public bool DrawAscend() {
             if(this.CurrentSection != null){
                 return this.CurrentSection.DrawAscend();
             }else{
                 return false;
             }
             
         }

         public bool DrawDescend(float Start, float End, float StartLevel, float EndLevel) {
             if(this.CurrentSection != null){
                return this.CurrentSection.DrawDescend(Start,End,StartLevel,EndLevel);
             }else{
                 return false;
             }
             
         }

         public bool DrawDescend(float StartLevel, float EndLevel) {
             if(this.CurrentSection != null){
                return this.CurrentSection.DrawDescend(StartLevel,EndLevel);
             }else{
                 return false;
             }
             
         }

         public bool DrawDescend() {
             if(this.CurrentSection != null){
                return this.CurrentSection.DrawDescend();
             }else{
                 return false;
             }
             
         }

        

         /// <summary>
         /// Returns false without drawing when no editor is current.
         /// </summary>
         public bool DrawFlashing() {
             if(this.CurrentSection != null){
                 return this.CurrentSection.DrawFlashing();
             }else{
                 return false;
             }
             
         }

        
        
         /// <summary>
         /// DrawShift and the DrawOffset overloads below forward Start, End and Offset as given.
         /// </summary>
         public bool DrawShift(float Start, float End, float Offset) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawShift(Start, End, Offset);
             } else {
                 return false;
             }
         }

         public bool DrawShift(float Offset) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawShift(Offset);
             } else {
                 return false;
             }
             
         }

         public bool DrawShift() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawShift();
             } else {
                 return false;
             }
             
         }

         public bool DrawOffset(float Start, float End, float Offset) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawOffset(Start, End, Offset);
             } else {
                 return false;
             }
             
         }

         public bool DrawOffset(float Offset) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawOffset(Offset);
             } else {
                 return false;
             }
             
         }

         public bool DrawOffset() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawOffset();
             } else {
                 return false;
             }
             
         }
        

         /// <summary>
         /// DrawInvert and DrawReverse act on the current editor only. Editors sent to the back are
         /// not changed.
         /// </summary>
         public bool DrawInvert(float Start, float End) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawInvert(Start, End);
             } else {
                 return false;
             }
             
         }

         public bool DrawInvert() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawInvert();
             } else {
                 return false;
             }
             
         }

         public bool DrawReverse(float Start, float End) {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawReverse(Start, End);
             } else {
                 return false;
             }
             
         }

         public bool DrawReverse() {
             if (this.CurrentSection != null) {
                 return this.CurrentSection.DrawReverse();
             } else {
                 return false;
             }
             
         }

         /// <summary>
         /// The command type is passed to the current editor, which returns the result.
         /// </summary>
         public bool SectionCrossing(Quaneno.Action.Gui.ActionComponent.QuickSelectCommandType type) {

             if (this.CurrentSection != null) {
                 return this.CurrentSection.SectionCrossing(type);
             } else {
                 return false;
             }
         }

        /// <summary>
        /// Resizes the placeholder and the current editor to fill the panel. Other children keep
        /// their size until SetSelectedSection resizes them on selection.
        /// </summary>
        protected override void OnResize(EventArgs eventargs) {
            if (this.defaultActionWindow != null) {
                this.defaultActionWindow.Location = new Point(0, 0);
                this.defaultActionWindow.Size = new Size(this.Width, this.Height);
            }

            // A zero width or height is skipped, so the current editor keeps its last size rather
            // than being shrunk to nothing.
            if (this.CurrentSection != null && this.Width != 0 && this.Height != 0) {
                this.CurrentSection.Location = new Point(0, 0);
                this.CurrentSection.Size = new Size(this.Width, this.Height);
            }
            base.OnResize(eventargs);
        }

        /// <summary>
        /// Left empty so the background is not erased separately before OnPaint fills it, which
        /// would otherwise repaint the panel twice.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {

        }

        /// <summary>
        /// Fills the whole client area with the system control colour before the base paint runs.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            e.Graphics.FillRectangle(this.backgroundColor, 0, 0, this.Width, this.Height);
            base.OnPaint(e);
        }

        private void InitializeComponent() {
            this.InitializeActionEditToobar();
            this.InitializeDefaultActionWindow();
        }

        private void InitializeActionEditToobar() {
        }

        /// <summary>
        /// The placeholder is named "Default" and gets no context menu and no ContentChanged
        /// handler. It is not made current, so the forwarding methods return false until sections
        /// are loaded.
        /// </summary>
        private void InitializeDefaultActionWindow() {
            this.defaultActionWindow = new ActionWindowControl();
            this.defaultActionWindow.HorizontalTimeBase = ChipSpecification.TimeBase;
            this.defaultActionWindow.VerticalTimeBase = 1f;
            this.defaultActionWindow.Name = "Default";
            this.defaultActionWindow.CurrentLocationChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CurrentLocationChanged);
            this.defaultActionWindow.CursorLineOffsetChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_CursorLineOffsetChanged);
            this.defaultActionWindow.SelectedRangeChanged += new EventHandler<ActionWindowEventArgs>(this.actionWindow_SelectedRangeChanged);
            this.defaultActionWindow.PreviewGraphicChanged += new EventHandler(this.actionWindow_PreviewGraphicChanged);
            this.defaultActionWindow.MultiChannelBeginEdit += new EventHandler<ActionWindowEventArgs>(this.actionWindow_MultiChannelBeginEdit); 
            this.Controls.Add(this.defaultActionWindow);
            this.defaultActionWindow.Location = new Point(0, 0);
            this.defaultActionWindow.Size = new Size(this.Width, this.Height);
        }

         /// <summary>
         /// The EventArgs passed to subscribers is null, not EventArgs.Empty.
         /// </summary>
         private void actionWindow_PreviewGraphicChanged(object sender, EventArgs e) {
            if (this.PreviewGraphicChanged != null) {
                this.PreviewGraphicChanged(this, null);
             }
         }

        /// <summary>
        /// Only the selected range is copied into the new args. The child that raised the event is
        /// not identified to subscribers.
        /// </summary>
        private void actionWindow_SelectedRangeChanged(object sender, ActionWindowEventArgs e) {
            SectionEditorEventArgs args = new SectionEditorEventArgs();
            args.SelectedRange = e.SelectedRange;

            if (this.SelectedRangeChanged != null) {
                this.SelectedRangeChanged(this, args);
            }
        }

        /// <summary>
        /// Raised for any child editor's cursor change, including ones not currently at the front.
        /// </summary>
        private void actionWindow_CursorLineOffsetChanged(object sender, ActionWindowEventArgs e) {
            SectionEditorEventArgs args = new SectionEditorEventArgs();
            args.CursorLineOffset = e.CursorLineOffset;

            if (this.CursorLineOffsetChanged != null) {
                this.CursorLineOffsetChanged(this, args);
            }
        }

        /// <summary>
        /// Copies only CurrentLocation from the child's args, then raises CurrentLocationChanged if
        /// anything is subscribed.
        /// </summary>
        private void actionWindow_CurrentLocationChanged(object sender, ActionWindowEventArgs e) {
            SectionEditorEventArgs args = new SectionEditorEventArgs();
            args.CurrentLocation = e.CurrentLocation;

            if (this.CurrentLocationChanged != null) {
                this.CurrentLocationChanged(this, args);
            }
        }


        

    }
}
