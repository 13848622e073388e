/*
 * Menu command that runs the Q-Comp compressor over the selected samples on a worker thread behind
 * a modal progress dialog, records the prior samples in an UndoCompressor entry, then refreshes
 * the wave and split-preview views. Panel_QComp supplies the setting and is disposed in the
 * finally block.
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
    internal class MenuCommand_Compressor : MenuCommand
    {
        public override string Text => "Q-Comp";

        public override string ShortcutKeyDisplayString => " C";

        public override bool Enable
        {
            get
            {
                if (FormSingleton.MainForm == null) { return false; }
                return (FormSingleton.MainForm.OpenForm && FormSingleton.WaveComponent.SelectedLength != 0);
            }
        }

        public override void Run()
        {
            if (!Enable) return;

            var panel = new Panel_QComp();
            var settingDialog = new SettingDialog(FormSingleton.MainForm, panel) { Text = "Q-Comp" };

            try
            {
                if (settingDialog.ShowDialog() == DialogResult.OK)
                {
                    var waitDialog = new ProcessDialog();
                    int sLength = FormSingleton.WaveComponent.SelectedLength;
                    int sIndex = FormSingleton.WaveComponent.BaseLineStart;
                    // Backward selections become a forward range: start 100, length -30 gives
                    // index 71 and length 30; when the start equals the length's magnitude, as 30
                    // and -30, the index becomes 0.
                    if (sLength < 0)
                    {
                        sIndex = (Math.Abs(sIndex) == Math.Abs(sLength)) ? sIndex + sLength : sIndex + sLength + 1;
                        sLength = -sLength;
                    }

                    // Copied so the worker formats text and shows messages in the UI's culture.
                    CultureInfo current = Thread.CurrentThread.CurrentCulture;

                    Thread process = new Thread(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = current;
                        Thread.CurrentThread.CurrentUICulture = current;

                        try
                        {
                            // Captured before COMPRESSOR_PROCESS changes the range; the undo entry
                            // is pushed only if processing did not throw.
                            var undoData = CurrentFile.Samples.GetRange(sIndex, sLength).ToArray();
                            SoundProcesser.COMPRESSOR_PROCESS(CurrentFile, sIndex, sLength, panel.Value);
                            CurrentFile.UndoManager.Push(new UndoCompressor(sIndex, undoData, this.CurrentFile) { Title = this.Text });
                        }
                        catch (Exception ex)
                        {
                            MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        finally
                        {
                            // Closing through BeginInvoke runs on the dialog's thread and ends
                            // ShowDialog below.
                            waitDialog.BeginInvoke(new System.Action(waitDialog.Close));
                        }
                    })
                    { IsBackground = true };

                    // The worker starts from Shown so the dialog has a handle before the worker
                    // can close it.
                    waitDialog.Shown += (s, e) => process.Start();

                    waitDialog.ShowDialog();

                    FormSingleton.WaveComponent.ModifyData();
                    FormSingleton.SplitPreviewComponent.UpdateItem();

                }
            }
            catch (Exception ex)
            {
                // Errors outside the worker are shown here rather than rethrown.
                MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                panel.Dispose();
            }
        }
    }
}
