using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// A combo box whose closed list steps to the previous or next item under the mouse wheel, and
    /// which raises its initialization, drop-down closing, visibility and mouse-over changes as
    /// routed events, so a cell template built with FrameworkElementFactory can handle them.
    /// </summary>
    public class QuanenoMouseWheelComboBox : ComboBox
    {
        public static readonly RoutedEvent IsVisibleChangedEvent = EventManager.RegisterRoutedEvent(
            "IsVisibleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(QuanenoMouseWheelComboBox));

        public static readonly RoutedEvent IsMouseDirectlyOverChangedEvent = EventManager.RegisterRoutedEvent(
            "IsMouseDirectlyOverChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(QuanenoMouseWheelComboBox));

        public static readonly RoutedEvent InitializedEvent = EventManager.RegisterRoutedEvent(
            "Initialized", RoutingStrategy.Bubble, typeof(EventHandler), typeof(QuanenoMouseWheelComboBox));

        public static readonly RoutedEvent DropDownClosedEvent = EventManager.RegisterRoutedEvent(
            "DropDownClosed", RoutingStrategy.Bubble, typeof(EventHandler), typeof(QuanenoMouseWheelComboBox));

        public QuanenoMouseWheelComboBox()
        {
            IsVisibleChanged += (sender, e) =>
                RaiseEvent(new QuanenoRoutedPropertyChangedEventArgs<object>(e.Property, e.OldValue, e.NewValue, IsVisibleChangedEvent));
            IsMouseDirectlyOverChanged += (sender, e) =>
                RaiseEvent(new QuanenoRoutedPropertyChangedEventArgs<object>(e.Property, e.OldValue, e.NewValue, IsMouseDirectlyOverChangedEvent));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            RaiseEvent(new RoutedEventArgs(InitializedEvent, this));
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            RaiseEvent(new RoutedEventArgs(DropDownClosedEvent, this));
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled || IsDropDownOpen || !IsEnabled || Items.Count == 0)
                return;
            var index = SelectedIndex + (e.Delta > 0 ? -1 : 1);
            if (index >= 0 && index < Items.Count)
                SelectedIndex = index;
            e.Handled = true;
        }
    }

    /// <summary>
    /// A routed property change that also names the dependency property that changed.
    /// </summary>
    public class QuanenoRoutedPropertyChangedEventArgs<T> : RoutedPropertyChangedEventArgs<T>
    {
        public QuanenoRoutedPropertyChangedEventArgs(DependencyProperty property, T oldValue, T newValue, RoutedEvent routedEvent)
            : base(oldValue, newValue, routedEvent)
        {
            Property = property;
        }

        public DependencyProperty Property { get; }
    }
}
