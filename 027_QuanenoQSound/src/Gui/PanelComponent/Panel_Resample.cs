/*
 * Holds one sample-rate editor bound to the "ConfigureCommand_SampleRate" command. The inner
 * control lists ImproveSoundService.SampleRates in a drop-down and starts with the current item's
 * sample rate as its text. It runs its command when the box loses focus. ReSample on the panel
 * passes straight through to the inner control.
 */
using Quaneno.QSound.Command;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using Quaneno.Tools;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_Resample : ContextPanel
    {
        /// <summary>
        /// The command is assigned after construction, so the label text set here is replaced by
        /// the command's Text.
        /// </summary>
        private ReSampleCombox resample = new ReSampleCombox() { Command = CommandFactory.GetCommand("ConfigureCommand_SampleRate"), Location = new Point(2, 10) };

        public Panel_Resample()
        {
            this.SuspendLayout();
            this.Controls.AddRange(new ReSampleCombox[] { resample });
            this.Size = new Size(140, 70);
            this.ResumeLayout();
        }

        public Int32 ReSample
        {
            get
            {
                return resample.ReSample;
            }
            set
            {
                resample.ReSample = value;
            }
        }

        #region ReSampleCombox
        private class ReSampleCombox : UserControl
        {
            /// <summary>
            /// The initial text is read from ImproveSoundService.CurrentItem each time a control is
            /// built.
            /// </summary>
            private ComboBox resample { get; } = new Component_INTCombox()
            {
                Text = ImproveSoundService.CurrentItem.ReSample.SampleRate.ToString(),
                Width = 70,
                Location = new Point(5, 20)
            };

            private Label name { get; } = new Component_Label() { Text = "Sample Rate", Location = new Point(2, 2) };

            private Label unit { get; } = new Component_Label() { Text = "Hz", Location = new Point(78, 27) };

            public ReSampleCombox()
            {
                foreach (Int32 item in ImproveSoundService.SampleRates)
                {
                    resample.Items.Add(item);
                }

                // The command runs only when focus leaves the box, not on each selection or
                // keystroke.
                resample.LostFocus += (sender, e) =>
                {
                    if (null != Command)
                    {
                        Command.Run();
                    }
                };

                this.SuspendLayout();
                this.Controls.AddRange(new Control[] { resample, name, unit });
                this.Size = new Size(104, 60);
                this.ResumeLayout();

            }

            private ICommand _command;
            /// <summary>
            /// The label shows the command's Text. Assigning null clears the label, and assigning
            /// the same command again does nothing.
            /// </summary>
            public ICommand Command
            {
                get
                {
                    return _command;
                }
                set
                {
                    if (_command != value)
                    {
                        _command = value;
                        name.Text = _command?.Text;
                    }
                }
            }

            public Int32 ReSample
            {
                get
                {
                    // An empty box reads as -1, the same value as unparsable text.
                    if (resample.Text == string.Empty)
                    {
                        return -1;
                    }
                    else
                    {
                        // Text that is not a whole number, such as "44.1k", also reads as -1.
                        Int32 rate;
                        return Int32.TryParse(resample.Text, out rate) ? rate : -1;

                    }
                }

                // Writing the text does not run the command; only losing focus does.
                set
                {
                    resample.Text = value.ToString();
                }
            }
        }

        #endregion
    }
}
