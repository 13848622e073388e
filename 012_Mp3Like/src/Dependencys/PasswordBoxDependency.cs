/*
 * Attached properties that keep a bindable Password string and a PasswordBox's password in step in
 * both directions. Attach subscribes PasswordChanged, which copies typed text into Password.
 * Values that reach Password from a binding are written into the box by OnPasswordPropertyChanged.
 * The private IsUpdating flag marks writes that come from the box itself, so they are not pushed
 * back into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mp3Like.Dependencys
{
    public static class PasswordBoxDependency
    {
        /// <summary>
        /// Defaults to an empty string; every value change runs OnPasswordPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxDependency),
                new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordBoxDependency),
                new PropertyMetadata(false, Attach));

        /// <summary>
        /// True only while PasswordChanged copies the box's text into Password.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxDependency));

        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        /// <summary>
        /// PasswordProperty property changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (passwordBox == null) return;
            // The handler is unhooked during the assignment so that setting Password on the box
            // does not raise PasswordChanged back into SetPassword. It is hooked again afterwards
            // even if Attach is false.
            passwordBox.PasswordChanged -= PasswordChanged;

            // Skipped when the change came from typing, since the box already holds that text.
            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string)e.NewValue;
            }

            passwordBox.PasswordChanged += PasswordChanged;
        }

        private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (passwordBox == null) return;

            // Unsubscribes on a true-to-false change and subscribes on false-to-true, so toggling
            // Attach leaves at most one handler.
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }
            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        //When the password changes, the assignment to the dependency property
        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            SetIsUpdating(passwordBox, true);
            if (passwordBox == null) return;
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
    }

}
