/*
 * Code-behind for a user control whose four bindable properties give its XAML a group label, a
 * title, a level and a colour. The class holds no logic beyond loading that XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    public partial class Simulation : UserControl
    {
        /// <summary>
        /// Defaults to a "-" placeholder rather than an empty string.
        /// </summary>
        public static DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof(string), typeof(Simulation), new PropertyMetadata("-"));
        public string Group
        {
            get => (string)GetValue(GroupProperty);
            set => SetValue(GroupProperty, value);
        }

        public static DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Simulation), new PropertyMetadata(string.Empty));
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// A plain int that defaults to 0; no range is enforced here.
        /// </summary>
        public static DependencyProperty LevelProperty = DependencyProperty.Register("Level", typeof(int), typeof(Simulation), new PropertyMetadata(0));
        public int Level
        {
            get => (int)GetValue(LevelProperty);
            set => SetValue(LevelProperty, value);
        }

        /// <summary>
        /// Defaults to Brushes.Black, a frozen shared brush, so callers replace the brush instead
        /// of changing its colour.
        /// </summary>
        public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(SolidColorBrush), typeof(Simulation), new PropertyMetadata(Brushes.Black));
        public SolidColorBrush Color
        {
            get => (SolidColorBrush)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Simulation()
        {
            InitializeComponent();
        }
    }
}
