using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// A Freezable that carries a bound value into places outside the visual tree, where
    /// DataContext is not inherited.
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable requires this override so WPF can clone the proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // >Using a DependencyProperty as the backing store for Data.This enables animation, styling, binding, etc...<
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));
    }
}
