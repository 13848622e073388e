using System.ComponentModel;
using Quaneno.Core;
using Miviria.Config.Core;
using System.Windows;

namespace Miviria.Config.Valratra.ViewModel
{
    /// <summary>
    /// One tab of the configuration dialog. Load fills the page from a chip definition, Save writes
    /// it back on OK, Close runs on Cancel.
    /// </summary>
    public abstract class PageViewModelBase : ViewModelBase, IPageViewModel
    {
        #region IsCurrentPage

        /// <summary>
        /// Gets/sets whether this TabItem is the currently selected item in the UI.
        /// </summary>
        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                // Assigning the same value raises no event, so bindings do not loop back.
                if (value == _isCurrentPage)
                    return;

                _isCurrentPage = value;

                this.OnPropertyChanged("IsCurrentPage");
            }
        }
        bool _isCurrentPage;

        #endregion // IsCurrentPage

        #region IPageViewModel Members

        public abstract string DisplayName { get; }

        internal abstract bool IsValid();
        #endregion // IPageViewModel Members

        public abstract void Load(IMaskRom model);

        /// <summary>
        /// Occurs when OK.
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// Occurs when Cancel.
        /// </summary>
        public abstract void Close();
    }
}
