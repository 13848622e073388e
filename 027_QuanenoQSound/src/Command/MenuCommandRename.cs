/*
 * Lets the user enter new names for the voice sections of the current file through a rename panel
 * in a setting dialog. On OK, the names are stored on the file and copied in order onto each Voice
 * section; the file is marked changed and the split preview is refreshed. On cancel, nothing
 * changes.
 */
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.Util;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class MenuCommandRename : MenuCommand
    {
        public override Image Image { get { return Properties.Resources.Rename; } }

        public override string Text
        {
            get
            {
                return "&Rename...";
            }
        }

        public override void Run()
        {
            Panel_Rename step2 = new Panel_Rename();

            SettingDialog settingDialog = new SettingDialog(FormSingleton.MainForm, step2);
            settingDialog.Text = "Rename";
            if (DialogResult.OK == settingDialog.ShowDialog(FormSingleton.MainForm))
            {
                // Names are taken in order and given only to Voice sections, so the list needs
                // at least as many names as there are voice sections or indexing fails.
                CurrentFile.SubFileNames = step2.Names;
                // The counter advances only on Voice sections. With sections Voice, Mute, Voice
                // and names a, b, the first voice gets a and the second gets b, while the Mute
                // section keeps its name.
                int i = 0;
                foreach (var item in CurrentFile.Sections)
                {
                    if (item.SectionType == Audio.Nyw.SectionType.Voice)
                    {
                        item.SectionName = CurrentFile.SubFileNames[i];
                        i = i + 1;
                    }
                    CurrentFile.IsFileChange = true;
                }
                FormSingleton.SplitPreviewComponent.UpdateItem(ProjectService.CurrentItem);
            }
        }
    }
}
