namespace Quaneno.Gui.Wpf.Core.Mvvm
{
    /// <summary>
    /// Defines a contract for converting EventArgs to an actual value.
    /// </summary>
    public interface IEventArgsConverter
    {
        /// <summary>
        /// value is the event args to convert; parameter is an optional extra value.
        /// </summary>
        object Convert(object value, object parameter);
    }
}
