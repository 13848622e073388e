/*
 * Menu commands acting on the static QEQCollection presets: adding a named preset, removing one
 * and loading one. The remove and load commands keep the key given at construction and pass it on
 * when run.
 */
using Quaneno.QSound.Collection;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal abstract class QEQCommand : MenuCommand
    {

        protected QEQCommand()
        {
        }
    }

    internal class QEQCommand_Add : QEQCommand
    {
        public override void Run()
        {
            Panel_InputText step2 = new Panel_InputText("Please enter the name for the new preset.");

            SettingDialog settingDialog = new SettingDialog(FormSingleton.MainForm, step2);
            settingDialog.Text = "Add Preset";
            // Cancelling the name dialog adds nothing.
            if (settingDialog.ShowDialog() == DialogResult.OK)
            {
                // A new name is added at once. A name already present is added only after the
                // M0007 message returns OK; any other answer drops the request.
                if (!QEQCollection.PresetItems.ContainKey(step2.Value) || MessageService.Show("M0007") == DialogResult.OK)
                {
                    QEQCollection.AddPreset(step2.Value);
                }
            }
        }
    }


    internal class QEQCommand_Remove : QEQCommand
    {
        private readonly string key;

        public QEQCommand_Remove(string key)
        {
            this.key = key;
        }
        public override void Run()
        {
            QEQCollection.RemovePreset(key);
        }
    }

    internal class QEQCommand_LoadPreset : QEQCommand
    {
        private readonly string key;

        public QEQCommand_LoadPreset(string key)
        {
            this.key = key;
        }

        public override void Run()
        {
            QEQCollection.LoadPreset(key);
        }
    }
}
