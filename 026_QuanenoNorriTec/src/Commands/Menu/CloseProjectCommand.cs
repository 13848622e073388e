/*
 * Closes the current project, first offering to save unsaved changes.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using Quaneno.NorriTec.Gui;
    using Quaneno.NorriTec.Services.Project;
    using Quaneno.NorriTec.Utility;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class CloseProjectCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // The prompt appears only for an open, modified project; otherwise the project closes
            // straight away.
            if (FormSingleton.MainForm.IsDirty && !ProjectServices.IsNullProject)
            {
                DialogResult result = MessageBoxEx.Show(FormSingleton.MainForm, "Contents have been changed. Save?",
                    Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

                // Yes saves and then closes, and No closes without saving. Cancel, or any other
                // result, returns with the project still open.
                if (result == DialogResult.Yes)
                {
                    new SaveCommand().Run();
                }
                else if (result != DialogResult.No)
                {
                    return;
                }
            }

            ProjectServices.CloseProject();
        }

        public override bool IsEnabled
        {
            get
            {
                return !ProjectServices.IsNullProject;
            }
        }
    }
}
