/*
 * Base class implementing INotifyPropertyChanged for the option and message types, which raise
 * PropertyChanged through these protected helpers.
 */
using System.ComponentModel;

namespace Quaneno.BelnoRen.Core
{
    public class NotifyData : INotifyPropertyChanged
    {
        #region PublicEvent
        /// <summary>
        /// ≠»πÔ¡i°˛
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region ProtectedMethod
        /// <summary>
        /// Passes an empty property name, which INotifyPropertyChanged listeners take as a sign
        /// that all properties changed.
        /// </summary>
        protected virtual void OnPropertyChanged() => OnPropertyChanged(string.Empty);

        /// <summary>
        /// ≠»πÔπÔ™¿©I•sø˝°AµLπÔ™¿BZ¶W°A
        /// </summary>
        /// <param name="propertyName">π–§k¶W°A[≥Ÿ¨›]</param>
        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion
    }
}
