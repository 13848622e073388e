/*
 * A DependencyObject carrying one ViewModel dependency property, default null, so the view model
 * can be assigned through data binding. IcBodyRule reads the project and chip from it during
 * validation.
 */
using System.Windows;

namespace Quaneno.QSpeech.Core {
    class ViewModelWrapper : DependencyObject {
        internal Gui.ViewModel ViewModel {
            get { return (Gui.ViewModel) GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof (Gui.ViewModel), typeof (ViewModelWrapper),
                                        new FrameworkPropertyMetadata(null));
    }
}
