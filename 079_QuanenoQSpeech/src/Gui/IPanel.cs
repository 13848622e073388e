/*
 * Abstract user-control base that gives every derived panel an int dependency property,
 * RowCounter, which starts at 12 until a caller sets it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    public abstract class IPanel : UserControl
    {
        public static DependencyProperty RowCounterProperty = DependencyProperty.Register(
            "RowCounter",
            typeof (int),
            typeof (IPanel),
            new PropertyMetadata(12));

        public int RowCounter
        {
            get { return (int) GetValue(RowCounterProperty); }
            set { SetValue(RowCounterProperty, value); }
        }
    }
}
