/*
 * Command that shows a revision history dialog. The content is loaded from an XML resource
 * embedded in the running assembly, and the dialog is modal to Owner.
 */
using System.Windows.Forms;
using System.Reflection;

using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;
using Quaneno.Gui.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class HistroyCommand :AbstractMenuCommand
    {
        public override void Run()
        {
            RevisionHistoryForm rev = new RevisionHistoryForm();
            // The resource is looked up by its full dotted manifest name.
            // GetManifestResourceStream returns null when no resource has exactly that name.
            rev.LoadHistory(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.Xml.History.xml"));
            // Owner is cast with as, so an owner that is not an IWin32Window becomes null and the
            // dialog opens without an owner window.
            rev.ShowDialog(Owner as IWin32Window);
        }
    }
}
