using System.Collections.ObjectModel;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem
{
    /// <summary>
    /// ITree item mode.
    /// </summary>
    public interface ITreeItemMode
    {
        /// <summary>
        /// Name.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Items.
        /// </summary>
        ObservableCollection<ITreeItemMode> Items
        {
            get;
        }

        /// <summary>
        /// Parent.
        /// </summary>
        ITreeItemMode Parent
        {
            get;
        }
    }
}
