/*
 * Abstract WPF user-control base that registers an integer RowCounter dependency property,
 * defaulting to 12, and exposes it through a CLR wrapper over GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    public abstract class IPanel : UserControl
    {
        public static DependencyProperty RowCounterProperty = DependencyProperty.Register("RowCounter", typeof(int),
            typeof(IPanel), new PropertyMetadata(12));

        public int RowCounter
        {
            get { return (int)GetValue(RowCounterProperty); }
            set { SetValue(RowCounterProperty, value); }
        }
    }
}
