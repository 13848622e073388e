/*
 * NY3Panel subclass with a private dependency property, RangeTexts, exposed through a CLR wrapper
 * and defaulting to a two-item list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Quaneno.QSpeech.Core;
using Quaneno.Tools;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using Quaneno.Bin;

using Quaneno.Gui.Wpf;


namespace Quaneno.QSpeech.Gui
{
    public partial class NY3DBSentencesPanel : NY3Panel
    {
        private static readonly DependencyProperty RangeTextsProperty =
            DependencyProperty.Register("RangeTexts", typeof(List<object>),
            typeof(NY3DBSentencesPanel), new PropertyMetadata(new List<object> { "OKY1", "OKY2" }));

        private List<object> RangeTexts
        {
            // GetValue returns object. The cast holds because SetValue rejects any value that is
            // not of the registered List<object> type, and the default is such a list.
            get { return (List<object>)GetValue(RangeTextsProperty); }
            set { SetValue(RangeTextsProperty, value); }
        }

        public NY3DBSentencesPanel()
        {
            InitializeComponent();
        }
    }
}
