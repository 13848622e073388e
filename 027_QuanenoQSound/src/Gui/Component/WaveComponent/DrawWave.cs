/*
 * Hosts a waveform panel filling the control with a 25-pixel status component beside it, and
 * passes editing, zoom, marker and navigation calls straight through to that panel. Events from
 * the panel flow back here: selection and baseline changes update the status start, end and
 * length, and ruler mode changes are saved to the settings. A moved cue mark runs a mark-move
 * command, and baseline changes are re-raised to this control's own subscribers. OpenFile loads
 * the samples and cue points, then restores the saved ruler modes.
 */
using Quaneno.Audio.Wave.WaveCue;
namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    using System;
    using System.Windows.Forms;
    using Quaneno.Audio.Wave;
    using Command;
    using Core;
    using Properties;
    using Service;

    internal class DrawWave : UserControl
    {
        private WaveStatusComponent Status;
        private RulerContextMenu unitContextMenu;
        private int _BaseLineEnd;
        private int _BaseLineStart;
        private System.ComponentModel.IContainer components;

        public DrawWave()
        {
            this.InitializeComponent();
            this.InitialComponent();
        }

        /// <summary>
        /// Created when the field is initialised, so it already exists when InitialComponent hooks
        /// up its events.
        /// </summary>
        public DrawWavePanel wav { get; } = new DrawWavePanel();

        public event BaseLineChangedEventHandle OnBaseLineChanged;

        public int BaseLineStart
        {
            get { return this.wav.BaseLineOffset; }
            // The setter only updates the status display and a backing field; the getter reads the
            // panel, so a value set here is not what the getter returns.
            set
            {
                this._BaseLineStart = value;
                this.Status.Start = value;
            }
        }

        public int BaseLineEnd
        {
            // Inclusive last sample of the selection: an offset of 100 with length 50 gives 149.
            get { return this.wav.BaseLineOffset + this.wav.SelectedLength - 1; }
            set
            {
                this._BaseLineEnd = value;
                this.Status.End = value;
            }
        }

        public int SelectedLength
        {
            get { return this.wav.SelectedLength; }
        }

        public double HorizontalScale
        {
            get { return this.wav.HorizontalScale; }
        }

        /// <summary>
        /// Must run after InitializeComponent; the status component is built from this control and
        /// the ruler menu, which offers seconds, time and samples.
        /// </summary>
        private void InitialComponent()
        {
            this.unitContextMenu = new RulerContextMenu(this.wav, new[] { UnitType.Second, UnitType.Time, UnitType.Samples });
            this.Status = new WaveStatusComponent(this, this.unitContextMenu);

            this.SuspendLayout();

            this.Status.Height = 25;

            this.wav.Dock = DockStyle.Fill;
            this.wav.TabIndex = 0;
            this.wav.AfterMarkMove += this.wav_AfterMarkMove;
            this.wav.OnBaseLineChanged += this.wav_OnBaseLineChanged;
            this.wav.OnHRulerModeChanged += this.wav_OnHRulerModeChanged;
            this.wav.OnVRulerModeChanged += this.wav_OnVRulerModeChanged;
            this.wav.OnSelectedChanged += this.wav_OnSelectedChanged;

            this.Controls.AddRange(new Control[] { this.wav, this.Status });

            this.BackColor = System.Drawing.SystemColors.Control;

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A zero length leaves the status unchanged.
        /// </summary>
        private void wav_OnSelectedChanged(int baseLinePosition, int length)
        {
            if (length > 0)
            {
                // A forward selection of 50 samples from 100 shows start 100, end 149, length 50.
                this.Status.Start = baseLinePosition;
                this.Status.End = baseLinePosition + length - 1;
                this.Status.Length = length;
            }
            else if(length < 0)
            {
                // A backward selection has a negative length and ends at the baseline; from 100
                // with length -50 the status shows start 51, end 100, length 50.
                this.Status.Start = Math.Abs(baseLinePosition) == Math.Abs(length) ? baseLinePosition + length : baseLinePosition + length + 1;
                this.Status.End = baseLinePosition;
                this.Status.Length = -length;
            }
        }

        private void wav_OnVRulerModeChanged(VerticalRulerMode mode)
        {
            // The mode is persisted so OpenFile can restore it for the next file.
            Settings.Default.VRulerMode = (int)mode;
        }

        private void wav_OnHRulerModeChanged(HorizontalRulerMode mode)
        {
            Settings.Default.HRulerMode = (int)mode;
            // The status is rebuilt from the panel's current baseline and selection after the mode
            // change.
            this.Status.Start = this.wav.BaseLineOffset;
            if (this.wav.SelectedLength > 0)
            {
                this.Status.End = this.wav.BaseLineOffset + this.wav.SelectedLength - 1;
                this.Status.Length = this.wav.SelectedLength;
            }
            else if (this.wav.SelectedLength < 0)
            {
                this.Status.End = this.wav.BaseLineOffset + this.wav.SelectedLength + 1;
                this.Status.Length = -this.wav.SelectedLength;
            }
        }

        private void wav_OnBaseLineChanged(int baseLinePosition)
        {
            this.Status.Start = baseLinePosition;
            // End and length of -1 mark that no selection is shown, since a baseline move replaces
            // any selection.
            this.Status.End = -1;
            this.Status.Length = -1;
            if (this.OnBaseLineChanged != null)
                this.OnBaseLineChanged(baseLinePosition);
        }

        private void wav_AfterMarkMove(WaveCuePoint cue, int oldOffset)
        {
            // The panel has already moved the mark; the command receives the old offset alongside
            // the mark itself.
            new MenuCommandMoveMark(cue, oldOffset).Run();
        }

        public void ModifyMarks()
        {
            this.wav.ModifyCuePoint();
        }

        public void ModifyData()
        {
            this.wav.ModifyData();
        }

        public void ModifyData(int baseLinePosition, int selectedLength)
        {
            this.wav.ModifyData(baseLinePosition, selectedLength);
        }

        public void MoveBaseLine(int Offset)
        {
            this.wav.MoveBaseLineToSampleIndex(Offset);
        }

        public void OpenFile(QSoundFile file)
        {
            // Playback is stopped before the panel receives new samples.
            PlayerService.Stop();
            this.wav.Load(file.Samples, file.Format, file.CuePoints);
            // Ruler modes are applied after Load, and the status is reset to a bare baseline with
            // no selection.
            this.wav.HRulerMode = (HorizontalRulerMode)Settings.Default.HRulerMode;
            this.wav.VRulerMode = (VerticalRulerMode)Settings.Default.VRulerMode;
            this.Status.Start = this.wav.BaseLineOffset;
            this.Status.End = -1;
            this.Status.Length = -1;
        }

        public void Close()
        {
        }

        public void ZoonInFunction()
        {
            this.wav.ZoomIn();
        }

        public void ZoomOutFunction()
        {
            this.wav.ZoomOut();
        }

        public void ClearAllMark()
        {
            this.wav.ClearAllMark();
        }

        public void Forward()
        {
            this.wav.BaseLineToStart();
        }

        public void Backward()
        {
            this.wav.BaseLineToEnd();
        }

        public void ReFresh()
        {
            this.wav.Refresh();
        }

        public void SetSelect(int Start, int length)
        {
            // Negative lengths are ignored, so only forward selections can be set from outside.
            if (length > -1) this.wav.SetSelectedArea(Start, length);
        }

        public void StopLayout()
        {
            // Pairs with StartLayout, which resumes the panel before this control, the reverse of
            // the order here.
            this.SuspendLayout();
            this.wav.SuspendLayout();
        }

        public void StartLayout()
        {
            this.wav.ResumeLayout();
            this.ResumeLayout();
        }

        public WaveCuePoint RemoveMark()
        {
            return this.wav.RemoveMark();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The container is what Dispose releases when disposing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
