/*
 * Menu command that resamples the whole current file to the rate chosen in Panel_ResampleOnly, on
 * a worker thread behind a modal progress dialog. The previous format, all samples and the cue
 * changes returned by RESAMPLE go into an UndoResample entry, after which the views and function
 * panel are refreshed.
 */
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_Resample : MenuCommand
    {
        public override Keys ShortKeys => Keys.F11;

        public override string Text => "Resample...";

        /// <summary>
        /// Requires an open file that has at least one sample.
        /// </summary>
        public override bool Enable => FormSingleton.MainForm != null && FormSingleton.MainForm.OpenForm && CurrentFile.Samples.Count > 0;

        public override void Run()
        {
            var panel = new Panel_ResampleOnly();
            var dialog = new Gui.Dialog.SettingDialog(FormSingleton.MainForm, panel) { Text = "Resample" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var waitDialog = new Gui.Dialog.ProcessDialog();
                try
                {
                    CultureInfo current = Thread.CurrentThread.CurrentCulture;

                    Thread process = new Thread(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = current;
                        Thread.CurrentThread.CurrentUICulture = current;

                        try
                        {
                            // Format and samples are captured before RESAMPLE changes them, so the
                            // undo entry can restore both.
                            var backup = CurrentFile.Format;
                            var undoData = this.CurrentFile.Samples.ToArray();

                            var modifyCues = SoundProcesser.RESAMPLE(CurrentFile, panel.ReSample);

                            this.CurrentFile.UndoManager.Push(new UndoResample(this.CurrentFile, backup, undoData, modifyCues) { Title = this.Text });
                        }
                        catch (Exception ex)
                        {
                            MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        finally
                        {
                            // Invoke waits until the dialog's thread has run Close, unlike
                            // BeginInvoke.
                            waitDialog.Invoke(new System.Action(waitDialog.Close));
                        }
                    })
                    { IsBackground = true };

                    // Starting the worker from Shown ensures the dialog's handle exists for
                    // Invoke.
                    waitDialog.Shown += (s, a) => process.Start();

                    waitDialog.ShowDialog(FormSingleton.MainForm);
                    
                    // Whole-file refresh; RefreshFunctionPanel also runs, as the format may have
                    // changed.
                    FormSingleton.WaveComponent.ModifyData(0, 0);
                    FormSingleton.SplitPreviewComponent.UpdateItem();
                    FormSingleton.MainForm.RefreshFunctionPanel();
                }
                catch (Exception e)
                {
                    MessageService.ShowDialog(e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
