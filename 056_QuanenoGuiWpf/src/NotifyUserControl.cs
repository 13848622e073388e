using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// A UserControl that also raises PropertyChanged for its plain (non-dependency) properties.
    /// </summary>
    public class NotifyUserControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
