/*
 * Base class that lets derived data models raise INotifyPropertyChanged notifications by property
 * name.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// 資料模型基類
    /// </summary>
    public class NotifyData : INotifyPropertyChanged
    {
        /// <summary>
        /// 當資料改變時觸發的事件。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 觸發<see cref="PropertyChanged"/>事件，通知檢測類值改變。
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is subscribed, and
            // this instance is passed as the sender.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
