/*
 * Base for the NY2 panels. If a ComboBox's text is not a known integer key, it falls back to the
 * value stored under the largest key, provided that key is 1 or more.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Util;

namespace Quaneno.QTone.Gui
{
    public abstract class NY2Panel : IPanel
    {
        protected void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox)
                ComboBoxSelectorOnSelectionChanged((ComboBox) sender);
        }

        private void ComboBoxSelectorOnSelectionChanged(ComboBox sender)
        {
            var senderItemsSource = (ObservableDictionary<int, string>) sender.ItemsSource;
            // The text is read as an integer key, and the handler returns early on empty text or
            // an existing key.
            if (string.IsNullOrEmpty(sender.Text) || senderItemsSource.ContainsKey(Convert.ToInt32(sender.Text)))
                return;
            // Concatenating 1 sets a floor on the maximum. Keys {0, 2, 5} give 5, while an empty
            // source or {0} gives 1, which the check below then skips because 1 is absent.
            var firstKey =
                Enumerable.Max(
                           ((ObservableDictionary<int, string>) sender.ItemsSource)
                               .Select(item => item.Key).Concat(new[] {1}));
            if (senderItemsSource.ContainsKey(firstKey))
                sender.Text = senderItemsSource[firstKey];
        }
    }
}
