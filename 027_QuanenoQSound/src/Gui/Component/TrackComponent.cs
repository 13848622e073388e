/*
 * A vertical track bar with a caption above it, a boxed numeric readout and optional labels at its
 * top, middle and bottom. Moving the bar updates the readout to Value divided by ValueScale,
 * formatted with ValueType. It then runs the attached command and raises ValueChanged. The command
 * can come from a name passed to CommandFactory, and its Text becomes the caption. Positions are
 * worked out in OnLoad, once the label widths are known.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Command;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    internal class TrackComponent : UserControl
    {
        private readonly Component_Label display;
        private readonly Component_Label max;
        private readonly Component_Label middle;
        private readonly Component_Label min;
        private readonly Component_Label descripe;
        private ICommand _command;

        public event EventHandler ValueChanged;

        public TrackComponent(int max, int mini, int value)
        {
            SuspendLayout();
            this.max = new Component_Label(string.Empty);
            Controls.Add(this.max);
            min = new Component_Label(string.Empty);
            Controls.Add(min);
            middle = new Component_Label(string.Empty);
            Controls.Add(middle);
            // Value is set in the initializer before ValueChanged is subscribed, so building the
            // control runs no command and leaves the readout empty until OnLoad fills it.
            TrackBar = new Component_TrackBar
            {
                TickStyle = TickStyle.Both,
                Orientation = Orientation.Vertical,
                LargeChange = 5,
                Maximum = max,
                Minimum = mini,
                TickFrequency = 2,
                Value = value
            };
            TrackBar.ValueChanged += amplitude_ValueChanged;
            Controls.Add(TrackBar);

            descripe = new Component_Label(string.Empty);
            Controls.Add(descripe);
            display = new Component_Label(string.Empty)
            {
                Font = PropertyService.RegularFont,
                BorderStyle = BorderStyle.Fixed3D,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Size = new Size(40, 20)
            };
            Controls.Add(display);
            Height = 189;
            ResumeLayout();
        }

        public TrackComponent(int max, int mini, int value, string stringMax, string stringMini, string stringMiddle = "")
            : this(max, mini, value)
        {
            SuspendLayout();
            this.max.Text = stringMax;
            min.Text = stringMini;
            middle.Text = stringMiddle;
            ResumeLayout();
        }

        public TrackComponent(string command, int max, int mini, int value)
            : this(max, mini, value)
        {
            // Command is assigned after the chained constructor has created the labels; a null
            // result leaves the caption unchanged, because the setter only acts on a different
            // value.
            Command = CommandFactory.GetCommand(command);
        }

        public ICommand Command
        {
            get { return _command; }
            set
            {
                if (_command != value)
                {
                    _command = value;
                    descripe.Text = _command?.Text;
                }
            }
        }

        public TrackComponent(string command, int max, int mini, int value, string stringMax, string stringMini)
            : this(command, max, mini, value)
        {
            SuspendLayout();
            this.max.Text = stringMax;
            min.Text = stringMini;
            ResumeLayout();
        }

        public int SmallChange
        {
            get { return TrackBar.SmallChange; }
            set { TrackBar.SmallChange = value; }
        }

        public int TickFrequency
        {
            get { return TrackBar.TickFrequency; }
            set { TrackBar.TickFrequency = value; }
        }

        public float ValueScale { get; set; } = 1;

        public string ValueType { get; set; } = string.Empty;

        private void amplitude_ValueChanged(object sender, EventArgs e)
        {
            // Example: Value 15 with ValueScale 10 and ValueType "0.0" shows "1.5". ValueChanged
            // is raised with the TrackBar as sender, not this control.
            display.Text = (TrackBar.Value / ValueScale).ToString(ValueType);
            Command?.Run();
            ValueChanged?.Invoke(sender, e);
        }

        protected override void OnLoad(EventArgs e)
        {
            SuspendLayout();
            // The width grows with the wider of the max and min labels, less 15 px when that width
            // is over 2 px: labels 40 and 30 px wide make the control 85 + 25 = 110 px.
            var width = max.Width > min.Width ? max.Width : min.Width;
            width = width > 2 ? width - 15 : width;
            Size = new Size(85 + width, Height);
            // The caption, readout and bar are centred in an 80 px column; a caption 80 px or
            // wider starts at the left edge.
            descripe.Location = new Point(descripe.Width >= 80 ? 0 : (80 - descripe.Width) / 2 - 1, 1);
            display.Location = new Point((80 - display.Width) / 2 - 1, 20);
            display.Text = (TrackBar.Value / ValueScale).ToString(ValueType);
            TrackBar.Location = new Point((80 - TrackBar.Width) / 2 - 1, 41);
            TrackBar.Height = Height - 43;
            max.Location = new Point(62, 46);
            // With the default height of 189, the bar is 146 px tall from y 41, so the middle
            // label sits at 41 + 73 - 8 = 106 and the min label at 41 + 146 - 21 = 166.
            middle.Location = new Point(62, TrackBar.Location.Y + TrackBar.Height / 2 - 8);
            min.Location = new Point(62, TrackBar.Location.Y + TrackBar.Height - 21);
            ResumeLayout();

            base.OnLoad(e);
        }

        public int Value
        {
            get { return TrackBar.Value; }
            set { TrackBar.Value = value; }
        }

        public Component_TrackBar TrackBar { get; }

        /// <summary>
        /// The caption label is shared with the Command setter, so whichever is set last is shown.
        /// </summary>
        public override string Text
        {
            get { return descripe.Text; }
            set { descripe.Text = value; }
        }
    }
}
