using System.Windows;

namespace Q_Writer.ViewModel
{
    /// <summary>
    /// Deriving from Freezable lets an instance placed in resources pick up the data context, so
    /// elements outside the visual tree can bind through Data.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this factory for cloning; it must return the same type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        #region Dependency Properties

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        #endregion

        #region Properies

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        #endregion
    }
}
