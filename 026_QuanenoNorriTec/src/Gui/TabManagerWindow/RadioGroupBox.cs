/*
 * A group box that tracks the radio buttons placed in it, in the order they are added, and exposes
 * the checked one as an index with a change event. Child radio buttons and combo boxes get a
 * shared font, colour and enabled hook. When one of them is disabled, the box can move the
 * selection back to a default index, setting IsReturnDefault while it does so.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public class RadioGroupBox : GroupBox
    {
        public event EventHandler SelectedIndexChanged;
        public bool AllowReturnDefault { get; }
        public bool IsReturnDefault { get; private set; }
        /// <summary>
        /// The index restored on disable; it is used only when AllowReturnDefault is true.
        /// </summary>
        private readonly int defaultSelectIndex;
        private readonly List<RadioButton> radioButtons = new List<RadioButton>();
        /// <summary>
        /// Reading scans the buttons and caches the last checked index in selectedIndex, or -1 if
        /// none is checked.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                selectedIndex = -1;
                for (int i = 0; i < radioButtons.Count; i++)
                {
                    if (radioButtons[i].Checked)
                        selectedIndex = i;
                }
                return selectedIndex;
            }
            set
            {
                // Reading SelectedIndex here also refreshes selectedIndex, so the -1 branch
                // unchecks the button found by that scan.
                if (value != SelectedIndex)
                {
                    if (value == -1)
                    {
                        radioButtons[selectedIndex].Checked = false;
                        return;
                    }
                    radioButtons[value].Checked = true;
                }
            }
        }
        /// <summary>
        /// The last index reported through SelectedIndexChanged, which every read of SelectedIndex
        /// also rewrites.
        /// </summary>
        private int selectedIndex = -1;

        public RadioGroupBox()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            ForeColor = Color.DarkBlue;
            Font = new Font("Arial", 9, FontStyle.Bold);
        }

        public RadioGroupBox(bool allowReturnDefault, int defaultSelectIndex = 0)
            : this()
        {
            this.AllowReturnDefault = allowReturnDefault;
            this.defaultSelectIndex = defaultSelectIndex;
        }

        /// <summary>
        /// Only a button turning checked counts, so the old button's unchecking is ignored. For
        /// example, moving from button 0 to 1: button 1's event finds i = 1, selectedIndex goes
        /// from 0 to 1, and the event fires once.
        /// </summary>
        private void DoCheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < radioButtons.Count; i++)
            {
                if (sender is RadioButton && ((RadioButton)sender).Checked && radioButtons[i].Checked)
                {
                    if (selectedIndex == i) return;
                    selectedIndex = i;
                    if (SelectedIndexChanged != null)
                    {
                        SelectedIndexChanged(this, EventArgs.Empty);
                    }
                }

            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            if (e.Control is RadioButton || e.Control is ComboBox)
            {
                e.Control.Font = new System.Drawing.Font("Arial", 9, FontStyle.Bold);
                e.Control.ForeColor = Color.Maroon;
                e.Control.EnabledChanged += new EventHandler(DoControlEnabledChanged);
            }

            // Combo boxes are styled and hooked above but are not tracked as choices.
            if (e.Control is RadioButton)
            {
                RadioButton rdo = e.Control as RadioButton;
                rdo.CheckedChanged += new EventHandler(DoCheckedChanged);
                radioButtons.Add(rdo);
            }
            base.OnControlAdded(e);
        }

        void DoControlEnabledChanged(object sender, EventArgs e)
        {
            if (sender is Control && !((Control)sender).Enabled && AllowReturnDefault && SelectedIndex != defaultSelectIndex)
            {
                // SelectedIndexChanged handlers can read this flag to tell an automatic reset from
                // a user choice.
                IsReturnDefault = true;
                SelectedIndex = defaultSelectIndex;
                IsReturnDefault = false;
            }
        }


        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (e.Control is RadioButton)
            {
                // Removing a button shifts later buttons down one index.
                radioButtons.Remove(e.Control as RadioButton);
            }
            base.OnControlRemoved(e);

        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Fills only the invalidated area with the system control colour instead of calling
            // the base painting.
            e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
        }

    }
}
