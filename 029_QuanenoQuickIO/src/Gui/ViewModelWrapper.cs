/*
 * Wraps a ViewModel in a DependencyObject so that it can be stored in and read from the WPF
 * property system.
 */
using System.Windows;

namespace Quaneno.Quick_IO.Gui
{
    internal class ViewModelWrapper : DependencyObject
    {
        /// <summary>
        /// Registered under the name "ViewModel" with a null default, so the parameterless
        /// constructor leaves the wrapper empty until the property is set.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", 
                                                                                                  typeof(ViewModel), 
                                                                                                  typeof(ViewModelWrapper), 
                                                                                                  new FrameworkPropertyMetadata(null));

        internal ViewModelWrapper(ViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }

        internal ViewModelWrapper()
        {

        }

        internal ViewModel ViewModel
        {
            get { return (ViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
    }
}
