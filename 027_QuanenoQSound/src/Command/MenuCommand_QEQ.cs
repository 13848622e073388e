/*
 * Menu command that equalizes the selected range, or the whole file when nothing is selected,
 * using the bands in QEQCollection.Items. The full sample array is saved first, EQ_PROCESS runs on
 * a worker thread behind a modal progress dialog, and afterwards an UndoQEQ entry holding that
 * array is pushed and the views refreshed.
 */
using Quaneno.QSound.Collection;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_QEQ : MenuCommand
    {
        public override string Text => "Q-Equalizer";

        public override string ShortcutKeyDisplayString => " E";


        public override void Run()
        {
            // Files shorter than 1024 samples are rejected with message M0000 before any dialog is
            // shown.
            if (ProjectService.CurrentItem.Samples.Count < 1024)
            {
                MessageService.Show("M0000");
                return;
            }

            // No selection selects the entire file; a backward selection is kept.
            if (FormSingleton.WaveComponent.SelectedLength == 0)
            {
                FormSingleton.WaveComponent.SetSelect(0, this.CurrentFile.Samples.Count);
            }

            var panel = new Panel_QEQ();
            var settingDialog = new Gui.Dialog.SettingDialog(FormSingleton.MainForm, panel) { Text = "Q-Equalizer" };

            try
            {
                if (settingDialog.ShowDialog() == DialogResult.OK)
                {
                    // The whole file is saved rather than only the range, and this happens on the
                    // UI thread before the worker starts.
                    short[] undoData = this.CurrentFile.Samples.ToArray();

                    var waitDialog = new Gui.Dialog.ProcessDialog();

                    CultureInfo current = Thread.CurrentThread.CurrentCulture;

                    // IsBackground keeps the worker from holding the process open at exit.
                    Thread process = new Thread(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = current;
                        Thread.CurrentThread.CurrentUICulture = current;

                        try
                        {
                            // The selection is read inside the worker and normalized: start 100,
                            // length -30 gives index 71, length 30.
                            int sLength = FormSingleton.WaveComponent.SelectedLength;
                            int sIndex = FormSingleton.WaveComponent.BaseLineStart;
                            if (sLength < 0)
                            {
                                sIndex = (Math.Abs(sIndex) == Math.Abs(sLength)) ? sIndex + sLength : sIndex + sLength + 1;
                                sLength = -sLength;
                            }

                            SoundProcesser.EQ_PROCESS(this.CurrentFile, QEQCollection.Items, sIndex, sLength);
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

                    waitDialog.Shown += (s, e) => process.Start();

                    // Blocks until the worker closes the dialog through BeginInvoke.
                    waitDialog.ShowDialog(FormSingleton.MainForm);

                    // Pushed on the UI thread after the dialog closes, so it is recorded even when
                    // EQ_PROCESS threw.
                    ProjectService.CurrentItem.UndoManager.Push(new UndoQEQ(undoData) { Title = this.Text });
                    FormSingleton.WaveComponent.ModifyData();
                    FormSingleton.SplitPreviewComponent.UpdateItem();
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                panel.Dispose();
            }
        }
    }
}
