using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// The group box of the option panels: a themed border, and an error mark that a box raises
    /// while a required choice is missing.
    /// </summary>
    public class NormalGroupBox : GroupBox
    {
        public static DependencyProperty ErrorIsEnabledProperty =
            DependencyProperty.Register("ErrorIsEnabled", typeof(bool), typeof(NormalGroupBox), new PropertyMetadata(false));

        public NormalGroupBox()
        {
            BorderBrush = Settings.BorderBrushBrush;
            FontFamily = Settings.FontFamily;
        }

        /// <summary>
        /// The padding between the border and the content; boxes with larger content override it.
        /// </summary>
        public virtual Thickness BorderPadding
        {
            get { return Settings.HeaderPadding; }
        }

        public bool ErrorIsEnabled
        {
            get { return (bool)GetValue(ErrorIsEnabledProperty); }
            set { SetValue(ErrorIsEnabledProperty, value); }
        }
    }
}
