/*
 * Shows the volume track bar, a normalize check box and a normalize value box with a "%" label.
 * Each control is seeded from ImproveSoundService.CurrentItem.VolumeControl and tied to a command
 * from CommandFactory. The check box runs its command on each change of Checked, and the value box
 * runs its command on each change of Text. The panel's properties read and write the controls
 * directly, so setting them can also run those commands.
 */
using Quaneno.QSound.Command;
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_VolumeControl : ContextPanel
    {
        private readonly TrackComponent volume = new TrackComponent("ConfigureCommand_Volume", 40, -40, ImproveSoundService.CurrentItem.VolumeControl.Volume);

        private readonly NorminalizeComponent normalize = new NorminalizeComponent();

        private readonly NorminalizeValueComponent normalizeValue = new NorminalizeValueComponent();

        private readonly Component_Label unit = new Component_Label("%");
        public Panel_VolumeControl()
        {
            this.SuspendLayout();
            volume.TickFrequency = 10;
            volume.ValueScale = 2.0f;
            volume.ValueType = "F1";
            volume.Height = 163;
            volume.Location = new Point(40, 10);
            normalize.Location = new Point(10, 176);
            normalizeValue.Location = new Point(126, 174);
            unit.Location = new Point(160, 177);
            this.Controls.AddRange(new Control[] { volume, normalize, normalizeValue, unit });

            this.Text = "Volume";
            this.Size = new Size(185, 207);
            this.ResumeLayout();
        }

        public Int32 Volume
        {
            get
            {
                // A failure while reading is rethrown as a plain Exception with the same message
                // and the original as InnerException.
                try
                {
                    return volume.Value;
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message, e);
                }
            }
            set
            {
                volume.Value = value;
            }
        }

        public bool Normalize
        {
            get
            {
                return normalize.Checked;
            }
            set
            {
                normalize.Checked = value;
            }
        }

        public Int32 NormalizeValue
        {
            get
            {
                // Empty text reads as 0. Any other text goes to Int32.Parse, which throws if it is
                // not a whole number within Int32 range.
                if (normalizeValue.Text != string.Empty)
                {
                    return Int32.Parse(normalizeValue.Text);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The text change runs the normalize-value command through OnTextChanged.
                normalizeValue.Text = value.ToString();
            }
        }

        #region NorminalizeComponent
        private class NorminalizeComponent : Component_CheckBox
        {
            public NorminalizeComponent()
            {
                // Checked is set before Command is assigned, so the change this may raise finds no
                // command and runs nothing.
                this.Checked = ImproveSoundService.CurrentItem.VolumeControl.Normalize;
                this.Command = CommandFactory.GetCommand("ConfigureCommand_Normalize");
            }

            protected override void OnCheckedChanged(EventArgs e)
            {
                // 增益
                if (null != this.Command)
                {
                    // Runs before the base class raises CheckedChanged, so the command sees the
                    // new state first.
                    Command.Run();
                }
                base.OnCheckedChanged(e);
            }
        }

        #endregion
        #region NorminalizeValueComponent

        /// <summary>
        /// 增益 值
        /// </summary>
        private class NorminalizeValueComponent : Component_INTTextBox
        {
            private readonly ICommand com;
            public NorminalizeValueComponent()
            {
                this.SuspendLayout();
                this.Width = 30;
                // Text is set while com is still null, so loading the initial value does not run
                // the command.
                this.Text = ImproveSoundService.CurrentItem.VolumeControl.NormalizeValue.ToString();
                com = CommandFactory.GetCommand("ConfigureCommand_NormalizeValue");
                this.ResumeLayout();
            }

            /// <summary>
            /// Runs on every text change, including each keystroke and each write through
            /// NormalizeValue.
            /// </summary>
            protected override void OnTextChanged(EventArgs e)
            {
                if (null != com)
                {
                    com.Run();
                }
                base.OnTextChanged(e);
            }
        }

        #endregion
    }
}
