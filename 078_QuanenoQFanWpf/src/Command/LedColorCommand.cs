/*
 * Bridges a WinForms colour dialog into a WPF command. Execute converts Current to a
 * System.Drawing colour and opens the dialog fully expanded. On OK it writes the chosen colour
 * back to Current.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.Command
{
    /// <summary>
    /// Lets the user pick the LED colour, starting from Current; a cancelled pick keeps it.
    /// </summary>
    internal class LedColorCommand : ICommand
    {
        public LedColorCommand(DataItem item)
        {
            Item = item;
        }

        /// <summary>
        /// The project the colour is for.
        /// </summary>
        public DataItem Item { get; }

        public Color Current { get; set; }

        /// <summary>
        /// CanExecute always returns true here, so hooking RequerySuggested never disables the
        /// command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Only R, G and B pass between the two colour types, so alpha is lost: a
            // half-transparent Current comes back fully opaque after OK.
            using (var dialog = new System.Windows.Forms.ColorDialog()
            {
                Color = System.Drawing.Color.FromArgb(Current.R, Current.G, Current.B),
                FullOpen = true
            })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Current = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                }
            }
        }
    }
}
