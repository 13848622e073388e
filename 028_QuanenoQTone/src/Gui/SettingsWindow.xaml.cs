/*
 * Keyboard behaviour for the radio-button groups in the settings window. OnKeyDown records in a
 * static flag whether the last key pressed was an arrow key. A radio button that gains keyboard
 * focus while the flag is set becomes checked. When a group box gains keyboard focus, focus moves
 * to its checked radio button, and checking a radio button focuses it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow
    {
        public SettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so the flag is shared by every SettingWindow instance; it is true only while the
        /// most recent key down was Up, Down, Left or Right.
        /// </summary>
        static bool isKeyDown;

        void GroupBoxIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue) return;
            if (!((sender as GroupBox)?.Content is Grid grid)) return;

            // Only radio buttons that are direct children of the group's Grid are looked at, and a
            // null IsChecked counts as unchecked. If several are checked, each one is focused in
            // turn and the last keeps focus.
            var comboBoxItems = grid.Children.OfType<RadioButton>().Select(obj => new { obj, isChecked = obj.IsChecked }).Where(d => d.isChecked != null && d.isChecked.Value).Select(d => d.obj);
            foreach (var comboBoxItem in comboBoxItems)
            {
                comboBoxItem.Focus();
            }
        }

        private void RadioButtonGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(sender is RadioButton radioButton))
            {
                return;
            }
            // Moving focus with Tab or another non-arrow key clears the flag, so only arrow-key
            // movement changes the selection.
            if (e.NewFocus.IsKeyboardFocused && isKeyDown)
            {
                radioButton.IsChecked = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var k = e.Key;
            switch (k)
            {
                case Key.Up:
                case Key.Down:
                case Key.Right:
                case Key.Left:
                    isKeyDown = true;
                    break;
                default:
                    isKeyDown = false;
                    break;
            }
        }

        /// <summary>
        /// The empty override drops the base clamp, so this window keeps a negative Top or Left.
        /// </summary>
        protected override void IWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void RadioButtonChecked(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton)?.Focus();
        }
    }
}
