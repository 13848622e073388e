using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// The group box of the dialogs, drawn with the shared group box style.
    /// </summary>
    public class NormalGroupBox : GroupBox
    {
        public NormalGroupBox()
        {
            Style = new GroupBoxStyle();
        }
    }
}
