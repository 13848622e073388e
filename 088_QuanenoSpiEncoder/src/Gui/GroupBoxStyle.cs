/*
 * Style for NormalGroupBox that only sets its LineStroke property to the system control brush,
 * read when the style is constructed.
 */
using System.Windows;

namespace Quaneno.SpiEncoder.Gui
{
    internal class GroupBoxStyle : Style
    {
        public GroupBoxStyle()
        {
            this.Initialization();
        }

        private void Initialization()
        {
            this.TargetType = typeof(NormalGroupBox);
            this.Setters.Add(new Setter(NormalGroupBox.LineStrokeProperty, System.Windows.SystemColors.ControlBrush));
        }
    }
}
