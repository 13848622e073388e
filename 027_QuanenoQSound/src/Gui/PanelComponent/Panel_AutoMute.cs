using Quaneno.QSound.Command;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_AutoMute : ContextPanel
    {
        /// <summary>
        /// The command is looked up while the field initializer runs, before the constructor body.
        /// Its Text then replaces the "Min. Length" caption set in the BaseTimeComponent
        /// constructor.
        /// </summary>
        private readonly BaseTimeComponent baseTime = new BaseTimeComponent() { Command = CommandFactory.GetCommand("TrimMiniLengthCommand") };
        /// <summary>
        /// The field initializer assigns NoiseGateCommand, whose Text replaces the "Noise Gate"
        /// caption. A null command leaves the caption null.
        /// </summary>
        private readonly VolumnComponent amplitude = new VolumnComponent() { Command = CommandFactory.GetCommand("NoiseGateCommand") };

        /// <summary>
        /// The <see cref="int" />...
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        public int BaseTimeSelectItem
        {
            // This is the minimum length in milliseconds, as an int.
            get => baseTime.Value;
            set => baseTime.Value = value;
        }

        /// <summary>
        /// The <see cref="int" />...
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        public int VolumeValue
        {
            // This is the threshold in hundredths of a decibel, from -8000 (-80 dB) to 0 (0 dB).
            get => amplitude.Value;
            set => amplitude.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Panel_AutoMute"/> class.
        /// </summary>
        public Panel_AutoMute()
        {
            // Enabled is read from TrimEnabledCommand only once, here. Nothing in this class
            // updates it when trimming is switched later.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            amplitude.Location = new Point(10, 10);
            baseTime.Location = new Point(10, 153);
            Controls.AddRange(new Control[] { amplitude, baseTime });
            Enabled = CommandFactory.GetCommand("TrimEnabledCommand").Checked;
            Size = new Size(110, 207);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The BaseTimeComponent
        /// 最短操作时间
        /// </summary>
        internal class BaseTimeComponent : UserControl
        {
            /// <summary>
            /// Defines the label
            /// </summary>
            private readonly Component_Label label = new Component_Label() { AutoSize = true };
            /// <summary>
            /// Defines the ms
            /// </summary>
            private readonly Component_Label system = new Component_Label("ms");
            /// <summary>
            /// Defines the BaseTime
            /// </summary>
            private readonly ValueUpDown BaseTime = new ValueUpDown(8, 1000, 1);

            /// <summary>
            /// Defines the _command
            /// </summary>
            private ICommand _command = null;

            /// <summary>
            /// Initializes a new instance of the <see cref="BaseTimeComponent"/> class.
            /// </summary>
            public BaseTimeComponent()
            {
                Text = "Min. Length";
                Initialize();
            }

            /// <summary>
            /// Gets or sets the Command
            /// </summary>
            public ICommand Command
            {
                get => _command;
                set
                {
                    // Assigning the same command again is skipped, so the label text is only
                    // rewritten on a real change.
                    if (!ReferenceEquals(_command, value))
                    {
                        _command = value;
                        // A null command sets the label text to null, which clears the caption.
                        Text = _command?.Text;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the Text
            /// </summary>
            public override string Text
            {
                // Text is routed to the caption label, so setting Text on this control relabels
                // the caption rather than the control itself.
                get { return label.Text; }
                set { label.Text = value; }
            }

            /// <summary>
            /// 初始化窗口.
            /// </summary>
            private void Initialize()
            {
                SuspendLayout();
                label.SuspendLayout();
                system.SuspendLayout();
                BaseTime.SuspendLayout();
                Controls.AddRange(new Control[] { label, BaseTime, system });
                // The stored value is applied before ValueChanged is hooked on the next lines.
                // Loading the saved setting therefore does not run the command.
                Value = ImproveSoundService.CurrentItem.Trim.MiniLength;
                BaseTime.Location = new Point(3, 20);
                BaseTime.ValueChanged += BaseTime_ValueChanged;
                Size = new Size(90, 45);
                BaseTime.ResumeLayout();
                system.ResumeLayout();
                label.ResumeLayout();
                ResumeLayout();
            }

            /// <summary>
            /// Gets or sets the Value
            /// </summary>
            public int Value
            {
                // The cast truncates any fractional part of the up-down value.
                get => (int)BaseTime.Value;
                set => BaseTime.Value = value;
            }

            /// <summary>
            /// The OnLoad
            /// </summary>
            /// <param name="e">The <see cref="EventArgs"/></param>
            protected override void OnLoad(EventArgs e)
            {
                SuspendLayout();
                label.Location = new System.Drawing.Point(0, 0);
                system.Location = new System.Drawing.Point(65, 23);
                ResumeLayout();
                base.OnLoad(e);
            }

            /// <summary>
            /// The BaseTime_ValueChanged
            /// </summary>
            /// <param name="sender">The <see cref="object"/></param>
            /// <param name="e">The <see cref="EventArgs"/></param>
            private void BaseTime_ValueChanged(object sender, EventArgs e)
            {
                // Every change of the field runs the command, including each single step.
                Command?.Run();
            }
        }

        /// <summary>
        /// The VolumnComponent
        /// 响度
        /// </summary>
        internal class VolumnComponent : UserControl
        {
            /// <summary>
            /// The AmplitudeTrackBar
            /// </summary>
            private class AmplitudeTrackBar : Component_TrackBar
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="AmplitudeTrackBar"/> class.
                /// 滑动条
                /// </summary>
                /// <param name="X">The <see cref="int"/></param>
                /// <param name="Y">The <see cref="int"/></param>
                public AmplitudeTrackBar(int X, int Y)
                {
                    SuspendLayout();
                    Orientation = Orientation.Vertical;
                    // The scale is in hundredths of a decibel. 0 is 0 dB and -8000 is -80 dB, the
                    // floor that means silence.
                    Maximum = 0;
                    Minimum = -8000;
                    // The bar starts at the floor. The saved value replaces this in
                    // VolumnComponent.Initialize.
                    Value = -8000;
                    // 10 units equal 0.1 dB per small step.
                    SmallChange = 10;
                    // 2000 units give one tick every 20 dB.
                    TickFrequency = 2000;
                    TickStyle = TickStyle.Both;
                    Size = new Size(30, 75);
                    Location = new Point(X, Y);
                    ResumeLayout();
                }
            }

            /// <summary>
            /// The PercentLabel
            /// </summary>
            private class PercentLabel : System.Windows.Forms.Label
            {
                /// <summary>
                /// Defines the value
                /// </summary>
                private float value = 0;

                /// <summary>
                /// Initializes a new instance of the <see cref="PercentLabel"/> class.
                /// </summary>
                /// <param name="X">The <see cref="int"/></param>
                /// <param name="Y">The <see cref="int"/></param>
                public PercentLabel(int X, int Y)
                {
                    SuspendLayout();
                    Font = PropertyService.RegularFont;
                    TextAlign = ContentAlignment.MiddleCenter;
                    AutoSize = false;
                    // This shows "[ 0% ]" until the component sets the real level.
                    Value = -8000;
                    Size = new Size(70, 23);
                    Location = new Point(X, Y);
                    ResumeLayout();
                }

                /// <summary>
                /// 值
                /// </summary>
                public float Value
                {
                    get => value; set
                    {
                        //二次修正:当值小于-80dB时取消显示百分比
                        if (value <= -8000)
                        {
                            this.value = -8000;
                            Text = "[ 0% ]";
                        }
                        else
                        {
                            this.value = value;
                            // Hundredths of a decibel are turned into decibels before conversion.
                            // For example, -600 becomes -6 dB, which shows as "[ 50.12% ]".
                            Text = "[ " + DBConvertToPercent(value / 100) + "% ]";
                        }
                    }
                }

                /// <summary>
                /// The DBConvertToPercent
                /// 转化百分比值
                /// </summary>
                /// <param name="value">The <see cref="float"/></param>
                /// <returns>The <see cref="string"/></returns>
                private string DBConvertToPercent(float value)
                {
                    // -80 dB or below shows as "0", matching the clamp in Value.
                    if (value <= -80)
                    {
                        return "0";
                    }

                    // This is an amplitude ratio, 10^(dB/20). -20 dB gives 10^-1, shown as
                    // "10.00".
                    float i = value / 20;
                    var j = System.Math.Pow(10, i);
                    return String.Format("{0:F2}", j * 100);
                }
            }

            /// <summary>
            /// The FLOATTextBox
            /// </summary>
            private class FLOATTextBox : TextBox
            {
                /// <summary>
                /// Defines the regex
                /// </summary>
                private readonly Regex regex = new Regex("[0-9]");

                /// <summary>
                /// Defines the value
                /// </summary>
                private float value = -8000; //保留分贝计量

                /// <summary>
                /// Initializes a new instance of the <see cref="FLOATTextBox"/> class.
                /// </summary>
                /// <param name="X">The <see cref="int"/></param>
                /// <param name="Y">The <see cref="int"/></param>
                public FLOATTextBox(int X, int Y)
                {
                    SuspendLayout();
                    Font = PropertyService.RegularFont;
                    ReadOnly = true;
                    Size = new Size(60, 18);
                    BackColor = System.Drawing.Color.White;
                    TextAlign = HorizontalAlignment.Center;
                    Location = new Point(X, Y);
                    // The box starts at the floor, so it shows "-Inf" until a level is set.
                    Value = -8000;
                    ResumeLayout();
                }

                /// <summary>
                /// Gets or sets the Value
                /// </summary>
                public float Value
                {
                    get => value;
                    set
                    {
                        // The floor is shown as "-Inf" instead of "-80.0".
                        if (value <= -8000)
                        {
                            this.value = -8000;
                            Text = "-Inf";
                        }
                        else
                        {
                            this.value = value;
                            // One decimal place in decibels is shown. For example, -1234 is shown
                            // as "-12.3".
                            Text = String.Format("{0:F1}", value / 100);
                        }
                    }
                }

                /// <summary>
                /// The OnTextChanged
                /// </summary>
                /// <param name="e">The <see cref="EventArgs"/></param>
                protected override void OnTextChanged(EventArgs e)
                {
                    try
                    {
                        string valueStr = Text;
                        while (valueStr.IndexOf(".", StringComparison.Ordinal) > -1)
                        {
                            valueStr = valueStr.Remove(Text.IndexOf(".", StringComparison.Ordinal), 1);
                        }

                        // The text is parsed as decibels and stored back in hundredths, so "-12.3"
                        // becomes -1230. Text that does not parse, such as "-Inf", throws. The
                        // catch leaves the stored value unchanged.
                        value = float.Parse(Text) * 100;//暂存分贝值无就地转化为百分比
                    }
                    catch
                    {
                    }

                    // The base call runs whether or not parsing succeeded, so TextChanged handlers
                    // always fire.
                    base.OnTextChanged(e);
                }

                /// <summary>
                /// The OnKeyPress
                /// </summary>
                /// <param name="e">The <see cref="KeyPressEventArgs"/></param>
                protected override void OnKeyPress(KeyPressEventArgs e)
                {
                    // Backspace (8), minus and the decimal point are let through. Every other key
                    // must be a single digit, or it is swallowed.
                    if (e.KeyChar != 8 && e.KeyChar != '-' && e.KeyChar != '.')
                    {
                        if (!regex.IsMatch(e.KeyChar.ToString()))
                            e.Handled = true;
                    }

                    base.OnKeyPress(e);
                }
            }

            /// <summary>
            /// Defines the _command
            /// </summary>
            private ICommand _command = null;
            /// <summary>
            /// Defines the label
            /// </summary>
            private readonly Component_Label labelAmplitude = new Component_Label() { AutoSize = true };
            /// <summary>
            /// Defines the amplitude
            /// </summary>
            private readonly AmplitudeTrackBar amplitude = new AmplitudeTrackBar(11, 62);
            /// <summary>
            /// Defines the value
            /// </summary>
            private readonly FLOATTextBox text = new FLOATTextBox(3, 20);
            /// <summary>
            /// Defines the percent
            /// </summary>
            private readonly PercentLabel percent = new PercentLabel(-1, 40);
            /// <summary>
            /// Defines the labelunit
            /// </summary>
            private readonly Component_Label labelunit = new Component_Label("dB");

            /// <summary>
            /// Initializes a new instance of the <see cref="VolumnComponent"/> class.
            /// </summary>
            public VolumnComponent()
            {
                Text = "Noise Gate";
                Initialize();
            }

            /// <summary>
            /// The Initialize
            /// </summary>
            private void Initialize()
            {
                SuspendLayout();
                Controls.AddRange(new Control[] { labelAmplitude, amplitude, labelunit, text, percent });
                // The saved level is set before ValueChanged is hooked. The two displays are then
                // filled by hand below, because the handler will not run for this first value.
                Value = ImproveSoundService.CurrentItem.Trim.Volume;
                // The text box shows decibels from the bar's hundredths.
                text.Value = amplitude.Value;//分贝
                // The label shows the same level as a percentage of full amplitude.
                percent.Value = amplitude.Value;//级别
                amplitude.ValueChanged += Amplitude_ValueChanged;

                Size = new Size(90, 140);
                ResumeLayout();
            }

            /// <summary>
            /// Gets or sets the Command
            /// </summary>
            public ICommand Command
            {
                get => _command;
                set
                {
                    if (!ReferenceEquals(_command, value))
                    {
                        _command = value;
                        Text = _command?.Text;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the Text
            /// </summary>
            public override string Text
            {
                get { return labelAmplitude.Text; }
                set { labelAmplitude.Text = value; }
            }

            /// <summary>
            /// The OnLoad
            /// </summary>
            /// <param name="e">The <see cref="EventArgs"/></param>
            protected override void OnLoad(EventArgs e)
            {
                SuspendLayout();
                labelAmplitude.Location = new System.Drawing.Point(0, 2);
                labelunit.Location = new System.Drawing.Point(65, 23);
                ResumeLayout();
                base.OnLoad(e);
            }

            /// <summary>
            /// The Amplitude_ValueChanged
            /// </summary>
            /// <param name="sender">The <see cref="object"/></param>
            /// <param name="e">The <see cref="EventArgs"/></param>
            private void Amplitude_ValueChanged(object sender, EventArgs e)
            {
                // Both displays clamp at -8000 by themselves. This branch keeps the floor
                // explicit.
                if (amplitude.Value <= -8000)
                {
                    text.Value = -8000;
                    percent.Value = -8000;
                }
                else
                {
                    text.Value = amplitude.Value;
                    percent.Value = amplitude.Value;
                }

                // Refresh repaints the read-only box at once while the bar is being dragged.
                text.Refresh();

                // The command runs only after both displays show the new level, so it runs on
                // every bar movement.
                Command?.Run();
            }

            /// <summary>
            /// Gets or sets the Value
            /// </summary>
            public int Value
            {
                get => amplitude.Value;
                set => amplitude.Value = value;
            }
        }
    }
}
