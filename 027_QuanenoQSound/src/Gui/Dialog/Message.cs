/*
 * Carries a title and an observable list of file paths that starts empty instead of null.
 */
using System.Collections.ObjectModel;

namespace Quaneno.QSound.Gui.Dialog
{
    internal class Message
    {
        public string Title { get; set; }
        public ObservableCollection<string> FilePath { get; set; } = new ObservableCollection<string>();
    }
}
