using System.Windows.Forms;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    /// <summary>
    /// A check box that a click does not focus, so the keys keep going to the control that had the
    /// focus, and that draws no focus rectangle.
    /// </summary>
    public class NoFocusCheckBox : CheckBox
    {
        public NoFocusCheckBox()
        {
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override bool ShowFocusCues => false;
    }
}
