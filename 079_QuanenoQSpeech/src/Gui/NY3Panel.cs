/*
 * Handles selector changes; for a combo box whose typed text is a number not already a key, the
 * text is replaced by the entry under the largest key.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Util;

namespace Quaneno.QSpeech.Gui
{
    public abstract class NY3Panel : IPanel
    {
        protected void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox) ComboBoxSelectorOnSelectionChanged(sender as ComboBox);
        }

        private void ComboBoxSelectorOnSelectionChanged(ComboBox sender)
        {
            // ItemsSource must be this dictionary type, or the cast throws.
            ObservableDictionary<int, string> sList = (ObservableDictionary<int, string>) sender.ItemsSource;
            // Empty or non-numeric text, or text whose number is already a key, is left as it is.
            int n;
            if (String.IsNullOrEmpty(sender.Text)||!int.TryParse(sender.Text, out n)||sList.ContainsKey(n))
                return;
            // The extra 1 keeps Max from failing on an empty list: keys 2 and 5 give 5, while no
            // keys give 1, which is absent, so the text stays.
            int c = ((ObservableDictionary<int, string>)sender.ItemsSource).Select(item => item.Key).Concat(new [] {1}).Max();
            if (!sList.ContainsKey(c))
                return;
            sender.Text = ((ObservableDictionary<int, string>) sender.ItemsSource)[c];
        }
    }
}
