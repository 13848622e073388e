/*
 * Freezable that holds an arbitrary object in the Data dependency property, so a binding source
 * can be placed in resources and reached from elements that do not inherit the DataContext.
 */
using System.Windows;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// 繫結代理
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override so WPF can create new instances when cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        /// <summary>
        /// Registered without metadata, so Data starts as null.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        /// <summary>
        /// 資料
        /// </summary>
        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
    }
}
