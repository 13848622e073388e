/*
 * Extends a WPF Style with a StyleName string and registers a StyleName dependency property on
 * NameStyle whose default is an empty string.
 */
using System.Windows;


namespace Quaneno.Audio.Gui.Core
{
    // のちのちのため
    /// <summary>
    /// 名前付けされたスタイル. ※このフォルダ内に移動。
    /// </summary>
    public class NameStyle : Style
    {
        public string StyleName { get; set; }


        public static readonly DependencyProperty StyleNameProperty =
           DependencyProperty.Register(nameof(StyleName), typeof(string), typeof(NameStyle), new PropertyMetadata(string.Empty));
    }
}
