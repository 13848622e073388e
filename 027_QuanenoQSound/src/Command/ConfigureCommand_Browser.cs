/*
 * Opens a modal speaker-type browse dialog over the main form. Only when the dialog closes with OK
 * does it store the chosen speaker type and push the settings back to the configuration
 * components.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using System;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_Browser : ConfigureCommand_absSpeakerType
    {
        public override string Text
        {
            get
            {
                return "Browse";
            }
        }

        public override bool Enable
        {
            get
            {
                // Disabled until a project file is open.
                return ProjectService.CurrentItem != null;
            }
        }

        public override void Run()
        {
            Panel_BrowseSpeakerType panel = new Panel_BrowseSpeakerType();
            SettingDialog setting = new SettingDialog(FormSingleton.MainForm, panel);
            setting.Text = "Speaker Type";
            if (setting.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The panel's index is cast directly to SPKType, so the position picked in the
                // list is used as the enum's numeric value.
                ImproveSoundService.SpeakerType = (Quaneno.Audio.Encode.SPKType)panel.CurrentIndex;
                SetConfigureComponent();
            }
        }
    }
}
