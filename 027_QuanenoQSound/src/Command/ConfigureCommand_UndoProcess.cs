/*
 * Reverts the last auto process for the open file. It stops playback, has the file's undo manager
 * undo the process, and refreshes the function panel.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_UndoProcess : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "UnProcess";
            }
        }

        public override bool Enable
        {
            get
            {
                // Enabled only with an open file whose undo manager reports a process it can undo.
                return ProjectService.CurrentItem != null && ProjectService.CurrentItem.UndoManager.CanUndoProcess;
            }
        }

        public override void Run()
        {
            PlayerService.Stop();
            ProjectService.CurrentItem.UndoManager.UndoProcess();
            FormSingleton.MainForm.RefreshFunctionPanel();
        }
    }
}
