/*
 * Exit command that asks whether to save an open, changed project before closing the application.
 * It stores the user's answer in CommandResult.
 */
using System.Windows.Forms;
using Quaneno.NorriTec.Utility;

using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.Gui.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ExitCommand : AbstractMenuCommand
    {
        /// <summary>
        /// Set only when the save prompt is shown. Otherwise it keeps its previous value, which on
        /// a fresh instance is DialogResult.None.
        /// </summary>
        public DialogResult CommandResult { get; private set; }

        public override void Run()
        {
            if (MainForm.IsDirty && !ProjectServices.IsNullProject)
            {
                DialogResult result = MessageBoxEx.Show(MainForm, "Contents have been changed. Save?", Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                CommandResult = result;

                // Yes saves through a new SaveCommand and then exits. No exits without saving. Any
                // other answer, such as Cancel, returns before Application.Exit.
                if (result == DialogResult.Yes)
                {
                    SaveCommand save = new SaveCommand();
                    save.Run();
                }
                else if (result != DialogResult.No)
                {
                    return;
                }
            }

            Application.Exit();
        }
    }
}
