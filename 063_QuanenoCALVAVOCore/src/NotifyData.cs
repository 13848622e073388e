using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 變更通知基底.
    /// </summary>
    public class NotifyData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Without a name the caller's member name is sent, so a property setter can call it bare.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
