/*
 * Gives the sentences panel a RangeTexts dependency property, whose default is a two-item list,
 * and reads and writes it through a private wrapper.
 */
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3PDSentencesPanel.xaml
    /// </summary>
    public partial class NY3PDSentencesPanel : NY3Panel
    {
        /// <summary>
        /// Every panel that never sets RangeTexts reads this one list instance from the metadata.
        /// </summary>
        static readonly DependencyProperty RangeTextsProperty = DependencyProperty.Register
        (
            "RangeTexts",                    //调用的属性名
            typeof(List<object>),            //属性值类型
            typeof(NY3PDSentencesPanel),     //属性所属类
            new PropertyMetadata(new List<object>() { "OKY1", "OKY2" })     //定义初值
        );

        /// <summary>
        /// Goes through GetValue and SetValue, so values from bindings or styles show up here.
        /// </summary>
        List<object> RangeTexts { get => (List<object>)GetValue(RangeTextsProperty); set => SetValue(RangeTextsProperty, value); }
        public NY3PDSentencesPanel()
        {
            InitializeComponent();
        }
    }
}
