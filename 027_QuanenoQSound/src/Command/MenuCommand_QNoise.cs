/*
 * Menu command that applies Q-Noise processing to the selected samples on a worker thread behind a
 * modal progress dialog, saving the untouched samples in an undo entry and refreshing the wave and
 * split-preview views afterwards. Panel_QNoise provides the setting and is disposed in the finally
 * block.
 */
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
    internal class MenuCommand_QNoise : MenuCommand
    {
        public override string Text => "Q-Noise";

        public override string ShortcutKeyDisplayString => " N";

        /// <summary>
        /// True only with the main form present, a file open and a non-empty selection; Run
        /// rechecks it before showing any dialog.
        /// </summary>
        public override bool Enable => FormSingleton.MainForm != null && FormSingleton.MainForm.OpenForm && FormSingleton.WaveComponent.SelectedLength != 0;

        public override void Run()
        {
            if (!Enable) return;

            var panel = new Panel_QNoise();
            var settingDialog = new SettingDialog(FormSingleton.MainForm, panel) { Text = "Q-Noise" };

            try
            {
                if (settingDialog.ShowDialog() == DialogResult.OK)
                {
                    var waitDialog = new ProcessDialog();
                    int sLength = FormSingleton.WaveComponent.SelectedLength;
                    int sIndex = FormSingleton.WaveComponent.BaseLineStart;
                    if (sLength < 0)
                    {
                        // Backward selections become a forward range: start 100, length -30 gives
                        // index 71 and length 30; start 30, length -30 gives index 0.
                        sIndex = (Math.Abs(sIndex) == Math.Abs(sLength)) ? sIndex + sLength : sIndex + sLength + 1;
                        sLength = -sLength;
                    }

                    CultureInfo current = Thread.CurrentThread.CurrentCulture;

                    Thread process = new Thread(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = current;
                        Thread.CurrentThread.CurrentUICulture = current;

                        try
                        {
                            // Read before QNOISE_PROCESS modifies the range so the undo entry can
                            // restore it at sIndex; nothing is pushed if processing throws.
                            var undoData = CurrentFile.Samples.GetRange(sIndex, sLength).ToArray();
                            SoundProcesser.QNOISE_PROCESS(CurrentFile, sIndex, sLength, panel.Value);
                            CurrentFile.UndoManager.Push(new UndoQBass(sIndex, undoData, this.CurrentFile) { Title = this.Text });
                        }
                        catch (Exception ex)
                        {
                            MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        finally
                        {
                            // Marshals the close to the dialog's thread, ending ShowDialog whether
                            // the worker succeeded or failed.
                            waitDialog.BeginInvoke(new System.Action(waitDialog.Close));
                        }
                    })
                    { IsBackground = true };

                    // The worker starts only once the dialog is shown, so the dialog has a handle
                    // for BeginInvoke.
                    waitDialog.Shown += (s, e) => process.Start();

                    waitDialog.ShowDialog();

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
