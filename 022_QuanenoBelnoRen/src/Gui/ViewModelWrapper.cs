using System.Windows;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// Holds the view model for the validation rules, which are not in the element tree and so
    /// cannot reach the DataContext themselves.
    /// </summary>
    internal class ViewModelWrapper : DependencyObject
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(ViewModel), typeof(ViewModelWrapper), new FrameworkPropertyMetadata(null));

        public ViewModel ViewModel
        {
            get { return (ViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
    }
}
