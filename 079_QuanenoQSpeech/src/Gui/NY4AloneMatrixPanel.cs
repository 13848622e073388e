namespace Quaneno.QSpeech.Gui
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Base of the NY4 alone/matrix key panels, holding RangeTexts. Its default list is created
    /// once in the metadata and shared by every instance that does not set its own.
    /// </summary>
    public class NY4AloneMatrixPanel : UserControl
    {
        protected static readonly DependencyProperty RangeTextsProperty = DependencyProperty.Register("RangeTexts", typeof(List<object>), typeof(NY4AloneMatrixPanel), new PropertyMetadata(new List<object> { "OKY1", "OKY2" }));

        protected List<object> RangeTexts
        {
            get { return (List<object>)GetValue(RangeTextsProperty); }
            set { SetValue(RangeTextsProperty, value); }
        }
    }
}
