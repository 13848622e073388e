/*
 * Menu command that inserts a run of zero samples at the cursor when nothing is selected, moving
 * later cue points by the same amount and recording an undo entry. The length comes from
 * Panel_GenerateSilence, built with the file's sample rate.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_GenerateSilence : MenuCommand
    {
        public override string Text => "&Generate Silence...";

        public override bool Enable
        {
            get
            {
                // Enabled only with an open file and no selection, since the insert point is
                // BaseLineStart.
                return (FormSingleton.MainForm != null 
                    && FormSingleton.MainForm.OpenForm 
                    && FormSingleton.WaveComponent.SelectedLength == 0);
            }
        }

        /// <summary>
        /// Inserts length zero samples at offset, shifts cue points at or after offset by length and records each
        /// shift in modifyCues.
        /// </summary>
        public void GenerateSilence(int offset, int length, List<ModifyCuePoint> modifyCues)
        {
            short[] buffer = new short[length];
            CurrentFile.Samples.InsertRange(offset, buffer);

            foreach (WaveCuePoint cue in CurrentFile.CuePoints)
            {
                // Only cue points at or after the offset are shifted.
                if (cue.SampleOffset < offset)
                    continue;
                // Example: offset 1000, length 441 moves a cue at 1500 to 1941 and one at 1000 to
                // 1441, leaving a cue at 999 in place.
                ModifyCuePoint modify = new ModifyCuePoint(cue, cue.SampleOffset + length);
                modifyCues.Add(modify);

                cue.SampleOffset = modify.NewValue;
                cue.Position = modify.NewValue;
            }

            FormSingleton.SplitPreviewComponent.UpdateItem();
            // The view is told the inserted offset and length after the samples and cues are
            // already updated.
            FormSingleton.WaveComponent.ModifyData(offset, length);
            CurrentFile.IsFileChange = true;
        }

        public override void Run()
        {
            var panel = new Panel_GenerateSilence(ProjectService.CurrentItem.Format.SampleRate);
            var dialog = new SettingDialog(FormSingleton.MainForm, panel) { Text = "Generate Silence" };

            if (DialogResult.OK == dialog.ShowDialog(FormSingleton.MainForm))
            {
                int length = panel.Value;

                int offset = FormSingleton.WaveComponent.BaseLineStart;

                // A zero length changes nothing and records no undo entry.
                if (length > 0)
                {
                    var modifyCues = new List<ModifyCuePoint>();
                    // The undo entry is pushed before GenerateSilence runs but holds the same
                    // modifyCues list, which GenerateSilence fills afterwards.
                    CurrentFile.UndoManager.Push(new UndoGenerateSilence(offset, length, modifyCues) { Title = this.Text.Replace("&", string.Empty) });
                    GenerateSilence(offset, length, modifyCues);
                }
            }
        }
    }
}
