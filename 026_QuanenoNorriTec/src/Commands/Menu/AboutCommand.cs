/*
 * Opens the About dialog modally over the main form, with its icon read from an icon resource
 * embedded in the running assembly.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class AboutCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            new Quaneno.Gui.Forms.AboutDialog { 
                LogoIcon = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.NorriTec.ico"))
            }.ShowDialog(Quaneno.NorriTec.Gui.FormSingleton.MainForm);
        }
    }
}
