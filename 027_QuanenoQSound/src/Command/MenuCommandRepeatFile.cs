/*
 * Opens a preview panel for repeating sections of the current project and, when the dialog closes
 * with OK, records the change for undo. Nothing happens when no project is open.
 */
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenuCommandRepeatFile : MenuCommand
    {
        public override Image Image { get { return Properties.Resources.interact; } }

        public override string Text
        {
            get
            {
                return "Repeat &Files...";
            }
        }

        public override void Run()
        {
            if (ProjectService.CurrentItem != null)
            {
                Panel_Preview step2 = new Panel_Preview(CurrentFile);

                SettingDialog settingDialog = new SettingDialog(FormSingleton.MainForm, step2);
                settingDialog.Text = "Repeat Files";
                // The segment map is copied before the dialog opens, so the undo entry keeps its
                // values from before the dialog. On cancel, no entry is pushed.
                int[] temp = CurrentFile.Segment.ToArray();
                if (settingDialog.ShowDialog(FormSingleton.MainForm) == DialogResult.OK)
                {
                    CurrentFile.UndoManager.Push(new UndoRepeatFile(temp) { Title = Text.Replace("&", "") });
                    FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
                    CurrentFile.IsFileChange = true;
                }
            }
        }
    }
}
