/*
 * A preset picker panel with a bold "Preset" title, "Add" and "Del" buttons in the top-right
 * corner, and a single-column sorted list below them. Clicks on the buttons and the list are
 * passed out through the three public events, and the caller then changes the list with Load, Add
 * and Remove. After each forwarded click the Del button's enabled state is worked out again from
 * the list selection. Child controls are laid out again on every resize, and Dispose detaches the
 * click handlers before the base disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{

    class ComponentPreset : System.Windows.Forms.Panel
    {
        private Component_List list;
        private Component_Button2 add;
        private Component_Button2 remove;

        /// <summary>
        /// These events pass on the inner button's or list's own sender and arguments, so a handler
        /// receives that child control as sender, not this panel.
        /// </summary>
        public event EventHandler OnAddButtonClick;
        public event EventHandler OnRemoveButtonClick;
        public event EventHandler OnSelectedItem;

        public ComponentPreset()
        {
            // The title sits at y = 5 and the list starts at y = 30, which leaves a 25 px header
            // band for the title and the two buttons.
            Component_Label title = new Component_Label("Preset") { Font=PropertyService.BoldFont2, Location = new System.Drawing.Point(5, 5) };

            this.Controls.Add(title);

            add = new Component_Button2("Add"); ;
            add.Click += new System.EventHandler(this.add_Click);

            add.Width = 40;
            this.Controls.Add(add);

            // Del starts disabled because the list starts with no selection, and list_Click
            // enables it later.
            remove = new Component_Button2("Del") { Enabled = false };
            remove.Click += new System.EventHandler(this.remove_Click);

            remove.Width = 40;
            this.Controls.Add(remove);

            list = new Component_List();
            list.Click += new System.EventHandler(this.list_Click);
            list.Location = new System.Drawing.Point(5, 30);
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(list);
        }

        /// <summary>
        /// Returns the text of the first selected item, or String.Empty when nothing is selected,
        /// so callers must treat an empty string as "no preset".
        /// </summary>
        public string SelectedKey
        {
            get
            {
                if (list.SelectedItems.Count > 0)
                {
                    return list.SelectedItems[0].Text;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public void Load(string[] keys)
        {
            list.Load(keys);
        }

        public void Add(string key)
        {
            list.Add(key);
        }

        /// <summary>
        /// This removes only the selected rows from the display and raises no event.
        /// </summary>
        public void Remove()
        {
            list.Delete();
        }

        protected override void OnResize(System.EventArgs eventargs)
        {
            // With both buttons 40 px wide and a client width W, Del spans W-45 to W-5 and Add
            // spans W-90 to W-50, which leaves a 5 px gap between them.
            remove.Location = new System.Drawing.Point(this.ClientSize.Width - remove.Width - 5, 3);
            add.Location = new System.Drawing.Point(this.ClientSize.Width - add.Width - 50, 3);
            // The list keeps 5 px margins on the left and right and fills from y = 30 down to 5 px
            // above the bottom, hence the width minus 10 and the height minus 35.
            list.Size = new System.Drawing.Size(this.ClientSize.Width - 10, this.ClientSize.Height - 35);
            base.OnResize(eventargs);
        }

        protected override void Dispose(bool disposing)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method.
            add.Click -= new System.EventHandler(this.add_Click);
            remove.Click -= new System.EventHandler(this.remove_Click);
            list.Click -= new System.EventHandler(this.list_Click);

            base.Dispose(disposing);
        }

        #region Event Sources

        private void remove_Click(object sender, System.EventArgs e)
        {
            if (OnRemoveButtonClick != null) { OnRemoveButtonClick(sender, e); }
            // The selection is read again after the outside handler has run, because that handler
            // may have removed the selected item.
            remove.Enabled = list.SelectedItems.Count > 0;
        }

        private void list_Click(object sender, System.EventArgs e)
        {
            // A click that leaves nothing selected raises no event and leaves the Del button as it
            // is.
            if (list.SelectedItems.Count > 0)
            {
                if (OnSelectedItem != null) { OnSelectedItem(sender, e); }
                remove.Enabled = true;
            }
        }

        private void add_Click(object sender, System.EventArgs e)
        {
            if (OnAddButtonClick != null) { OnAddButtonClick(sender, e); }
            remove.Enabled = list.SelectedItems.Count > 0;
        }

        #endregion

        /// <summary>
        /// A details-mode ListView with one headerless column, ascending sort and single selection,
        /// which holds the preset keys as item text.
        /// </summary>
        class Component_List : System.Windows.Forms.ListView
        {
            public Component_List()
            {
                initialize();
            }

            #region Public Method

            public void Load(string[] keys)
            {
                // Layout is suspended so that clearing and refilling many rows does not lay out
                // the control once for each row.
                this.SuspendLayout();
                this.Items.Clear();

                foreach (string key in keys)
                {
                    this.Items.Add(key);
                }

                this.Sort();

                this.ResumeLayout();
            }

            public void Add(string key)
            {
                try
                {
                    // The new item is marked selected before it is added. Select() then moves
                    // focus to the list so the selection shows.
                    ListViewItem item = new ListViewItem(key) { Selected = true };
                    this.Items.Add(item);

                    this.Select();
                    this.Sort();
                }
                catch
                {
                }
            }

            public void Delete()
            {
                foreach (ListViewItem item in this.SelectedItems)
                {
                    this.Items.Remove(item);
                }
            }

            #endregion

            protected override void OnResize(System.EventArgs e)
            {
                // Columns[0] exists because initialize adds it in the constructor. Keeping it 3 px
                // narrower than the client area fills the row without a horizontal scrollbar.
                this.Columns[0].Width = this.ClientSize.Width - 3;
                base.OnResize(e);
            }

            #region Private Method

            private void initialize()
            {
                this.SuspendLayout();

                this.Columns.Add("Preset");
                this.View = System.Windows.Forms.View.Details;

                this.Sorting = System.Windows.Forms.SortOrder.Ascending;
                this.HeaderStyle = ColumnHeaderStyle.None;
                this.Columns[0].Width = this.ClientSize.Width;
                this.BorderStyle = BorderStyle.FixedSingle;
                this.MultiSelect = false;
                this.Name = "Preset";
                this.TabIndex = 0;
                this.TabStop = false;
                this.ResumeLayout();
            }

            #endregion
        }
    }
}
