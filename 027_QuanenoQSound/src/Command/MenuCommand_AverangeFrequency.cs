/*
 * Menu command that opens a non-modal frequency-analysis window: it computes an FFT spectrum of
 * the current file on a worker thread behind a progress dialog, picks the frames covered by the
 * selection, and hands both to Panel_AverangeFrequency. The panel and dialog are static, so all
 * instances share one window and Run does nothing while it is visible.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_AverangeFrequency : MenuCommand
    {
        public override Keys ShortKeys => Keys.Z | Keys.Alt;

        public override string Text => "F&requency Analysis";

        private static Panel_AverangeFrequency panel;
        private static SettingDialog dialog;

        /// <summary>
        /// Blocks on the modal progress dialog and returns the spectrum paired with the chosen
        /// frames; on any exception the error is shown and both halves stay null.
        /// </summary>
        public KeyValuePair<FFTSpectrum, FrameData> GetFrequency(int index, int length)
        {
            var waitDialog = new Gui.Dialog.ProcessDialog();
            var data = new KeyValuePair<FFTSpectrum, FrameData>(null, null);
            CultureInfo current = Thread.CurrentThread.CurrentCulture;
            Thread process = new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = current;
                Thread.CurrentThread.CurrentUICulture = current;

                try
                {

                    // The spectrum is built for the whole file; index and length are then used
                    // directly as positions in it.
                    var spectrum = SoundProcesser.FFT_SPECTRUM(this.CurrentFile, 0);

                    if (length != 0)
                    {
                        int start = 0, end = 0;

                        if (length > 0)
                        {
                            start = index; end = start + length;
                        }

                        // Backward trace: index 100, length -30 gives start 70 and end 99, so
                        // GetRange takes 29 items from 70; a forward length of 30 from 100 takes
                        // 30 items from 100.
                        if (length < 0)
                        {
                            start = index + length; end = start + Math.Abs(length) - 1;
                        }

                        // Only start is clamped; end keeps the value computed above.
                        if (start < 0) start = 0;

                        FrameData frames;
                        frames = new FrameData(spectrum.GetRange(start, end - start));

                        data = new KeyValuePair<FFTSpectrum, FrameData>(spectrum, frames);
                    }
                    else
                    {
                        // No selection yields a single frame at index.
                        data = new KeyValuePair<FFTSpectrum, FrameData>(spectrum, new FrameData(spectrum[index]));
                    }
                }
                catch (Exception ex)
                {
                    MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    waitDialog.BeginInvoke(new System.Action(waitDialog.Close));
                }
            })
            { IsBackground = true };

            waitDialog.Shown += (sender, args) =>
            {
                process.Start();
            };

            waitDialog.ShowDialog(FormSingleton.MainForm);

            return data;
        }

        public override void Run()
        {
            if (!(dialog != null && dialog.Visible))
            {
                var newData = GetFrequency(FormSingleton.WaveComponent.BaseLineStart, FormSingleton.WaveComponent.SelectedLength);

                // Both halves must be set, which fails when the worker hit an exception.
                if (newData.Key != null && newData.Value != null)
                {
                    panel = new Panel_AverangeFrequency(this.CurrentFile.Format.SampleRate, FormSingleton.WaveComponent, newData.Key, newData.Value);
                    dialog = new SettingDialog(FormSingleton.MainForm, panel, FormBorderStyle.Sizable, SettingDialog.ButtonLayout.None) { Text = "Frequency Analysis" };
                    dialog.Show(FormSingleton.MainForm);
                }
            }
        }
    }
}
