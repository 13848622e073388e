/*
 * Shows a selection's start, end and length in milliseconds as three text boxes under a row of
 * header labels, enabled only while a project is open. Text typed into a box is committed when the
 * box loses focus. The text is parsed, start and end are reordered when the typed value would
 * cross the other one, the length is recomputed and SelectInfoValueChanged is raised with the new
 * range. Setting StartTime or EndTime from code updates the boxes but raises no event. Enter moves
 * focus around the boxes, which triggers that commit, and the layout is computed in the
 * constructor and again on every resize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.StateWindow
{
    /// <summary>
    /// Event data carrying the committed start and end of the selection.
    /// </summary>
    public class SelectInfoArgs : EventArgs
    {
        public float StartTime { get; set; }

        public float EndTime { get; set; }

        public SelectInfoArgs() { }

        public SelectInfoArgs(float startTime, float endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
    }

    /// <summary>
    /// The static ProjectServices events subscribed in the constructor switch editing on and off.
    /// </summary>
    public class StateGroupsControl : UserControl
    {
        private GroupBox actionInfoGroupBox = null;
        private Label startTimeLabel = null;
        private Label endTimeLabel = null;
        private Label lengthLabel = null;
        private Label unitNameLabel = null;
        private TextBox startTimeTextBox = null;
        private TextBox endTimeTextBox = null;
        private TextBox lengthTextBox = null;

        /// <summary>
        /// Backing fields that the handlers also write directly, which skips the resets the
        /// property setters perform.
        /// </summary>
        private float startTime = 0.0f;
        private float endTime = 0.0f;

        public event EventHandler<SelectInfoArgs> SelectInfoValueChanged;

        /// <summary>
        /// Setting the start also clears the end to 0 and shows a length of "0", so a caller
        /// setting both values must set StartTime before EndTime.
        /// </summary>
        public float StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                startTimeTextBox.Text = startTime.ToString("G");
                lengthTextBox.Text = "0";
                endTime = 0.0f;
                endTimeTextBox.Text = endTime.ToString("G");
            }
        }

        /// <summary>
        /// A value of 0 or below stores 0 and shows length 0. Otherwise the length is end minus
        /// start; for example, start 100 and end 250 show 150.
        /// </summary>
        public float EndTime
        {
            get { return endTime; }
            set
            {
                if (value <= 0.0f)
                {
                    endTime = 0.0f;
                    lengthTextBox.Text = endTime.ToString("G");
                }
                else
                {
                    endTime = value;
                    lengthTextBox.Text = (endTime - startTime).ToString("G");
                }
                endTimeTextBox.Text = endTime.ToString("G");
            }
        }

        /// <summary>
        /// This box is never shown; it exists only so its default size can size every label and
        /// box.
        /// </summary>
        private readonly TextBox defaultTextBox = new TextBox();
        private Size defaultLabelSize = Size.Empty;

        public StateGroupsControl()
        {
            InitialComponent();
            ProjectServices.ProjectLoaded +=
                new System.EventHandler<ProjectEventArgs>(DoProjectLoaded);
            ProjectServices.ProjectClosed +=
                new EventHandler<ProjectEventArgs>(DoProjectClosed);
        }

        private void InitialComponent()
        {
            InitialSelectInfoGropBox();
        }

        /// <summary>
        /// Runs from the constructor, while Width and Height are still the control's defaults;
        /// OnResize repeats this layout with the real size.
        /// </summary>
        private void InitialSelectInfoGropBox()
        {
            defaultLabelSize = defaultTextBox.Size;

            actionInfoGroupBox = new GroupBox();
            actionInfoGroupBox.Location = new Point(4, 2);
            actionInfoGroupBox.Size = new Size(Width - 9, Height - 8);
            actionInfoGroupBox.Text = "Selection information";
            this.Controls.Add(actionInfoGroupBox);

            // The Start label is offset by one box width W so it sits above the start box in the
            // next row, where the unit label fills the first column. Both end up at the client X
            // plus 4 plus W.
            var tempLocation = new Point(
                actionInfoGroupBox.DisplayRectangle.Location.X + 4,
                actionInfoGroupBox.DisplayRectangle.Location.Y);
            // Start text label
            startTimeLabel = new Label();
            startTimeLabel.BorderStyle = BorderStyle.FixedSingle;
            startTimeLabel.Size = defaultLabelSize;
            startTimeLabel.Text = "Start";
            startTimeLabel.TextAlign = ContentAlignment.MiddleCenter;
            startTimeLabel.Location = new Point(
                tempLocation.X + defaultTextBox.Size.Width,
                tempLocation.Y);
            actionInfoGroupBox.Controls.Add(startTimeLabel);

            // End text label
            tempLocation.X += startTimeLabel.Width + defaultTextBox.Size.Width + 2;
            endTimeLabel = new Label();
            endTimeLabel.BorderStyle = BorderStyle.FixedSingle;
            endTimeLabel.Size = defaultLabelSize;
            endTimeLabel.Text = "End";
            endTimeLabel.TextAlign = ContentAlignment.MiddleCenter;
            endTimeLabel.Location = tempLocation;
            actionInfoGroupBox.Controls.Add(endTimeLabel);

            // Length text label
            tempLocation.X += endTimeLabel.Width + 2;
            lengthLabel = new Label();
            lengthLabel.BorderStyle = BorderStyle.FixedSingle;
            lengthLabel.Size = defaultLabelSize;
            lengthLabel.Text = "Length";
            lengthLabel.TextAlign = ContentAlignment.MiddleCenter;
            lengthLabel.Location = tempLocation;
            actionInfoGroupBox.Controls.Add(lengthLabel);

            // Time text label
            tempLocation.X = actionInfoGroupBox.DisplayRectangle.Location.X + 2;
            tempLocation.Y += defaultLabelSize.Height + 4;
            unitNameLabel = new Label();
            unitNameLabel.BorderStyle = BorderStyle.FixedSingle;
            unitNameLabel.Size = defaultLabelSize;
            unitNameLabel.Text = "Time(ms)";
            unitNameLabel.TextAlign = ContentAlignment.MiddleCenter;
            unitNameLabel.Location = tempLocation;
            actionInfoGroupBox.Controls.Add(unitNameLabel);

            // Start text box
            tempLocation.X += unitNameLabel.Width + 2;
            startTimeTextBox = new TextBox();
            startTimeTextBox.Name = "startTime";
            startTimeTextBox.TextAlign = HorizontalAlignment.Center;
            startTimeTextBox.Size = defaultLabelSize;
            startTimeTextBox.Text = startTime.ToString("G");
            startTimeTextBox.Location = tempLocation;
            // Boxes start disabled until DoProjectLoaded enables them.
            startTimeTextBox.Enabled = false;
            // All three boxes share the key and focus handlers, which tell the boxes apart by
            // their Name.
            startTimeTextBox.KeyPress +=
                new KeyPressEventHandler(DoKeyPress);
            startTimeTextBox.LostFocus +=
                new EventHandler(DoLostFocus);
            actionInfoGroupBox.Controls.Add(startTimeTextBox);

            // End text box
            tempLocation.X += startTimeTextBox.Width + 2;
            endTimeTextBox = new TextBox();
            endTimeTextBox.Name = "endTime";
            endTimeTextBox.Size = defaultLabelSize;
            endTimeTextBox.Text = endTime.ToString("G");
            endTimeTextBox.TextAlign = HorizontalAlignment.Center;
            endTimeTextBox.Location = tempLocation;
            endTimeTextBox.Enabled = false;
            endTimeTextBox.LostFocus +=
                new EventHandler(DoLostFocus);
            endTimeTextBox.KeyPress +=
                new KeyPressEventHandler(DoKeyPress);
            actionInfoGroupBox.Controls.Add(endTimeTextBox);

            // Length text box
            tempLocation.X += endTimeTextBox.Width + 2;
            lengthTextBox = new TextBox();
            lengthTextBox.Name = "length";
            lengthTextBox.Size = defaultLabelSize;
            lengthTextBox.Text = (endTime - startTime).ToString("G");
            lengthTextBox.TextAlign = HorizontalAlignment.Center;
            lengthTextBox.Location = tempLocation;
            lengthTextBox.Enabled = false;
            lengthTextBox.LostFocus += new EventHandler(DoLostFocus);
            lengthTextBox.KeyPress +=
                new KeyPressEventHandler(DoKeyPress);
            actionInfoGroupBox.Controls.Add(lengthTextBox);
        }

        /// <summary>
        /// Enables the boxes when a project loads and leaves the values as they were.
        /// </summary>
        private void DoProjectLoaded(object sender, ProjectEventArgs e)
        {
            startTimeTextBox.Enabled = true;
            endTimeTextBox.Enabled = true;
            lengthTextBox.Enabled = true;
        }

        /// <summary>
        /// Disables the boxes and resets start, end and length to 0 through the fields, so
        /// SelectInfoValueChanged is not raised.
        /// </summary>
        private void DoProjectClosed(object sender, ProjectEventArgs e)
        {
            startTimeTextBox.Enabled = false;
            endTimeTextBox.Enabled = false;
            lengthTextBox.Enabled = false;

            startTime = 0.0f;
            startTimeTextBox.Text = startTime.ToString();

            endTime = 0.0f;
            endTimeTextBox.Text = endTime.ToString();

            lengthTextBox.Text = ((int)(endTime - startTime)).ToString();
        }

        /// <summary>
        /// Commits a box's text when the box loses focus. Text that float.TryParse rejects shows an
        /// error and leaves the stored values unchanged, and no event is raised.
        /// </summary>
        private void DoLostFocus(object sender, EventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;
                if (string.Compare(textBox.Name, "startTime", true) == 0)
                {
                    float time = 0.0f;

                    if (textBox.Text == string.Empty || float.TryParse(textBox.Text, out time))
                    {
                        if (textBox.Text == string.Empty)
                        {
                            // Through the StartTime setter, an empty start also resets the end to
                            // 0.
                            StartTime = 0.0f;
                        }
                        else
                        {
                            // A start beyond the current end makes the old end the start and the
                            // typed value the end. For example, start 10, end 50, typed 80 gives
                            // start 50, end 80, length 30; while the end is still 0, typing 200
                            // gives start 0, end 200.
                            if (time > endTime)
                            {
                                startTime = endTime;
                                startTimeTextBox.Text = startTime.ToString();
                                EndTime = time;
                            }
                            else
                            {
                                startTime = time;
                                // Re-assigning the end through the property recomputes the length
                                // for the new start.
                                EndTime = endTime;
                            }
                        }

                        // The event fires after every successful commit, even when the values did
                        // not change.
                        if (SelectInfoValueChanged != null)
                            SelectInfoValueChanged(this, new SelectInfoArgs(startTime, endTime));
                    }
                    else
                    {
                        MessageBoxEx.Show(this, textBox.Text + " is not a valid integer value",
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else if (string.Compare(textBox.Name, "endTime", true) == 0)
                {
                    float time = 0.0f;

                    if (textBox.Text == string.Empty || float.TryParse(textBox.Text, out time))
                    {
                        if (textBox.Text == string.Empty)
                        {
                            EndTime = 0.0f;
                        }
                        else
                        {
                            // An end before the start swaps the two values. For example, start
                            // 100, end 300, typed 40 gives start 40, end 100, length 60.
                            if (time < startTime)
                            {
                                endTime = startTime;
                                startTime = time;
                                startTimeTextBox.Text = startTime.ToString();
                                EndTime = endTime;
                            }
                            else
                            {
                                EndTime = time;
                            }
                        }

                        if (SelectInfoValueChanged != null)
                            SelectInfoValueChanged(this, new SelectInfoArgs(startTime, endTime));
                    }
                    else
                    {
                        MessageBoxEx.Show(this, textBox.Text + " is not a valid integer value",
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else if (string.Compare(textBox.Name, "length", true) == 0)
                {
                    float length = 0.0f;

                    if (textBox.Text == string.Empty || float.TryParse(textBox.Text, out length))
                    {
                        if (textBox.Text == string.Empty)
                        {
                            // An empty length collapses the selection to the start; otherwise, for
                            // example, start 100 and length 50 give end 150. A sum of 0 or below
                            // is stored as 0 by the EndTime setter.
                            EndTime = startTime;
                        }
                        else
                        {
                            EndTime = startTime + length;
                        }

                        if (SelectInfoValueChanged != null)
                            SelectInfoValueChanged(this, new SelectInfoArgs(startTime, EndTime));
                    }
                    else
                    {
                        MessageBoxEx.Show(this, textBox.Text + " is not a valid integer value",
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Swallows every character that is neither Char.IsNumber nor backspace (code 8), so signs
        /// and decimal points cannot be typed. Enter fails that test too and then moves focus start
        /// to end to length to start, and leaving a box commits it through DoLostFocus.
        /// </summary>
        private void DoKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != (Char)8)
            {
                e.Handled = true;
            }

            if (e.KeyChar == (Char)Keys.Return)
            {
                TextBox textBox = sender as TextBox;
                if (string.Compare(textBox.Name, "startTime", true) == 0)
                {
                    if (endTimeTextBox != null) endTimeTextBox.Focus();
                }
                else if (string.Compare(textBox.Name, "endTime", true) == 0)
                {
                    if (lengthTextBox != null) lengthTextBox.Focus();
                }
                else if (string.Compare(textBox.Name, "length", true) == 0)
                {
                    if (startTimeTextBox != null) startTimeTextBox.Focus();
                }
            }
        }

        /// <summary>
        /// Fills the whole control with the system control colour and draws a gray border; because
        /// OnPaintBackground does nothing, the background is painted only here.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.FillRectangle(new SolidBrush(SystemColors.Control), new Rectangle(0, 0, Width, Height));
            graphics.DrawRectangle(new Pen(Color.Gray), new Rectangle(0, 0, Location.X + Width - 4, Height - 4));
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // no operations
        }

        /// <summary>
        /// Resizes the group box to fit the control and repeats the layout of
        /// InitialSelectInfoGropBox step for step, so a change to one must be copied to the other.
        /// Invalidate redraws the border at the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            actionInfoGroupBox.Location = new Point(4, 2);
            actionInfoGroupBox.Size = new Size(Width - 9, Height - 8);

            var tempLocation = new Point(
                actionInfoGroupBox.DisplayRectangle.Location.X + 4,
                actionInfoGroupBox.DisplayRectangle.Location.Y);
            startTimeLabel.Location = new Point(
                tempLocation.X + defaultTextBox.Size.Width,
                tempLocation.Y);
            startTimeLabel.Size = defaultLabelSize;

            tempLocation.X += startTimeLabel.Width + defaultTextBox.Size.Width + 2;
            endTimeLabel.Location = tempLocation;
            endTimeLabel.Size = defaultLabelSize;

            tempLocation.X += endTimeLabel.Width + 2;
            lengthLabel.Location = tempLocation;
            lengthLabel.Size = defaultLabelSize;

            tempLocation.X = actionInfoGroupBox.DisplayRectangle.Location.X + 2;
            tempLocation.Y += defaultLabelSize.Height + 4;
            unitNameLabel.Location = tempLocation;
            unitNameLabel.Size = defaultLabelSize;

            tempLocation.X += unitNameLabel.Width + 2;
            startTimeTextBox.Location = tempLocation;
            startTimeTextBox.Size = defaultLabelSize;

            tempLocation.X += startTimeTextBox.Width + 2;
            endTimeTextBox.Location = tempLocation;
            endTimeTextBox.Size = defaultLabelSize;

            tempLocation.X += endTimeTextBox.Width + 2;
            lengthTextBox.Location = tempLocation;
            lengthTextBox.Size = defaultLabelSize;

            Invalidate();
            base.OnResize(e);
        }
    }
}
