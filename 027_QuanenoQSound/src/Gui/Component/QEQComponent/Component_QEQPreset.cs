/*
 * Builds a bordered panel with a "Preset" label, Add and Del buttons and a single-select, sorted
 * list of preset names. Selecting a name runs a load command for it and enables Del. Add and Del
 * only run commands; the list itself changes when QEQCollection raises OnAddPreset or
 * OnDeletePreset, which the constructor subscribes to. Load fills the list from an array of keys,
 * and SelectedKey reads back the current choice.
 */
using Quaneno.QSound.Collection;
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component.QEQComponent
{
    internal class Component_QEQPreset : Panel
    {
        private readonly Component_List list;
        private readonly Component_Button2 add;
        private readonly Component_Button2 remove;
        public Component_QEQPreset()
        {
            Component_Label lbl = new Component_Label("Preset")
            {
                Font = PropertyService.BoldFont2,
                Location = new Point(5, 5)
            };
            Controls.Add(lbl);
            add = new Component_Button2("Add");
            add.Click += add_Click;
            add.Width = 40;
            // List entries are added and removed through these collection events, not directly by
            // the button click handlers.
            QEQCollection.OnAddPreset += QEQService_OnAddPreset;
            QEQCollection.OnDeletePreset += QEQService_OnDeletePreset;
            Controls.Add(add);
            // Del starts disabled because no item is selected until the user picks one.
            remove = new Component_Button2("Del")
            {
                Enabled = false
            };
            remove.Click += new EventHandler(remove_Click);
            remove.Width = 40;
            Controls.Add(remove);
            list = new Component_List();
            list.SelectedIndexChanged += list_SelectedIndexChanged;
            list.Location = new Point(5, 30);
            BorderStyle = BorderStyle.Fixed3D;
            Controls.Add(list);
        }

        /// <summary>
        /// Acts only when an item is selected. When the selection clears, the handler does nothing,
        /// and Del's state is left as it was.
        /// </summary>
        private void list_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (list.SelectedItems.Count > 0)
            {
                new QEQCommand_LoadPreset(list.SelectedItems[0].Text).Run();
                remove.Enabled = true;
            }
        }

        /// <summary>
        /// The command gets the selected name. The list row disappears later, when OnDeletePreset
        /// fires. Del is then re-enabled only if something is still selected.
        /// </summary>
        void remove_Click(object sender, EventArgs e)
        {
            if (list.SelectedItems.Count > 0)
            {
                new QEQCommand_Remove(list.SelectedItems[0].Text).Run();
            }
            remove.Enabled = list.SelectedItems.Count > 0;
        }

        /// <summary>
        /// After the command runs, Del follows the current selection, which may now include the
        /// newly added item.
        /// </summary>
        private void add_Click(object sender, EventArgs e)
        {
            new QEQCommand_Add().Run();
            remove.Enabled = list.SelectedItems.Count > 0;
        }

        private void QEQService_OnAddPreset(string key)
        {
            list.Add(key);
        }

        /// <summary>
        /// The key argument is not used. Delete removes whatever row is selected, so this handler
        /// depends on the deleted preset being the selected one.
        /// </summary>
        private void QEQService_OnDeletePreset(string key)
        {
            list.Delete();
        }
        /// <summary>
        /// Returns an empty string when nothing is selected, never null.
        /// </summary>
        public string SelectedKey()
        {
            if (list.SelectedItems.Count > 0)
                return list.SelectedItems[0].Text;
            return string.Empty;
        }
        public void Load(string[] keys)
        {
            list.Load(keys);
        }

        /// <summary>
        /// Right-aligns both buttons along the top. With 40-pixel buttons and a 200-pixel client
        /// width, Del sits at x=155 and Add at x=110, leaving a 5-pixel gap. The list fills the
        /// area below y=30 with 5-pixel side margins.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {

            remove.Location = new Point(ClientSize.Width - remove.Width - 5, 3);
            add.Location = new Point(ClientSize.Width - add.Width - 50, 3);
            list.Size = new Size(ClientSize.Width - 10, ClientSize.Height - 35);
            base.OnResize(eventargs);
        }

        /// <summary>
        /// Single-column ListView with a hidden header; it holds one preset name per row.
        /// </summary>
        private class Component_List : ListView
        {
            public Component_List()
            {
                initialize();
            }
            /// <summary>
            /// Refills the list inside Suspend/ResumeLayout so the clear and the adds are laid out
            /// once, then sorts.
            /// </summary>
            public void Load(string[] keys)
            {
                SuspendLayout();
                Items.Clear();
                foreach (var key in keys)
                {
                    Items.Add(key);
                }
                Sort();
                ResumeLayout();
            }
            /// <summary>
            /// The new row is created already selected, and Select() gives the list focus. Any
            /// exception from adding or sorting is discarded.
            /// </summary>
            public void Add(string key)
            {
                try
                {
                    ListViewItem item = new ListViewItem(key) { Selected = true };
                    Items.Add(item);
                    Select();
                    Sort();
                }
                catch { }
            }
            /// <summary>
            /// MultiSelect is false, so this loop removes at most one row.
            /// </summary>
            public void Delete()
            {
                foreach (ListViewItem item in SelectedItems)
                {
                    Items.Remove(item);
                }
            }
            /// <summary>
            /// Keeps the only column 3 pixels narrower than the client area so it fills the list
            /// width.
            /// </summary>
            protected override void OnResize(EventArgs e)
            {
                Columns[0].Width = ClientSize.Width - 3;
                base.OnResize(e);
            }
            /// <summary>
            /// Sets up one column, ascending sort, a hidden header and single selection.
            /// </summary>
            private void initialize()
            {
                SuspendLayout();
                Columns.Add("Preset");
                View = View.Details;
                Sorting = SortOrder.Ascending;
                HeaderStyle = ColumnHeaderStyle.None;
                Columns[0].Width = ClientSize.Width;
                BorderStyle = BorderStyle.FixedSingle;
                MultiSelect = false;
                Name = "Preset";
                TabIndex = 0;
                TabStop = false;
                ResumeLayout();
            }
        }
    }
}
