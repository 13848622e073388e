/*
 * Shows breakpoint bookmarks in a two-column tree inside a panel, with one folder row per file
 * path, its breakpoints as checkable child rows, and their conditions in the second column. The
 * shared list _breakpointNodes holds the top-level rows, and every change rebuilds the tree root
 * from it: bookmark-manager Added/Removed events go through AddMark/RemoveMark, and panel or
 * column resizes go through ModifiedFileNameDisplaySize. The check boxes either only flip node
 * state while a process runs, or push enable/disable to the current debugger. Enabling a
 * breakpoint first disables any other breakpoint in the "Conditional Breakpoint" folder with the
 * same address, type and page. A double-click jumps to the source line, or opens the conditional
 * breakpoint dialog for breakpoints with no positive line number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Debugger.AddIn.TreeModel;
using Miviria.Core.WinForms;
using Miviria.ValneBex.Bookmarks;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.DefaultEditor.Gui.Editor;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Project;
using Miviria.TextEditor;
using Miviria.TextEditor.Document;
using DeviceService = Miviria.ValneBex.Device.DeviceService;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Gui.Pads
{
    /// <summary>
    /// Single pad instance: the constructor stores itself in _instance, and Instance returns that
    /// field.
    /// </summary>
    public class BreakPointsPad : BookmarkPadBase
    {
        /// <summary>
        /// Created in InitializeComponents, so it is null until the constructor has run that
        /// method.
        /// </summary>
        private TreeViewAdv _breakpointList;

        private readonly Panel _breakpointPanel = new Panel();

        /// <summary>
        /// Top-level rows of the tree, one per distinct file path, in the order the first
        /// breakpoint of each path arrived. Entries are replaced by new TreeViewVarNode wrappers,
        /// never edited in place, whenever a folder's children or display name change.
        /// </summary>
        private List<TreeViewVarNode> _breakpointNodes = new List<TreeViewVarNode>();

        private readonly TreeColumn _nameColumn = new TreeColumn();
        private readonly TreeColumn _conditionColumn = new TreeColumn();

        /// <summary>
        /// Serves two roles: pixels of padding added to each measured condition width and
        /// subtracted from the panel width on resize, and the divisor that turns list width into
        /// tenths (4/10 for the name column, 6/10 as the condition minimum).
        /// </summary>
        private const int ConditionalColumnWidthDiff = 10;
        /// <summary>
        /// Pixels taken off the name column width to get the width that a compacted file path may
        /// use.
        /// </summary>
        private const int FileColumnWidthDiff = 45;

        private const string NameHeaderText = "File/Line Information";
        private const string ConditionHeaderText = "Condition";

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        private static BreakPointsPad _instance;

        public static BreakPointsPad Instance
        {
            get
            {
                // When a pad descriptor exists, only CreatePad is called and whatever _instance
                // holds afterwards is returned. The pad is constructed directly only when the
                // workbench has no descriptor for this type.
                if (_instance == null)
                {
                    PadDescriptor pad = WorkbenchSingleton.Workbench.GetPad((typeof(BreakPointsPad)));
                    if (pad != null)
                    {
                        pad.CreatePad();
                    }
                    else
                    {
                        _instance = new BreakPointsPad();
                    }
                }
                return _instance;
            }
        }

        public BreakPointsPad()
        {
            // Assigned before InitializeComponents so the instance is reachable while bookmarks
            // are being loaded and events wired.
            _instance = this;
            InitializeComponents();
        }

        public override Control Control
        {
            get
            {
                return _breakpointPanel;
            }
        }

        public TreeViewAdv TreeViewList
        {
            get
            {
                return _breakpointList;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can loop over it while AddMark, RemoveMark or
        /// ModifiedFileNameDisplaySize replace entries in the underlying list.
        /// </summary>
        public TreeViewVarNode[] ListAllNodes
        {
            get
            {
                return _breakpointNodes.ToArray();
            }
        }

        public void ClearAllTreeViewVarNodes()
        {
            // Empties only the backing list; the tree root keeps its rows until the next rebuild.
            _breakpointNodes.RemoveRange(0, _breakpointNodes.Count);
        }

        //Change the display radix behavior Mode
        // 0 for Device, 1 for Data
        public int RadixSelection { get; set; }

        /// <summary>
        /// Builds the tree and its node controls, subscribes to bookmark and workbench events, then
        /// loads existing bookmarks. Column info is set last so FindMaxConditionalWidth can measure
        /// the conditions just loaded.
        /// </summary>
        protected void InitializeComponents()
        {
            _breakpointPanel.Resize += PanelResize;
            _breakpointPanel.Name = "BreakpointPadPanel";

            #region Control initalize
            _breakpointList = new TreeViewAdv();
            _breakpointList.Columns.Add(_nameColumn);
            _breakpointList.Columns.Add(_conditionColumn);
            _breakpointList.UseColumns = true;
            _breakpointList.SelectionMode = TreeSelectionMode.Single;
            _breakpointList.LoadOnDemand = true;
            // Any change to the name column width re-compacts every folder's path text.
            _nameColumn.WidthChanged += NameColumnWidthChanged;
            {
                var nodeCheckBox = new ItemEnableCheckBox();
                nodeCheckBox.ParentColumn = _nameColumn;
                _breakpointList.NodeControls.Add(nodeCheckBox);
                nodeCheckBox.EditEnabled = true;
                // The check box handler decides between node-only toggling and debugger updates,
                // depending on whether a process is running.
                nodeCheckBox.CheckBoxChecked += NameCheckBoxOnCheckStateChanged;
            }
            {
                var nodeName = new ItemName();
                nodeName.ParentColumn = _nameColumn;
                _breakpointList.NodeControls.Add(nodeName);
            }
            {
                var nodeCondition = new ItemCondition();
                nodeCondition.ParentColumn = _conditionColumn;
                _breakpointList.NodeControls.Add(nodeCondition);
            }
            _breakpointList.AutoRowHeight = true;
            _breakpointList.ContextMenuStrip =
                MenuService.CreateContextMenu(this, "/SharpDevelop/Pads/BreakPointsPad/ContextMenu");
            _breakpointList.Dock = DockStyle.Fill;
            _breakpointList.HideSelection = false;
            _breakpointList.Font = ExtTreeNode.RegularBigFont;
            _breakpointList.DoubleClick += BreakpointListOnDoubleClick;
            _breakpointList.KeyDown += BreakpointListKeyPress;
            _breakpointList.Name = "BreakpointList";
            #endregion

            _breakpointPanel.Controls.AddRange(new Control[] { _breakpointList, CreateToolStrip() });

            // Later bookmark additions and removals reach the tree only through these two
            // handlers.
            BookmarkManager.Added += BookmarkManagerAdded;
            BookmarkManager.Removed += BookmarkManagerRemoved;
            WorkbenchSingleton.Workbench.ActiveContentChanged += WorkbenchActiveContentChanged;

            RadixSelection = 0;
            // Bookmarks that existed before the pad was created are added here one by one, through
            // the same path as Added events.
            foreach (SDBookmark mark in BookmarkManager.Bookmarks)
            {
                AddMark(mark);
            }
            // Folder rows added above were compacted with the name column's width at that moment;
            // the next resize or width change re-compacts them.
            InitializeColumnInfo();
        }

        private void WorkbenchActiveContentChanged(object sender, EventArgs e)
        {
            ITextEditorControlProvider provider = WorkbenchSingleton.Workbench.ActiveContent as ITextEditorControlProvider;

            if (provider == null)
            {
                return;
            }

            TextEditorControl textEditorControl = provider.TextEditorControl;
            if (textEditorControl == null)
            {
                return;
            }

            // Removing before adding keeps a single subscription when the same editor becomes
            // active more than once.
            textEditorControl.TextChanged -= EditorControlTextChanged;
            textEditorControl.TextChanged += EditorControlTextChanged;
        }

        /// <summary>
        /// On any text change in an active editor, every breakpoint row under every folder is
        /// refreshed. Iterating the ListAllNodes copy and ChildNodes.ToList snapshots keeps the
        /// loops valid if the lists change during the refresh.
        /// </summary>
        private void EditorControlTextChanged(object sender, EventArgs e)
        {
            foreach (TreeViewVarNode parentNode in ListAllNodes)
            {
                BreakpointFolderNode parentFolderNode = parentNode.Content as BreakpointFolderNode;
                if (parentFolderNode != null)
                {
                    foreach (
                        AbstractNode abstractNode in parentFolderNode.ChildNodes.ToList())
                    {
                        var breakpointValueNode = abstractNode as BreakpointValueNode;
                        if (breakpointValueNode != null)
                        {
                            breakpointValueNode.RefreshNode();
                        }
                    }

                }
            }
            _breakpointList.Refresh();
        }

        private void BreakpointListKeyPress(object sender, KeyEventArgs e)
        {
            // Keys are ignored while the debugger is working and the device condition is anything
            // other than Stop.
            if ((DebuggerService.IsDebuggerWorking && 
                DeviceService.GetIceCondition() != DeviceStatus.Stop))
            {
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                var treeNode = _breakpointList.SelectedNode as TreeViewVarNode;
                if (treeNode == null)
                {
                    return;
                }
                var bookmarkNode = treeNode.Content as BreakpointValueNode;
                if (bookmarkNode != null)
                {
                    SDBookmark bookmark = bookmarkNode.Bookmark;
                    // The mark is removed from its document's manager first, then from the global
                    // manager. The pad's rows are updated by the BookmarkManagerRemoved handler,
                    // not here.
                    if (bookmark.Document != null)
                        bookmark.Document.BookmarkManager.RemoveMark(bookmark);
                    BookmarkManager.RemoveMark(bookmark);
                }
            }
        }

        /// <summary>
        /// While a process runs, only the node's IsEnable flag is inverted and no debugger call is
        /// made. Otherwise the node's current IsEnable value is pushed to the debugger. For a
        /// folder, that means each child takes the folder's state and is synced one by one.
        /// </summary>
        private void NameCheckBoxOnCheckStateChanged(object sender, EnableCheckBoxCheckedEventArgs e)
        {
            var parentNode = e.Node.Content as BreakpointFolderNode;
            var subNode = e.Node.Content as BreakpointValueNode;
            if (DebuggerService.CurrentDebugger != null && DebuggerService.CurrentDebugger.IsProcessRunning)
            {
                if (parentNode != null)
                {
                    parentNode.IsEnable = !parentNode.IsEnable;
                }
                else if (subNode != null)
                {
                    subNode.IsEnable = !subNode.IsEnable;
                }
            }
            else
            {
                if (parentNode != null)
                {
                    foreach (
                        var abstractNode in parentNode.ChildNodes.ToList())
                    {
                        // A direct cast, so a folder child that is not a BreakpointValueNode
                        // raises InvalidCastException.
                        var varNode = (BreakpointValueNode)abstractNode;
                        varNode.IsEnable = parentNode.IsEnable;
                        // Conflicting breakpoints are disabled before this one is added to the
                        // debugger, so two enabled breakpoints with the same address, type and
                        // page are never sent together.
                        CheckTheSameAddressBreakpointStatus(varNode.Bookmark as BreakpointBookmark, varNode.IsEnable);
                        ChangeBreakpointBookmarkEnable(varNode.Bookmark as BreakpointBookmark, varNode.IsEnable);
                    }
                }
                else if (subNode != null)
                {
                    CheckTheSameAddressBreakpointStatus(subNode.Bookmark as BreakpointBookmark, subNode.IsEnable);
                    ChangeBreakpointBookmarkEnable(subNode.Bookmark as BreakpointBookmark, subNode.IsEnable);
                }
            }
        }

        public void ChangeBreakpointBookmarkEnable(BreakpointBookmark bookmark, bool isEnable)
        {
            // The flag is set on the bookmark even if the debugger call below throws. A null
            // Parameter selects the plain add/remove calls; any Parameter selects the conditional
            // ones.
            bookmark.IsEnabled = isEnable;
            // Don't worry about debugging.
            // If code reach here means that device is in Normal mode
            if (isEnable)
            {
                if (bookmark.Parameter == null)
                {
                    DebuggerService.CurrentDebugger.AddBreakpoint(bookmark);
                }
                else
                {
                    DebuggerService.CurrentDebugger.AddConditionalBreakpoint(bookmark);
                }
            }
            else
            {
                if (bookmark.Parameter == null)
                {
                    DebuggerService.CurrentDebugger.RemoveBreakpoint(bookmark.FileName, bookmark.LineNumber + 1, bookmark.ColumnNumber);
                }
                else
                {
                    DebuggerService.CurrentDebugger.RemoveConditionalBreakpoint(bookmark);
                }
            }
        }

        /// <summary>
        /// Runs only when isEnable is true. It scans the "Conditional Breakpoint" folder for other
        /// bookmarks whose parameter has the same Address, Type and Page, and disables each one
        /// both as a row and in the debugger. For example, enabling a breakpoint at address 0x20,
        /// page 1 disables another at 0x20, page 1 of the same type, but leaves one at 0x20, page 2
        /// alone.
        /// </summary>
        public void CheckTheSameAddressBreakpointStatus(BreakpointBookmark bookmark, bool isEnable)
        {
            if(!isEnable)
                return;
            foreach (TreeViewVarNode node in _breakpointNodes)
            {
                var parentFolderNode = node.Content as BreakpointFolderNode;
                if (parentFolderNode != null && parentFolderNode.FullPath == "Conditional Breakpoint")
                {
                    // Every child of that folder is cast to BreakpointValueNode by the foreach,
                    // and its bookmark is cast with as, so a non-breakpoint bookmark gives a null
                    // subNode.
                    foreach (BreakpointValueNode abstractNode in parentFolderNode.ChildNodes.ToList())
                    {
                        var subNode = abstractNode.Bookmark as BreakpointBookmark;
                        // Reference comparison, so the bookmark being enabled is never disabled by
                        // its own check.
                        if (subNode != bookmark)
                        {
                            // Both parameters must exist; plain breakpoints are never treated as
                            // conflicting.
                            if (subNode.Parameter != null && bookmark.Parameter != null)
                            {
                                if (subNode.Parameter.Address == bookmark.Parameter.Address)
                                {
                                    if (subNode.Parameter.Type == bookmark.Parameter.Type)
                                    {
                                        if (subNode.Parameter.Page == bookmark.Parameter.Page)
                                        {
                                            abstractNode.IsEnable = false;
                                            ChangeBreakpointBookmarkEnable(subNode, abstractNode.IsEnable);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A positive line number opens the file at that position. Otherwise, for a
        /// BreakpointBookmark with a parameter, the conditional breakpoint dialog is filled from
        /// the parameter.
        /// </summary>
        private void BreakpointListOnDoubleClick(object sender, EventArgs eventArgs)
        {
            var treeNode = _breakpointList.SelectedNode as TreeViewVarNode;
            if (treeNode == null)
            {
                return;
            }
            var bookmarkNode = treeNode.Content as BreakpointValueNode;
            if (bookmarkNode != null)
            {
                SDBookmark bookmark = bookmarkNode.Bookmark;
                if (bookmark.LineNumber > 0)
                {
                    // The jump is queued through SafeThreadAsyncCall, not run inside the
                    // double-click handler.
                    WorkbenchSingleton.SafeThreadAsyncCall(
                        () => FileService.JumpToFilePosition(bookmark.FileName, bookmark.LineNumber, bookmark.ColumnNumber));
                }
                else
                {
                    // for conditional breakpoints node.
                    var conditionalBookmark = bookmark as BreakpointBookmark;
                    if (conditionalBookmark != null)
                    {
                        #region Parameter Checking
                        if (conditionalBookmark.Parameter == null)
                        {
                            return;
                        }

                        ConditionalBreakPointParameter parameter = conditionalBookmark.Parameter;
                        // CompareType is shifted to a zero-based index and clamped. CompareType 3
                        // gives index 2, while 0 or 7 give -1 or 6 and fall back to 0.
                        int index = (int)parameter.CompareType - 1;
                        if (index < 0 || index > 5)
                        {
                            index = 0;
                        }

                        int address = parameter.Address;
                        if (parameter.Type == ConditionalBreakPointType.Execution)
                        {
                            // Execution breakpoints show the address one lower. A stored 0x101 is
                            // shown as "100" by the hex formatting below.
                            address = address - 1;
                        }

                        string addr = address.ToString("X");
                        if (!string.IsNullOrEmpty(parameter.DisplayString))
                        {
                            // A non-empty DisplayString replaces the hex address text in the
                            // dialog.
                            addr = parameter.DisplayString;
                        }
                        #region Find Free Space
                        // Only projects whose body name contains "ny6" reach the two special
                        // cases, which differ from the default call only in the last two flags.
                        // Without a display string and with exactly one register conditional
                        // breakpoint, the flags are false,true. With a display string and the
                        // conditional count at the project maximum, they are true,false.
                        if (ProjectService.GetBodyName(ProjectService.OpenSolution.StartupProject).ToLower().Contains("ny6"))
                        {
                            if (string.IsNullOrEmpty(parameter.DisplayString))
                            {
                                if (BookmarkManager.GetRegisterConditionalBreakpointNumber() == 1)
                                {
                                    ConditionalBreakpointDialog.ShowSingleInstance(addr, parameter.Page.ToString("D"),
                                        (parameter.PassCount + 1).ToString("D"), parameter.AccessType, index,
                                        parameter.CompareData.ToString("D"), (int)parameter.Type - 1, 
                                        bookmark, ProjectService.GetBodyName(ProjectService.OpenSolution.StartupProject), false, true);
                                    return;
                                }
                            }
                            else
                            {
                                if (ProjectService.GetMaxConditionalBpNumber() == BookmarkManager.GetConditionalBreakpointNumber())
                                {
                                    ConditionalBreakpointDialog.ShowSingleInstance(addr, parameter.Page.ToString("D"),
                                        (parameter.PassCount + 1).ToString("D"), parameter.AccessType, index,
                                        parameter.CompareData.ToString("D"), (int)parameter.Type - 1,
                                        bookmark, ProjectService.GetBodyName(ProjectService.OpenSolution.StartupProject), true, false);
                                    return;
                                }
                            }
                        }
                        #endregion
                        // Default case for all other projects, and for "ny6" projects that match
                        // neither special condition.
                        ConditionalBreakpointDialog.ShowSingleInstance(addr, parameter.Page.ToString("D"),
                            (parameter.PassCount + 1).ToString("D"), parameter.AccessType, index,
                            parameter.CompareData.ToString("D"), (int)parameter.Type - 1,
                            bookmark, ProjectService.GetBodyName(ProjectService.OpenSolution.StartupProject), false, false);
                        #endregion
                    }
                }
                return;
            }
        }

        private void InitializeColumnInfo()
        {
            _nameColumn.Header = NameHeaderText;
            // The name column starts at 4/10 of the list width; for example, a 500-pixel list
            // gives 200.
            _nameColumn.Width = _breakpointList.Width * 4 / ConditionalColumnWidthDiff;
            _conditionColumn.Header = ConditionHeaderText;
            _conditionColumn.Width = FindMaxConditionalWidth();

        }

        /// <summary>
        /// Applies RadixSelection to every bookmark in the "Conditional Breakpoint" folder and
        /// refreshes its row. Rows of other folders are left as they are.
        /// </summary>
        public void RefreshPad()
        {
            foreach (TreeViewVarNode parentNode in _breakpointNodes)
            {
                // A direct cast, so every top-level row is assumed to hold a BreakpointFolderNode.
                var parentFolderNode = (BreakpointFolderNode)parentNode.Content;
                if (!parentFolderNode.IsFolderNode) continue;
                if (parentFolderNode.FullPath == "Conditional Breakpoint")
                {
                    foreach (
                        AbstractNode abstractNode in new List<AbstractNode>(parentFolderNode.ChildNodes))
                    {
                        var valueNode = abstractNode as BreakpointValueNode;
                        if (valueNode != null)
                        {
                            var bookmark = valueNode.Bookmark as BreakpointBookmark;
                            if (bookmark != null)
                            {
                                bookmark.ModifiedDisplayRadix(RadixSelection);
                                valueNode.RefreshNode();
                            }
                        }
                    }

                }
            }
            _breakpointList.Refresh();
        }

        /// <summary>
        /// Returns the widest measured condition text in the "Conditional Breakpoint" folder plus
        /// 10 pixels, but never less than 6/10 of the list width. For example, a 300-pixel list
        /// sets a 180 minimum, and a condition measuring 200 pixels gives 210.
        /// </summary>
        protected int FindMaxConditionalWidth()
        {
            int itemMaxWidth = 0;
            foreach (TreeViewVarNode parentNode in _breakpointNodes)
            {
                var parentFolderNode = parentNode.Content as BreakpointFolderNode;
                if (parentFolderNode != null && parentFolderNode.FullPath == "Conditional Breakpoint")
                {
                    foreach (
                        AbstractNode abstractNode in parentFolderNode.ChildNodes.ToList())
                    {
                        Size size =
                            TextRenderer.MeasureText(
                                ((BreakpointBookmark)((BreakpointValueNode)abstractNode).Bookmark).Condition,
                                _breakpointList.Font);
                        if (size.Width + ConditionalColumnWidthDiff > itemMaxWidth)
                            itemMaxWidth = size.Width + ConditionalColumnWidthDiff;
                    }
                }
            }
            int conditionalMinimumSize = _breakpointList.Width * 6 / ConditionalColumnWidthDiff;
            if (itemMaxWidth < conditionalMinimumSize)
            {
                itemMaxWidth = conditionalMinimumSize;
            }
            return itemMaxWidth;
        }

        /// <summary>
        /// Toolbar items come from the addin tree path; the strip stretches across the pad and
        /// hides its grip.
        /// </summary>
        protected override ToolStrip CreateToolStrip()
        {
            ToolStrip toolStrip = ToolbarService.CreateToolStrip(this, "/SharpDevelop/Pads/BreakPointsPad/Toolbar");
            toolStrip.Stretch = true;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            return toolStrip;
        }

        private void BookmarkManagerAdded(object sender, BookmarkEventArgs e)
        {
            AddMark(e.Bookmark);
        }

        private void BookmarkManagerRemoved(object sender, BookmarkEventArgs e)
        {
            RemoveMark(e.Bookmark);
        }

        /// <summary>
        /// Adds a visible breakpoint bookmark as a child row, under its file's existing folder or a
        /// new folder, then rebuilds the tree root. An empty condition is shown as "N/A". A
        /// non-empty condition with a parameter whose BreakPointNumber is -1 gets a number assigned
        /// first.
        /// </summary>
        private void AddMark(SDBookmark mark)
        {
            if (!ShowBookmarkInThisPad(mark))
            {
                return;
            }
            _breakpointList.BeginUpdate();
            bool foundFlag = false;
            // Line or document changes on the bookmark later refresh its row through
            // MarkOnDocumentChanged.
            mark.DocumentChanged += MarkOnDocumentChanged;
            string condition = ((BreakpointBookmark)mark).Condition;
            if (string.IsNullOrEmpty(condition))
            {
                condition = "N/A";
            }
            #region Find Free Space
            else
            {
                var register =  ((BreakpointBookmark)mark).Parameter;
                if (register != null)
                {
                    if (register.BreakPointNumber == -1)
                    {
                        // In "ny6" projects, a parameter with a display string always gets number
                        // 4, and one without gets a number from DebuggerService. In "ny8" projects
                        // a number from DebuggerService is always used. That assignment runs last,
                        // so a name containing both strings ends up with the "ny8" number.
                        string bodyName = ProjectService.GetBodyName(ProjectService.OpenSolution.StartupProject).ToLower();
                        if (bodyName.Contains("ny6"))
                        {
                            if (string.IsNullOrEmpty(register.DisplayString))
                            {
                                int number = DebuggerService.GetConditionalBreakpointNumber();
                                register.BreakPointNumber = number;
                            }
                            else
                            {
                                register.BreakPointNumber = 4;
                            }
                        }
                        if (bodyName.Contains("ny8"))
                        {
                            int number = DebuggerService.GetConditionalBreakpointNumber();
                            register.BreakPointNumber = number;
                        }
                    }
                }
            }
            #endregion
            foreach (TreeViewVarNode node in _breakpointNodes)
            {
                var parentFolderNode = (BreakpointFolderNode)node.Content;
                // Folders are matched on FullPath, the uncompacted file name, not on the possibly
                // shortened display text.
                if (parentFolderNode.IsFolderNode && parentFolderNode.FullPath == mark.FileName)
                {
                    IEnumerable<AbstractNode> childenList = parentFolderNode.ChildNodes;
                    List<AbstractNode> importList = new List<AbstractNode>();
                    if (childenList != null)
                    {
                        importList = childenList.ToList();
                    }
                    var newNode = new BreakpointValueNode(condition, mark.IsEnabled, mark);
                    importList.Add(newNode);
                    // The child list is copied, extended and reassigned instead of being edited in
                    // place.
                    parentFolderNode.ChildNodes = importList;
                    // The index is taken before removal so the rebuilt wrapper goes back into the
                    // same position, keeping the file order stable.
                    int nodeIndex = _breakpointNodes.FindIndex((a => a == node));
                    _breakpointNodes.Remove(node);
                    var modifiedNode = new TreeViewVarNode(null, _breakpointList, parentFolderNode);
                    _breakpointNodes.Insert(nodeIndex, modifiedNode);
                    // A newly added enabled breakpoint disables same-address conditional
                    // breakpoints, just as it would if its check box were ticked.
                    CheckTheSameAddressBreakpointStatus(mark as BreakpointBookmark, newNode.IsEnable);
                    foundFlag = true;
                    break;
                }
            }
            if (!foundFlag)
            {
                // A first breakpoint for a file creates a folder whose display text is the path
                // compacted to the name column width minus 45.
                var parentNode = new BreakpointFolderNode(
                    GetCompactedString(mark.FileName, _breakpointList.Font, _nameColumn.Width - FileColumnWidthDiff), mark.FileName, true);
                var node = new BreakpointValueNode(condition, mark.IsEnabled, mark);
                if (!mark.IsEnabled)
                {
                    // this parent node should be disable too.
                    parentNode.IsEnable = false;
                }
                var lists = new List<AbstractNode> { node };
                parentNode.ChildNodes = lists;
                var modifiedNode = new TreeViewVarNode(null, _breakpointList, parentNode);
                _breakpointNodes.Add(modifiedNode);
            }
            // The root is cleared and refilled from _breakpointNodes between BeginUpdate and
            // EndUpdate, so the tree shows the rebuilt list in one repaint.
            _breakpointList.Root.Children.Clear();
            foreach (var variableNode in _breakpointNodes)
            {
                _breakpointList.Root.Children.Add(variableNode);
            }
            _breakpointList.ExpandAll();
            _breakpointList.EndUpdate();
        }

        /// <summary>
        /// Refreshes the rows in the bookmark's file folder whose line number equals the bookmark's
        /// current line. Every breakpoint on that line is refreshed, not only the sender.
        /// </summary>
        private void MarkOnDocumentChanged(object sender, EventArgs eventArgs)
        {
            //deal with the node of the list
            var bookmark = sender as BreakpointBookmark;
            if (bookmark == null)
                return;
            foreach (TreeViewVarNode node in _breakpointNodes)
            {
                var parentFolderNode = (BreakpointFolderNode)node.Content;
                if (parentFolderNode.FullPath != bookmark.FileName)
                    continue;
                foreach (BreakpointValueNode childNode in parentFolderNode.ChildNodes.ToList())
                {
                    if (childNode.Bookmark.LineNumber != bookmark.LineNumber)
                        continue;
                    childNode.RefreshNode();
                }
            }
            _breakpointList.Refresh();
        }

        /// <summary>
        /// Removes the first child row that holds this exact bookmark and releases its conditional
        /// number through DebuggerService. If the folder has children left, it is rewrapped at the
        /// same index; otherwise it is dropped. For example, deleting a file's only breakpoint
        /// removes the file's folder row.
        /// </summary>
        private void RemoveMark(SDBookmark mark)
        {
            if (!ShowBookmarkInThisPad(mark))
            {
                return;
            }
            _breakpointList.BeginUpdate();
            var breakpointMark = (BreakpointBookmark)mark;
            foreach (TreeViewVarNode node in _breakpointNodes)
            {
                var parentFolderNode = (BreakpointFolderNode)node.Content;
                int nodeIndex;
                if (parentFolderNode.IsFolderNode && parentFolderNode.FullPath == breakpointMark.FileName)
                {
                    var childenList = new List<AbstractNode>(parentFolderNode.ChildNodes);
                    foreach (var abstractNode in childenList)
                    {
                        var valueNode = abstractNode as BreakpointValueNode;
                        if (valueNode != null && valueNode.Bookmark == mark)
                        {
                            childenList.Remove(abstractNode);

                            if (breakpointMark.Parameter != null)
                            {
                                DebuggerService.RemoveConditionalBreakpointNumber(breakpointMark.Parameter.BreakPointNumber);
                            }
                            // Only one matching child is removed per call, and the loop stops at
                            // the first matching folder.
                            break;
                        }
                    }
                    parentFolderNode.ChildNodes = childenList;
                    nodeIndex = _breakpointNodes.FindIndex((a => a == node));

                    _breakpointNodes.Remove(node);
                    // The folder is already out of _breakpointNodes here, so breaking out leaves
                    // it deleted.
                    if (childenList.Count == 0)
                    {
                        break;
                    }

                    var modifiedNode = new TreeViewVarNode(null, _breakpointList, parentFolderNode);
                    _breakpointNodes.Insert(nodeIndex, modifiedNode);
                    break;
                }
            }
            _breakpointList.Root.Children.Clear();
            foreach (var variableNode in _breakpointNodes)
            {
                _breakpointList.Root.Children.Add(variableNode);
            }
            _breakpointList.ExpandAll();
            _breakpointList.EndUpdate();
        }

        protected override bool ShowBookmarkInThisPad(SDBookmark mark)

        {
            // Only bookmarks flagged visible for bookmark pads and of type BreakpointBookmark are
            // shown; all other bookmarks are ignored by AddMark and RemoveMark.
            return (mark.IsVisibleInBookmarkPad && (mark is BreakpointBookmark));
        }

        protected void PanelResize(object sender, EventArgs e)
        {
            // Splits the panel width minus 10 into fifths, giving two to the name column and three
            // to the condition column. A 510-pixel panel gives 100 per fifth, so the columns are
            // 200 and 300. Integer division drops any remainder.
            int avgWidth = (_breakpointPanel.Width - ConditionalColumnWidthDiff) / 5;
            _breakpointList.Columns[0].Width = avgWidth * 2;
            _breakpointList.Columns[1].Width = avgWidth * 3;
            ModifiedFileNameDisplaySize();
        }

        private void NameColumnWidthChanged(object sender, EventArgs e)
        {
            ModifiedFileNameDisplaySize();
        }

        /// <summary>
        /// Rebuilds every folder row with its path compacted to the current name column width minus
        /// 45. The new folder shares the old one's child list. When that width is zero or less, the
        /// existing row is kept unchanged.
        /// </summary>
        protected void ModifiedFileNameDisplaySize()
        {
            _breakpointList.BeginUpdate();
            var modifiedContent = new List<TreeViewVarNode>(_breakpointNodes.Count);
            foreach (TreeViewVarNode node in _breakpointNodes)
            {
                var parentFolderNode = (BreakpointFolderNode)node.Content;
                int nodeWidth = _nameColumn.Width - FileColumnWidthDiff;
                if (nodeWidth <= 0)
                {
                    modifiedContent.Add(node);
                }
                else
                {
                    var clonedNode = new BreakpointFolderNode(
                        GetCompactedString(parentFolderNode.FullPath, _breakpointList.Font, nodeWidth), parentFolderNode.FullPath, true);
                    clonedNode.ChildNodes = parentFolderNode.ChildNodes;
                    var modifiedNode = new TreeViewVarNode(null, _breakpointList, clonedNode);
                    modifiedContent.Add(modifiedNode);
                }
            }
            // The predicate matches every non-null entry, so this empties the list before the
            // rebuilt rows are added back in the same order.
            _breakpointNodes.RemoveAll((a => a != null));
            foreach (var variableNode in modifiedContent)
            {
                _breakpointNodes.Add(variableNode);
            }
            _breakpointList.Root.Children.Clear();
            foreach (var variableNode in _breakpointNodes)
            {
                _breakpointList.Root.Children.Add(variableNode);
            }
            _breakpointList.ExpandAll();
            _breakpointList.EndUpdate();
        }

        /// <summary>
        /// ModifyString makes TextRenderer write the ellipsized path into the string's own buffer,
        /// so a separate copy is measured to leave the caller's string untouched. The written text
        /// keeps the original length and is ended by '\0', which is trimmed off. A '\0' at index 0
        /// leaves the copy as it is.
        /// </summary>
        protected string GetCompactedString(string stringToCompact, Font font, int maxWidth)
        {
            string stringTemp = string.Copy(stringToCompact);
            var suggestSize = new Size(maxWidth, 0);
            var formatFlag = TextFormatFlags.ModifyString | TextFormatFlags.PathEllipsis;
            TextRenderer.MeasureText(stringTemp, font, suggestSize, formatFlag);
            int pstFind = stringTemp.IndexOf('\0');
            if (pstFind > 0)
            {
                stringTemp = stringTemp.Substring(0, pstFind); /* terminate the string */
            }
            return stringTemp;
        }
    }
}
