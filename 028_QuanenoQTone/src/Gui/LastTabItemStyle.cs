/*
 * Changes only the border thickness of the base tab item style, dropping the bottom edge: 1 on the
 * left, top and right, and 0 at the bottom.
 */
using System.Windows;

namespace Quaneno.QTone.Gui
{
    class LastTabItemStyle : TabItemStyle
    {       
        protected override Thickness BorderThickness
        {
            get
            {
                return new Thickness(1, 1, 1, 0);
            }
        }        
    }
}
