/*
 * Shows watched registers and their values in a two-column tree while an ICE debug session runs.
 * On every debugger step or stop, RefreshPad clears the tree and rebuilds one row per entry of
 * Watches, reading each register through DeviceService and formatting it by RadixSelection.
 * _prevValues carries the last text for each watch name between refreshes, so a value that moved
 * can be flagged. InitializeComponents must run first, since it builds the tree and hooks the
 * current debugger; each later debugger change hooks the new one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Debugger;
using Debugger.AddIn.TreeModel;
using Miviria.Core.WinForms;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;

namespace Miviria.ValneBex.Gui.Pads
{
    /// <summary>
    /// The watches: registers named by the user or added from the register pads, with their
    /// values in the chosen radix. Watches holds them in the order of the list's rows; a refresh
    /// builds the rows again from Watches.
    /// </summary>
    public class WatchPad : DebuggerPad
    {
        /// <summary>
        /// Read with the same index as _radixSymbol, so the two arrays must keep the same length
        /// and order. A RadixSelection outside 0 to 2 makes Evaluate throw IndexOutOfRangeException
        /// during a session.
        /// </summary>
        private readonly int[] _radixBase = { 16, 10, 2 };
        private readonly string[] _radixSymbol = { "h", "", "b" };
        private readonly List<TextNode> _watches = new List<TextNode>();
        /// <summary>
        /// Keyed by watch name, so two watches with one name share a previous value. Entries are
        /// only added or overwritten here, never removed.
        /// </summary>
        private readonly Dictionary<string, string> _prevValues = new Dictionary<string, string>();
        private Panel _watchPanel;
        private TreeViewAdv _watchList;
        private readonly TreeColumn _nameColumn = new TreeColumn { Header = "Name", Width = 150 };
        private readonly TreeColumn _valueColumn = new TreeColumn { Header = "Value", Width = 150 };

        public override Control Control
        {
            get { return _watchPanel; }
        }

        public TreeViewAdv WatchList
        {
            get { return _watchList; }
        }

        public List<TextNode> Watches
        {
            get { return _watches; }
        }

        /// <summary>
        /// The ICE debugger has no process object; the rows take none.
        /// </summary>
        public Process Process
        {
            get { return null; }
        }

        /// <summary>
        /// 0 hexadecimal, 1 decimal, 2 binary.
        /// </summary>
        public int RadixSelection { get; set; }

        protected override void InitializeComponents()
        {
            _watchPanel = new Panel { Name = "WatchPadPanel" };
            _watchList = new TreeViewAdv
            {
                Name = "WatchList",
                UseColumns = true,
                SelectionMode = TreeSelectionMode.Single,
                Dock = DockStyle.Fill,
                HideSelection = false,
                Font = ExtTreeNode.RegularBigFont
            };
            _watchList.Columns.Add(_nameColumn);
            _watchList.Columns.Add(_valueColumn);
            _watchList.NodeControls.Add(new ItemName { ParentColumn = _nameColumn });
            _watchList.NodeControls.Add(new ItemText { ParentColumn = _valueColumn });
            _watchList.ContextMenuStrip = MenuService.CreateContextMenu(this, "/SharpDevelop/Pads/WatchPad/ContextMenu");
            _watchPanel.Controls.Add(_watchList);
            // Each column takes half the width by integer division, so a 301-pixel panel gives two
            // 150-pixel columns.
            _watchPanel.Resize += (sender, e) =>
            {
                _nameColumn.Width = _watchPanel.Width / 2;
                _valueColumn.Width = _watchPanel.Width / 2;
            };

            // Called once by hand after subscribing, so a debugger that is already current gets
            // hooked without waiting for a change.
            DebuggerService.DebuggerChanged += DebuggerChangedEventHandler;
            DebuggerChangedEventHandler(null, EventArgs.Empty);
        }

        private void DebuggerChangedEventHandler(object sender, EventArgs e)
        {
            debugger = DebuggerService.CurrentDebugger;
            if (debugger != null)
            {
                // Removing before adding leaves one subscription per event even when the same
                // debugger is reported twice.
                debugger.DebuggerStep -= UpdateWatchPadEventHandler;
                debugger.DebugStopped -= UpdateWatchPadEventHandler;
                debugger.DebuggerStep += UpdateWatchPadEventHandler;
                debugger.DebugStopped += UpdateWatchPadEventHandler;
            }
        }

        private void UpdateWatchPadEventHandler(object sender, EventArgs e)
        {
            // The tree may only be touched on the workbench thread, so a call from another thread
            // passes RefreshPad to SafeThreadAsyncCall and returns.
            if (WorkbenchSingleton.InvokeRequired)
            {
                WorkbenchSingleton.SafeThreadAsyncCall(RefreshPad);
                return;
            }
            RefreshPad();
        }

        /// <summary>
        /// Reads each watch again and builds the rows from Watches. A value that differs from the
        /// one read before is marked as changed; outside a debug session the values are empty.
        /// </summary>
        public override void RefreshPad()
        {
            _watchList.BeginUpdate();
            _watchList.Root.Children.Clear();
            foreach (TextNode watch in _watches)
            {
                AbstractNode content = Evaluate(watch);
                string prevValue;
                // A name seen for the first time keeps the node's default flag. Example: "1Ah"
                // then "1Bh" flags the second read, and "1Bh" again clears the flag; an ErrorNode
                // is never flagged.
                if (_prevValues.TryGetValue(watch.Name, out prevValue))
                {
                    content.TextChanged = !(content is ErrorNode) && prevValue != content.Text;
                }
                // Stored on every read, empty text included. A value seen during a session is
                // therefore flagged when it turns empty afterwards, and again on the next
                // session's first read.
                _prevValues[watch.Name] = content.Text;
                _watchList.Root.Children.Add(new TreeViewVarNode(Process, _watchList, content));
            }
            _watchList.EndUpdate();
        }

        private AbstractNode Evaluate(TextNode watch)
        {
            if (!DebuggerService.IsDebuggerWorking)
            {
                return new TextNode(watch.Name, string.Empty);
            }
            IceRegister register;
            if (!DeviceService.GetDeviceRegisterData(watch.Name, out register))
            {
                return new ErrorNode(watch.Name, "Unknown register");
            }
            // Example: a Value of 26 gives "1a", upper-cased to "1Ah" with selection 0, "26" with
            // 1 and "11010b" with 2.
            var node = new TextNode(watch.Name, Convert.ToString(register.Value, _radixBase[RadixSelection]).ToUpper() + _radixSymbol[RadixSelection]);
            node.Address = register.Address;
            return node;
        }
    }
}
