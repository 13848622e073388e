/*
 * DatePicker with a bindable Success flag, default true. When its calendar opens, it reapplies the
 * template of the calendar held in the "PART_Popup" popup before the base opening logic runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Quaneno.OTP_Writing_Times.Factory;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// QuanenoDatePicker
    /// </summary>
    public class QuanenoDatePicker : DatePicker
    {
        /// <summary>
        /// SuccessProperty
        /// </summary>
        public static DependencyProperty SuccessProperty = DependencyProperty.Register(nameof(Success), typeof(bool), typeof(QuanenoDatePicker), new PropertyMetadata(true));

        /// <summary>
        /// 成功状态
        /// </summary>
        public bool Success
        {
            get => (bool)GetValue(SuccessProperty);
            set => SetValue(SuccessProperty, value);
        }

        /// <summary>
        /// OnCalendarOpened
        /// </summary>
        protected override void OnCalendarOpened(RoutedEventArgs e)
        {
            // This finds the popup part by name in the control's template.
            var popup = DependencyFactory.FindChild<Popup>(this, "PART_Popup");
            // The template is reapplied only when the popup's child is a Calendar. Any other child
            // is left untouched.
            if (popup.Child is Calendar calendar)
                calendar.OnApplyTemplate();

            base.OnCalendarOpened(e);
        }
    }
}
