/*
 * Wraps a PasswordBox as the decorator's only child so its password, font size, font family and
 * maximum length can take part in data binding. Values flow both ways. A change to a bound
 * property runs a metadata callback that pushes the value into the inner box. Typing in the box
 * runs HandlePasswordChanged, which writes the text back to Password. The isPreventCallback flag
 * and the detached savedCallback handler stop these two paths from feeding each other in a loop.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// BindablePasswordBox
    /// </summary>
    public sealed class BindablePasswordBox : Decorator
    {
        /// <summary>
        /// Password
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(nameof(Password), typeof(string), typeof(BindablePasswordBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, args) =>
                {
                    var passwordDecorator = (BindablePasswordBox)o;
                    var passwordBox = (PasswordBox)passwordDecorator.Child;

                    // isPreventCallback is true only while HandlePasswordChanged is copying the
                    // box's text into Password, so returning here keeps that write from being
                    // pushed back into the box and resetting it.
                    if (passwordDecorator.isPreventCallback || passwordBox == null)
                        return;

                    // The handler is detached while the text is set from code, so PasswordChanged
                    // does not send the same value back into Password. It is reattached afterwards
                    // so typing still updates the binding.
                    passwordBox.PasswordChanged -= passwordDecorator.savedCallback;
                    // A null bound value becomes an empty password.
                    passwordBox.Password = args.NewValue?.ToString() ?? string.Empty;
                    passwordBox.PasswordChanged += passwordDecorator.savedCallback;
                }));

        /// <summary>
        /// FontSizeProperty
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register(nameof(FontSize), typeof(double), typeof(BindablePasswordBox),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, args) =>
                {
                    var passwordDecorator = (BindablePasswordBox)o;
                    var passwordBox = (PasswordBox)passwordDecorator.Child;

                    if (passwordDecorator.isPreventCallback || passwordBox == null)
                        return;

                    // NewValue is passed through unchanged, so the inner box shows whatever size
                    // was bound, including the metadata default of 0.0.
                    passwordBox.SetValue(System.Windows.Controls.Control.FontSizeProperty, args.NewValue);
                }));

        /// <summary>
        /// FontFamilyProperty
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty =
            DependencyProperty.Register(nameof(FontFamily), typeof(System.Windows.Media.FontFamily),
                typeof(BindablePasswordBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, args) =>
                {
                    var passwordDecorator = (BindablePasswordBox)o;
                    var passwordBox = (PasswordBox)passwordDecorator.Child;

                    if (passwordDecorator.isPreventCallback || passwordBox == null)
                        return;

                    passwordBox.SetValue(System.Windows.Controls.Control.FontFamilyProperty, args.NewValue);
                }));

        /// <summary>
        /// 限制最大位数
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register(nameof(MaxLength), typeof(int), typeof(BindablePasswordBox),
                new FrameworkPropertyMetadata(int.MaxValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, args) =>
                {
                    var passwordDecorator = (BindablePasswordBox)o;
                    var passwordBox = (PasswordBox)passwordDecorator.Child;

                    if (passwordDecorator.isPreventCallback || passwordBox == null)
                        return;

                    // The metadata default is int.MaxValue, which lets a box with no MaxLength
                    // binding accept text of any length.
                    passwordBox.SetValue(PasswordBox.MaxLengthProperty, args.NewValue);
                }));

        /// <summary>
        /// Set only around the write-back in HandlePasswordChanged; the four property callbacks
        /// return early while it is true.
        /// </summary>
        private bool isPreventCallback;
        /// <summary>
        /// A single delegate instance is stored so that the -= in the Password callback removes
        /// exactly the handler the constructor added.
        /// </summary>
        private readonly RoutedEventHandler savedCallback;

        /// <summary>
        /// BindablePasswordBox
        /// </summary>
        public BindablePasswordBox()
        {
            savedCallback = HandlePasswordChanged;
            var passwordBox = new PasswordBox();
            passwordBox.PasswordChanged += savedCallback;
            // The box exists from construction onward, so the callbacks only find a null child if
            // Child is later replaced.
            Child = passwordBox;
        }

        /// <summary>
        /// 限制最大位数
        /// </summary>
        public int MaxLength
        {
            // If the stored value is not an int, this yields 0, not the int.MaxValue default from
            // the metadata.
            get => GetValue(MaxLengthProperty) as int? ?? default;
            set => SetValue(MaxLengthProperty, value);
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public double FontSize
        {
            get => GetValue(FontSizeProperty) as double? ?? default;
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// 字体集
        /// </summary>
        public System.Windows.Media.FontFamily FontFamily
        {
            get => GetValue(FontFamilyProperty) as System.Windows.Media.FontFamily;
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get => GetValue(PasswordProperty) as string;
            set => SetValue(PasswordProperty, value);
        }

        private void HandlePasswordChanged(object sender, RoutedEventArgs eventArgs)
        {
            var passwordBox = (PasswordBox)sender;

            if (passwordBox == null)
                return;

            isPreventCallback = true;
            // Setting Password here fires the Password callback, which exits at the
            // isPreventCallback check, leaving the box's text and caret untouched.
            Password = passwordBox.Password;
            isPreventCallback = false;
        }
    }
}
