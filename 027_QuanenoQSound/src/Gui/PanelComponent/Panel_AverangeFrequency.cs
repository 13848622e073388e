/*
 * Shows an averaged frequency view of the wave selection, with a cursor readout, a log/linear
 * toggle, a Scan button and three coloured hold buttons. The constructor builds the view and scans
 * the current baseline selection once. After that, player position changes and baseline changes
 * re-scan at a single position. Scan fetches new spectrum data for the current selection and runs
 * the full scan again. Each hold button locks or unlocks one frame in the view in its own colour.
 * Dispose must detach the two outside subscriptions made in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Command;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.Component.WaveComponent;
using Quaneno.QSound.Service;
using System.Collections.Generic;

namespace Quaneno.QSound.Gui.PanelComponent
{
    internal class Panel_AverangeFrequency : AbstractSettingPanel
    {
        private readonly Component_CheckBox component_Scale = new Component_CheckBox() { Text = "Linear View" };
        private readonly Component_Label component_Cursor = new Component_Label("Cursor:");
        private readonly Component_Label component_Hold = new Component_Label("Hold");
        private readonly Component_AverangeFrequecy averageF;
        private readonly DrawWave control;
        private readonly Component_CheckOnClickButton[] mButtons;
        /// <summary>
        /// One entry per hold button; the list order sets each button's index and label, and the
        /// colours must stay distinct because mButton_Click finds a button's index from its
        /// BackColor.
        /// </summary>
        private readonly List<Color> colorArray = new List<Color>(new[] { Color.PaleGreen, Color.DarkSalmon, Color.SlateBlue });

        private readonly Component_Button2 scanRange = new Component_Button2("Scan");

        public Panel_AverangeFrequency(int sampleRate, DrawWave control, FFTSpectrum spectrum, FrameData data)
        {
            this.SuspendLayout();

            this.control = control;
            // The view's top frequency is half the sample rate, the Nyquist limit; 44100 Hz gives
            // 22050 Hz.
            averageF = new Component_AverangeFrequecy(sampleRate / 2) { Size = new Size(800, 560), Location = new Point(5, 30) };
            averageF.MouseMove += new MouseEventHandler(averageF_MouseMove);
            scanRange.Location = new Point(200, 1);
            scanRange.Size = new Size(100, 25);
            scanRange.Font = PropertyService.BoldFont2;
            scanRange.Click += new EventHandler(scanRange_Click);
            component_Scale.Location = new Point(15, 5);
            component_Scale.CheckedChanged += new EventHandler(component_Scale_CheckedChanged);
            this.control.OnBaseLineChanged += new BaseLineChangedEventHandle(control_OnBaseLineChanged);
            // PlayerService is static, so this subscription keeps the panel reachable until
            // Dispose removes it.
            PlayerService.OnPlayerPositionChanged += new PlayerPositionEventHandle(PlayerService_OnPlayerPositionChanged);
            this.Controls.AddRange(new Control[] { averageF, component_Scale, component_Cursor, scanRange, component_Hold});

            mButtons = new Component_CheckOnClickButton[colorArray.Count];
            // The loop has no increment clause: ++i in the Text assignment both advances it and
            // labels the buttons "1", "2", "3", so lines after it must not index with i.
            for(int i = 0;i<colorArray.Count;)
            {
                Component_CheckOnClickButton newButton = new Component_CheckOnClickButton();
                mButtons[i] = newButton;
                newButton.BackColor = colorArray[i];
                newButton.Text = (++i).ToString();
                newButton.Size = new Size(22,22);
                newButton.ForeColor = Color.White;
                this.Controls.Add(newButton);
                newButton.Click += new EventHandler(mButton_Click);
            }

            this.Size = new System.Drawing.Size(812, 630);
            component_Cursor.Location = new Point(5, this.Height - 25);
            component_Cursor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            averageF.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Initial full scan of the current baseline selection, using the spectrum and frame
            // data given to the constructor.
            averageF.ScanRange(spectrum, sampleRate / 2, control.BaseLineStart, control.SelectedLength, data);
            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ResumeLayout();
        }

        private void PlayerService_OnPlayerPositionChanged(int position)
        {
            // Both live updates pass only a position, with 0 and null for the other arguments,
            // unlike the full scans in the constructor and scanRange_Click.
            averageF.ScanRange(position,0,null);
        }

        private void scanRange_Click(object sender, EventArgs e)
        {
            // The pair's Key and Value fill the same slots as the constructor's spectrum and data
            // arguments in the full scan.
            var info = new MenuCommand_AverangeFrequency().GetFrequency(control.BaseLineStart,control.SelectedLength);
            averageF.ScanRange(info.Key, ProjectService.CurrentItem.Format.SampleRate / 2, control.BaseLineStart, control.SelectedLength,info.Value);
        }

        private void control_OnBaseLineChanged(int baseLinePosition)
        {
            averageF.ScanRange(baseLinePosition, 0,null);
        }

        private void mButton_Click(object sender, EventArgs e)
        {
            var button = (Component_CheckOnClickButton)sender;
            // Maps the button back to its frame slot by colour: PaleGreen is 0, so button "1"
            // locks frame 0.
            var index = colorArray.IndexOf(button.BackColor);

            // A checked button locks its frame with a pen of its own colour; an unchecked one
            // releases it.
            if(button.Clicked)
            {
                averageF.LockFrame(index, new Pen(colorArray[index]));
            }
            else
            {
                averageF.UnLockFrame(index);
            }
        }

        private void averageF_MouseMove(object sender, MouseEventArgs e)
        {
            // Frequency is truncated to whole hertz and level shown to one decimal: (1234.8,
            // -6.04) reads "Cursor: 1234Hz , -6.0dB".
            component_Cursor.Text = string.Format("Cursor: {0}Hz , {1}dB", (int)averageF.CursorLocation.X, averageF.CursorLocation.Y.ToString("F1"));
        }

        private void component_Scale_CheckedChanged(object sender, EventArgs e)
        {
            averageF.ScaleType = component_Scale.Checked ? FrequencyScale.Linear : FrequencyScale.Log;
        }

        protected override void OnResize(EventArgs e)
        {
            // Positions are measured from the right edge: at a client width of 812, Hold sits at x
            // 645 and the buttons at 682, 712 and 742.
            component_Hold.Location = new Point(ClientSize.Width - 167, 7);
            for (int i = 0; i < colorArray.Count; i++)
            {
                int location_x = ClientSize.Width - 130;
                mButtons[i].Location = new Point(location_x + 30 * i, 3);
            }
            base.OnResize(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Delegates built from the same target and method compare equal, so these new
            // instances remove the constructor's subscriptions.
            PlayerService.OnPlayerPositionChanged -= new PlayerPositionEventHandle(PlayerService_OnPlayerPositionChanged);
            control.OnBaseLineChanged -= new BaseLineChangedEventHandle(control_OnBaseLineChanged);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Commits nothing and always reports success.
        /// </summary>
        public override bool Excute()
        {
            return true;
        }
    }
}
