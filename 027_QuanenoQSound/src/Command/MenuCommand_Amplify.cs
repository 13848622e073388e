/*
 * Menu command that amplifies the selected sample range on a worker thread behind a modal progress
 * dialog, then pushes an undo entry holding the samples as they were and refreshes the wave and
 * split-preview views. The setting comes from Panel_Amplify shown in a SettingDialog, and the
 * panel is disposed in the finally block.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Collection;
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_Amplify : MenuCommand
    {
        public override string Text => "&Amplify...";

        public override string ShortcutKeyDisplayString => " A";
       
        public override bool Enable
        {
            get
            {
                if (FormSingleton.MainForm == null) { return false; }
                // Requires an open file and a non-empty selection in either direction.
                return (FormSingleton.MainForm.OpenForm && FormSingleton.WaveComponent.SelectedLength != 0);
            }
        }

        public override void Run()
        {
            if (!this.Enable) return;
            var panel = new Panel_Amplify();
            var settingDialog = new Gui.Dialog.SettingDialog(FormSingleton.MainForm, panel) { Text = "Amplify" };

            try
            {
                if (settingDialog.ShowDialog() == DialogResult.OK)
                {
                    var waitDialog = new Gui.Dialog.ProcessDialog();
                    int sLength = FormSingleton.WaveComponent.SelectedLength;
                    int sIndex = FormSingleton.WaveComponent.BaseLineStart;
                    // A negative length means the selection runs backward from BaseLineStart; it
                    // becomes a start index and positive length. Example: start 100, length -30
                    // gives index 71, length 30; start 30, length -30 gives index 0, length 30.
                    if (sLength < 0)
                    {
                        sIndex = (Math.Abs(sIndex) == Math.Abs(sLength)) ? sIndex + sLength : sIndex + sLength + 1;
                        sLength = -sLength;
                    }

                    // The worker copies the UI thread's culture so formatting and messages on it
                    // match the UI.
                    CultureInfo current = Thread.CurrentThread.CurrentCulture;

                    Thread process = new Thread(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = current;
                        Thread.CurrentThread.CurrentUICulture = current;

                        try
                        {
                            // The original samples are taken before processing so the undo entry
                            // can write them back at sIndex.
                            short[] undoData = CurrentFile.Samples.GetRange(sIndex, sLength).ToArray();
                            SoundProcesser.AMPLIFY_PROCESS(CurrentFile, sIndex, sLength, panel.Value);

                            CurrentFile.UndoManager.Push(new UndoQBass(sIndex, undoData, this.CurrentFile) { Title = this.Text.Replace("&", "") });
                        }
                        catch (Exception ex)
                        {
                            MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        finally
                        {
                            // The close is marshalled to the dialog's thread once the worker
                            // finishes, successful or not.
                            waitDialog.BeginInvoke(new System.Action(waitDialog.Close));
                        }
                    })
                    { IsBackground = true };

                    // Starting the worker only after the dialog is shown ensures its handle exists
                    // when BeginInvoke is called.
                    waitDialog.Shown += (s, e) => process.Start();

                    waitDialog.ShowDialog();

                    // Runs after ShowDialog returns, that is after the worker has closed the
                    // dialog.
                    FormSingleton.WaveComponent.ModifyData();
                    FormSingleton.SplitPreviewComponent.UpdateItem();

                }
            }
            catch (Exception ex)
            {
                // Errors outside the worker are wrapped and rethrown to the caller instead of
                // being shown here.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                panel.Dispose();
            }
        }
    }
}
