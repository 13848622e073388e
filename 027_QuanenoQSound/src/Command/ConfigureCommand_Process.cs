/*
 * Runs the sound-processing pipeline on the open file in a background thread while a modal
 * progress dialog is shown. Run stops playback and clamps the resample rate. The worker snapshots
 * samples, cue points and format, then processes the file in place and, when trimming is on,
 * computes new cue points. It then pushes an undo step holding the snapshot. The worker closes the
 * dialog only after the dialog has been activated; the UI thread then refreshes the wave view,
 * split preview and function panel.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_Process : ConfigureCommand
    {
        public static string configurePath = "Configure.wav";

        public override string Text
        {
            get
            {
                return "Process";
            }
        }

        public override bool Enable
        {
            get
            {
                // Enabled only when a file is open and its IsProcess flag is false.
                return ProjectService.CurrentItem != null && !ProjectService.CurrentItem.IsProcess;
            }
        }

        public override void Run()
        {
            PlayerService.Stop();
            // Rates below 1000 are raised to 1000, so 800 becomes 1000. The component is then
            // updated to show the rate actually used.
            if (ImproveSoundService.CurrentItem.ReSample.SampleRate < 1000)
            {
                ImproveSoundService.CurrentItem.ReSample.SampleRate = 1000;
            }
            FormSingleton.Component_ReSample.ReSample = ImproveSoundService.CurrentItem.ReSample.SampleRate;
            
            // Set by the dialog's Activated handler on the UI thread and polled by the worker.
            // This keeps the worker from calling BeginInvoke on the dialog before it is shown.
            bool isactivated = false;
            try
            {
                QSoundFile CurrentFile = ProjectService.CurrentItem;
                ProcessDialog dialog = new ProcessDialog();
                // The worker takes the caller's culture so its messages and formatting match the
                // UI thread.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread thread = new Thread(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = culture;
                        Thread.CurrentThread.CurrentUICulture = culture;
                        try
                        {
                            // ToArray copies are taken before processing. They hold the
                            // pre-process state for the undo step.
                            short[] samples = CurrentFile.Samples.ToArray();
                            WaveCuePoint[] cuePoints = CurrentFile.CuePoints.ToArray();
                            WaveFormat format = CurrentFile.Format;
                            // Processes CurrentFile in place using the current improve-sound
                            // settings.
                            SoundProcesser.SOUND_PROCESS(CurrentFile, ImproveSoundService.CurrentItem);
                            Quaneno.Audio.Wave.WaveCue.WaveCuePoint[] trimCues=null;
                            if (ImproveSoundService.CurrentItem.Trim.Enabled)
                            {
                                // Trim works on the already processed samples from offset 0. Its
                                // cue points replace the file's existing ones further down.
                                trimCues = TrimFactory.Trim(CurrentFile.Samples, CurrentFile.Format, ImproveSoundService.CurrentItem.Trim, 0).ToArray();
                            }
                            // Pushed after processing but before cue points are replaced. It holds
                            // the original samples, format and cue points.
                            UndoProcess process = new UndoProcess(CurrentFile, samples, format, cuePoints);
                            process.Title = "Auto Process";
                            CurrentFile.UndoManager.PushProcess(process);
                            // Existing cue points are cleared only when trimming ran; otherwise
                            // they stay.
                            if (trimCues != null)
                            {
                                CurrentFile.CuePoints.Clear();
                                CurrentFile.CuePoints.AddRange(trimCues);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are shown from the worker thread, and the finally block still
                            // closes the dialog.
                            MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        finally
                        {
                            // Sleeps in 100 ms steps until Activated has fired. Close is then
                            // marshalled to the UI thread with BeginInvoke, which ends ShowDialog.
                            while (!isactivated)
                            {
                                Thread.Sleep(100);
                            }
                            dialog.BeginInvoke(new System.Action(dialog.Close));
                        }
                    })
                { IsBackground = true };
                thread.Start();
                // Attached after the thread starts. The worker cannot close the dialog until this
                // sets the flag, so the order is harmless.
                dialog.Activated += (sender, args) =>
                {
                    isactivated = true;
                };
                // Blocks the UI thread until the worker closes the dialog.
                dialog.ShowDialog(FormSingleton.MainForm);
                // These refreshes run once the dialog returns, whether processing succeeded or
                // failed.
                FormSingleton.WaveComponent.ModifyData(0, 0);
                FormSingleton.SplitPreviewComponent.UpdateItem();
                FormSingleton.MainForm.RefreshFunctionPanel();
            }
            catch (Exception ex)
            {
                MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
    }
}
