/*
 * Bottom status panel of the wave view, showing the selection start, end and length and letting
 * the user type new values. WaveStatusComponent hosts a player toolbar and three
 * StatusStripSelectedItem labels. Left-clicking a label shows an embedded StatusStripTextBox; when
 * that box loses focus it hides itself and raises its event, and the label forwards the typed text
 * to WaveStatusComponent's handlers. Those handlers turn the text into a sample index with
 * RulerSystemConverter, check it against ProjectService.CurrentItem's sample count, and call
 * SetSelect or MoveBaseLine on the owning DrawWave. The labels show one-based values, while the
 * owner works with zero-based indices.
 */
using Quaneno.QSound.Factory;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    class WaveStatusComponent : Panel
    {
        #region Field
        private readonly ContextMenuStrip contextMenu;
        /// <summary>
        /// The order is significant: OnSizeChanged places start, end and length by their positions
        /// at the end of this list.
        /// </summary>
        readonly List<Control> item = new List<Control>();
        StatusStripSelectedItem start;
        StatusStripSelectedItem end;
        StatusStripSelectedItem length;
        readonly DrawWave owner;
        #endregion
        public WaveStatusComponent(object Owner, ContextMenuStrip contextMenu)
        {
            this.contextMenu = contextMenu;
            // The cast throws InvalidCastException if the owner is not a DrawWave.
            this.owner = (DrawWave)Owner;
            this.Initialize();
        }
        private void Initialize()
        {
            this.SuspendLayout();
            Quaneno.QSound.Gui.ToolBar.SimplePlayerToolStrip s1 = new Gui.ToolBar.SimplePlayerToolStrip();

            start = new StatusStripSelectedItem(contextMenu, SelectedItemType.Start);
            end = new StatusStripSelectedItem(contextMenu, SelectedItemType.End);
            length = new StatusStripSelectedItem(contextMenu, SelectedItemType.Length);

            s1.GripStyle = ToolStripGripStyle.Hidden;
            // The toolbar sits at the left edge; only the three value labels are realigned on
            // resize.
            s1.Location = new Point(3, 0);
            s1.AutoSize = true;
            s1.Dock = DockStyle.None;

            //定位
            this.Dock = DockStyle.Bottom;

            this.Name = "WaveStatusComponent";
            //初始化
            item.AddRange(new Control[] { s1, start, end, length });
            start.OnValueChange += new ValueChangeEventHandle(start_OnValueChange);
            end.OnValueChange += new ValueChangeEventHandle(end_OnValueChange);
            length.OnValueChange += new ValueChangeEventHandle(length_OnValueChange);
            this.Controls.AddRange(item.ToArray());
            this.ResumeLayout();
        }

        private void length_OnValueChange(string Text)
        {
            // Values below 0 are ignored. A length of 0 collapses the selection to a caret at
            // BaseLineStart. Any other length selects from BaseLineStart only if the last covered
            // sample exists: start 100 with length 50 needs index 149 to be below the sample
            // count.
            int value = RulerSystemConverter.GetSample(Text, true);
            if (value > -1)
            {
                if ((owner.BaseLineStart + value - 1) < ProjectService.CurrentItem.Samples.Count)
                {
                    if(value == 0)
                    {
                        owner.MoveBaseLine(owner.BaseLineStart);
                    }
                    else
                        owner.SetSelect(owner.BaseLineStart, value);
                }
            }
        }

        private void end_OnValueChange(string Text)
        {
            // The selection keeps BaseLineStart and ends inclusively at the typed sample, so end
            // 149 with start 100 gives length 50. If the end equals the start, or formats to the
            // same text as the start label, only a caret is placed.
            int value = RulerSystemConverter.GetSample(Text, false);
            var str = RulerSystemConverter.GetString(value);
            if (value >= 0 && value < ProjectService.CurrentItem.Samples.Count)
            {
                if (value != owner.BaseLineStart)
                {
                    if (str != start.Text)
                        owner.SetSelect(owner.BaseLineStart, (value - owner.BaseLineStart) + 1);
                    else
                        owner.MoveBaseLine(owner.BaseLineStart);
                }
                else
                {
                    owner.MoveBaseLine(owner.BaseLineStart);
                }
            }
        }

        private void start_OnValueChange(string Text)
        {
            // Without a selection the caret simply moves. With one, BaseLineEnd is kept and the
            // selection is rebuilt inclusively from the new start, unless the start equals the end
            // or formats to the same text as the end label, in which case the caret moves there.
            int value = RulerSystemConverter.GetSample(Text, false);
            var str = RulerSystemConverter.GetString(value);
            if (value >= 0 && value < ProjectService.CurrentItem.Samples.Count)
            {
                if (owner.SelectedLength != 0)
                {
                    if (value != owner.BaseLineEnd)
                    {
                        if (str != end.Text)
                            owner.SetSelect(value, (owner.BaseLineEnd - value) + 1);
                        else
                            owner.MoveBaseLine(value);
                    }
                    else
                    {
                        owner.MoveBaseLine(value);
                    }
                }
                else
                {
                    owner.MoveBaseLine(value);
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The labels are laid out right to left: length 3 px from the right edge, then end and
            // start, each 2 px to the left of the previous one.
            this.item[this.item.Count - 1].Location = new Point(this.Width - this.item[this.item.Count - 1].Width - 3, 3);
            this.item[this.item.Count - 2].Location = new Point(this.item[this.item.Count - 1].Location.X - this.item[this.item.Count - 2].Width - 2, 3);
            this.item[this.item.Count - 3].Location = new Point(this.item[this.item.Count - 2].Location.X - this.item[this.item.Count - 3].Width - 2, 3);
            base.OnSizeChanged(e);
        }
        //设置信息
        public void SetInformationa(int Start, int End)
        {
            // Zero-based indices are shown one-based, while -1 stays -1 and shows as blank. Length
            // is |End - Start| + 1 when an end is shown, otherwise 0. Example: Start 99 and End
            // 148 display 100, 149 and 50.
            this.start.Value = Start > -1 ? Start + 1 : Start;
            this.end.Value = End > -1 ? End + 1 : End;
            this.length.Value = this.end.Value > 0 ? Math.Abs(End - Start) + 1 : 0;
        }

        public int Start
        {
            get { return start.Value; }
            set { start.Value = value; }
        }

        public int End
        {
            get { return end.Value; }
            set { end.Value = value; }
        }

        public int Length
        {
            get { return length.Value; }
            set { length.Value = value; }
        }

    }
    class SelectedItemFactory
    {
        static readonly string[] context = new string[] 
        {  
            "Start", 
            "End", 
            "Length" 
        };
        public static string GetString(SelectedItemType Type)
        {
            // Indexes the array directly, so only the first three SelectedItemType values have
            // names.
            return context[(int)Type];
        }
    }
    class StatusStripButton : Component_Button
    {
        readonly Command.ICommand _commamd;
        public StatusStripButton(string command)
        {
            Font = PropertyService.RegularFont;
            Size = new Size(25, 25);
            // The command is looked up by name. When none is found, the button has no image or
            // tooltip and clicking it does nothing.
            _commamd = CommandFactory.GetCommand(command);
            if (_commamd != null)
            {
                Image = _commamd.Image;
                // The '&' accelerator markers are stripped so they do not show in the tooltip.
                Tooltip = _commamd.Text.Replace("&", "");
            }
            this.TabStop = false;
        }
        protected override void OnGotFocus(EventArgs e)
        {
            // On first focus the button turns off its Selectable style, and base.OnGotFocus is not
            // called.
            this.SetStyle(ControlStyles.Selectable, false);
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (_commamd != null)
            {
                _commamd.Run();
            }
        }
    }
    class StatusStripSelectedItem : Label
    {
        readonly ContextMenuStrip contextMenu;
        private readonly StatusStripTextBox editor;
        SelectedItemType itemType;
        public event ValueChangeEventHandle OnValueChange;
        /// <summary>
        /// -1 means no value and is shown as empty text.
        /// </summary>
        private int value = -1;
        public StatusStripSelectedItem(ContextMenuStrip ContextMenu, SelectedItemType Item)
        {
            itemType = Item;
            this.SuspendLayout();
            // The editor is a child of the label and stays hidden until a left click.
            editor = new StatusStripTextBox() { Visible = false };
            editor.OnValueChange += new EventHandler(editor_ValueChanged);
            editor.VisibleChanged += editor_VisibleChanged;

            this.Controls.Add(editor);
            contextMenu = ContextMenu;
            this.Name = SelectedItemFactory.GetString(Item);
            Text = string.Empty;
            AutoSize = false;
            TextAlign = ContentAlignment.MiddleCenter;
            BorderStyle = BorderStyle.Fixed3D;
            Font = PropertyService.RegularFont;
            Size = new Size(100, 20);
            this.ResumeLayout();
        }

        void editor_VisibleChanged(object sender, EventArgs e)
        {
            if (editor.Visible)
            {
                // Each time the editor opens it starts from the label's current text, fully
                // selected.
                editor.Text = this.Text;
                editor.SelectAll();
            }
        }

        void editor_ValueChanged(object sender, EventArgs e)
        {
            // The text is forwarded only once the editor is hidden, so edits made while typing are
            // not reported.
            if (!editor.Visible && OnValueChange != null)
            {
                OnValueChange(editor.Text);
            }
        }

        public int Value
        {
            get { return value; }
            set
            {
                // Setting Value only updates the display and does not raise OnValueChange;
                // negative values show as blank.
                this.value = value; Text = value >= 0 ? RulerSystemConverter.GetString(value) : string.Empty;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right && contextMenu != null)
            {
                // A right click closes any open editor. The shared menu is shown at the click
                // point, converted to screen coordinates through the parent, which is why the
                // label's own Bounds offset is added.
                editor.Visible = false;
                contextMenu.Show(this.Parent.PointToScreen(new Point(this.Bounds.X + e.Location.X, this.Bounds.Y + e.Location.Y)));
            }
            else if (e.Button == MouseButtons.Left)
            {
                this.editor.Visible = true;
            }
        }
    }
    class StatusStripTextBox : TextBox
    {
        public event EventHandler OnValueChange;
        public StatusStripTextBox()
        {
            this.SuspendLayout();
            AutoSize = false;
            Text = string.Empty;
            TextAlign = HorizontalAlignment.Center;
            Multiline = true;
            BorderStyle = BorderStyle.None;
            Font = PropertyService.RegularFont;
            this.ResumeLayout();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                // Focusing on show makes typing go straight into the box and makes a later
                // LostFocus commit the edit.
                this.Focus();
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.SelectAll();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Hiding before raising the event matters: the label forwards the text only when the
            // editor is not visible.
            Visible = false;
            if (OnValueChange != null)
            {
                OnValueChange(this, e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter hides the box, and Handled stops the '\r' from being inserted into the
            // multiline text.
            if (e.KeyChar == '\r')
            {
                Visible = false;
                e.Handled = true;
            }
            else
            {
                //判断数字/小数点/冒号/退格
                if (2 == Settings.Default.HRulerMode)
                {
                    e.Handled = !((char.IsDigit(e.KeyChar)) || e.KeyChar == '.' ||
                        e.KeyChar == ':' || e.KeyChar == '\b');
                }
                //判断数字/小数点/退格
                else if (1 == Settings.Default.HRulerMode)
                {
                    e.Handled = !((char.IsDigit(e.KeyChar)) || e.KeyChar == '.' ||
                        e.KeyChar == '\b');
                }
                //判断数字/逗号/退格
                else if (Settings.Default.HRulerMode == 0)
                {
                    e.Handled = !((char.IsDigit(e.KeyChar)) || e.KeyChar == ',' ||
                        e.KeyChar == '\b');
                }
            }
            base.OnKeyPress(e);
        }
    }
    class StatusItemFactory
    {
        static readonly string[] context = new string[] 
        {  
            "Start", 
            "End", 
            "Length" 
        };
        public static string GetString(StatusItemType Type)
        {
            // Out-of-range types give an empty string instead of an exception.
            if (context.Length > (int)Type)
            {
                return context[(int)Type];
            }
            return string.Empty;
        }
    }
}
