/*
 * Splits the current file using settings from a split panel. On OK it computes new cue points,
 * records undo, replaces the cue points and runs the split, then refreshes the preview and
 * waveform views.
 */
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenucommandSplit : MenuCommand
    {
        public override Keys ShortKeys { get { return Keys.F4; } }

        public override Image Image { get { return Properties.Resources.spliter; } }

        public override string Text
        {
            get
            {
                return "Spli&t...";
            }
        }

        public override void Run()
        {
            Panel_SplitOnly step1 = new Panel_SplitOnly();

            SettingDialog settingDialog = new SettingDialog(FormSingleton.MainForm, step1);
            settingDialog.Text = "Split";
            if (settingDialog.ShowDialog() == DialogResult.OK)
            {
                // The samples are copied before Trim and Split run, so the undo entry keeps them
                // as they were, together with the new cue points.
                var temp = CurrentFile.Samples.ToArray();
                var cusepoints = TrimFactory.Trim(CurrentFile.Samples, CurrentFile.Format, step1.Configure,0).ToArray();
                CurrentFile.UndoManager.Push(new UndoSplit(temp, cusepoints) { Title = this.Text.Replace("&", "") });

                // The old cue points are cleared rather than merged, so only the computed ones
                // remain when SplitFactory.Split is called.
                CurrentFile.CuePoints.Clear();

                CurrentFile.CuePoints.AddRange(cusepoints);
                CurrentFile.IsFileChange = true;
                SplitFactory.Split(CurrentFile, step1.Configure);
                FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);

                FormSingleton.WaveComponent.OpenFile(CurrentFile);
            }
        }
    }
}
