/*
 * Menu command that closes the main form, enabled only once that form exists.
 */
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal class ExitCommand : MenuCommand
    {
        public override string Text => "E&xit";

        public override bool Enable => FormSingleton.MainForm != null;

        public override void Run()
        {
            FormSingleton.MainForm.Close();
        }
    }
}
