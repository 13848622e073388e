/*
 * Base for the wizard's pages. Each page names itself, reports validity, loads from and saves to a
 * mask ROM, and closes, while this class tracks whether it is the page on show.
 */
using Miviria.Config.Core;
using Quaneno.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    public abstract class PageViewModelBase : ViewModelBase, IPageViewModel
    {
        private bool _isCurrentPage;

        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                // Setting an unchanged value raises nothing, so only real switches between pages
                // notify.
                if (value == _isCurrentPage) return;
                _isCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }

        public abstract string DisplayName { get; }
        internal abstract bool IsValid();
        public abstract void Load(IMaskRom model);
        public abstract void Save();
        public abstract void Close();
    }
}
