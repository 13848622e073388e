/*
 * Contract for a command that runs, paints itself and has a settable owner.
 */
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands
{
    public interface ICommand
    {
        void Run();
        void Paint(PaintEventArgs e);
        object Owner { get; set; }
    }
}
