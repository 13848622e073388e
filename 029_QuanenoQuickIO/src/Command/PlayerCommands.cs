/*
 * Play, scope play, pause and stop commands drive the view model's player. Play writes the
 * project's samples, or only the selected range, to a temporary WAV file, loads it as the sole
 * entry of the playlist and starts it. Two handlers then keep the play time control in step, and
 * both unhook themselves when the player reports Stopped. CanExecute lets Play run only when the
 * player is paused or its playlist is empty, and lets Stop run only while something is loaded.
 */
using System.IO;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// Plays the sound of the project through the player: the whole sound, or with a selection
    /// only the selected samples. The play time follows the player while it plays.
    /// </summary>
    internal class PlayCommand : AbstractMenuItemCommand
    {
        internal PlayCommand(ViewModel viewModel) : this(viewModel, MenuItemType.Play) { }

        protected PlayCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType, false) { }

        /// <summary>
        /// Plays only the selection, when there is one.
        /// </summary>
        protected virtual bool Scope => false;

        public override void Execute(object parameter)
        {
            try
            {
                // Drops are blocked while the file is rebuilt; the finally block turns them back
                // on even after an early return or a throw.
                ViewModel.AllowDrop = false;
                // A paused sound goes on from where it stopped.
                if (ViewModel.Player.State == PlayState.Paused)
                {
                    // Resuming reuses the loaded file, so no new temp file is written and the
                    // handlers stay attached.
                    ViewModel.Player.Play(false);
                    return;
                }

                // A fresh temp path is used on every play, so the player never reads a file that
                // is still being written.
                var tempFilePath = TempFileManager.RequestTempFilePath(FileType.Wav.GetFileTypeExtension());
                if (Scope && ViewModel.Selected.Length != 0)
                {
                    // The samples are written as a single channel at the project's sample rate,
                    // from StartAddress for Length samples.
                    using (var writer = new WaveFileWriter(tempFilePath, new WaveFormat(ViewModel.TelrevanFile.Format.SamplesPerSecond, 1)))
                    {
                        writer.WriteData(ViewModel.TelrevanFile.SampleDatas, ViewModel.Selected.StartAddress, ViewModel.Selected.Length);
                    }
                    // The offset of the played data is recorded, presumably so the play time can
                    // be mapped back to sample positions.
                    ViewModel.PlayTimeStartAddress = ViewModel.Selected.StartAddress;
                }
                else
                {
                    ViewModel.TelrevanFile.ToWaveFile(tempFilePath);
                    ViewModel.PlayTimeStartAddress = 0;
                }
                // The file can be missing if writing failed quietly; in that case nothing is
                // played.
                if (!File.Exists(tempFilePath))
                {
                    return;
                }

                ViewModel.Player.Stop();
                ViewModel.Player.AddPlayFilePath(tempFilePath, true);
                // The handlers are removed and then added again, so repeated plays never subscribe
                // them twice.
                ViewModel.Player.PositionChange -= PlayerOnPositionChange;
                ViewModel.Player.PositionChange += PlayerOnPositionChange;
                ViewModel.Player.PlayStateChange -= PlayerOnPlayStateChange;
                ViewModel.Player.PlayStateChange += PlayerOnPlayStateChange;
                ViewModel.PlayTime.Value = 0;
                ViewModel.PlayTime.Enabled = true;
                ViewModel.Player.Play(false);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        private void PlayerOnPositionChange(double oldPosition, double newPosition)
        {
            // The position is cut to whole units before it is shown.
            ViewModel.PlayTime.Value = (long)newPosition;
        }

        private void PlayerOnPlayStateChange(PlayState state)
        {
            // Only Stopped ends the session; Paused keeps the handlers so the play time picks up
            // again on resume.
            if (state != PlayState.Stopped)
                return;
            ViewModel.Player.PositionChange -= PlayerOnPositionChange;
            ViewModel.Player.PlayStateChange -= PlayerOnPlayStateChange;
            ViewModel.PlayTime.Enabled = false;
        }

        protected override bool InternalCanExecute(object parameter)
        {
            // An empty playlist means nothing is loaded; a paused player can be resumed.
            return ViewModel.Player != null &&
                   ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   (ViewModel.Player.State == PlayState.Paused || !(ViewModel.Player.PlaylistCount > 0));
        }
    }

    /// <summary>
    /// Plays the selected samples.
    /// </summary>
    internal class ScopePlayCommand : PlayCommand
    {
        internal ScopePlayCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ScopePlay) { }

        protected override bool Scope => true;

        /// <summary>
        /// Scope play also needs a non-empty selection; without one, Execute would play the whole
        /// sound instead.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) => base.InternalCanExecute(parameter) && ViewModel.Selected.Length != 0;
    }

    /// <summary>
    /// Pauses the sound; Play goes on from there.
    /// </summary>
    internal class PauseCommand : AbstractMenuItemCommand
    {
        internal PauseCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Pause, false) { }

        public override void Execute(object parameter) => ViewModel.Player?.Pause();

        protected override bool InternalCanExecute(object parameter) => ViewModel.Player != null && ViewModel.Player.State == PlayState.Playing;
    }

    /// <summary>
    /// Stops the sound.
    /// </summary>
    internal class StopCommand : AbstractMenuItemCommand
    {
        internal StopCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Stop, false) { }

        public override void Execute(object parameter)
        {
            ViewModel.Player?.Stop();
            ViewModel.PlayTime.Enabled = false;
        }

        /// <summary>
        /// Stop is offered whenever a file is loaded, whether it is paused or playing.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) => ViewModel.Player != null && ViewModel.Player.PlaylistCount > 0;
    }
}
