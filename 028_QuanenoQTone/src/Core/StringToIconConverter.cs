/*
 * Wraps the bitmap from StringToSourceConverter in a new Image whose style halves its opacity
 * while the Image is disabled. A null bitmap gives null.
 */
namespace Quaneno.QTone.Core
{
    // <Image Source="{Binding ElementName=btn_ConfigMenu, Path=Tag, Converter={converter:StringToIconConverter}, ConverterParameter=Config}"/>
    internal class StringToIconConverter : StringToSourceConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The base class falls back to a non-null, empty BitmapImage, so null or unset input
            // still produces an Image; a new Image is built on every call.
            System.Windows.Media.Imaging.BitmapImage bitmapImage =
                (System.Windows.Media.Imaging.BitmapImage)base.Convert(value, targetType, parameter, culture);

            return (bitmapImage == null) ? null : new System.Windows.Controls.Image()
            {
                Style = new System.Windows.Style(typeof(System.Windows.Controls.Image))
                {
                    Triggers =
                    {
                        new System.Windows.Trigger(){ Property = System.Windows.UIElement.IsEnabledProperty, Value = false ,
                            Setters = { new System.Windows.Setter(System.Windows.UIElement.OpacityProperty,0.5) } }
                    }
                },
                Source = bitmapImage
            };
        }
    }
}
