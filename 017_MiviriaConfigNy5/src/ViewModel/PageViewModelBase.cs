/*
 * Defines the contract every configuration page follows: a display name, a validity check, Load
 * from a mask ROM, Save back to it, and Close. It also provides an IsCurrentPage flag that raises
 * a change notification only when its value actually changes.
 */
using Miviria.Config.Core;
using Quaneno.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    public abstract class PageViewModelBase : ViewModelBase, IPageViewModel
    {
        private bool _isCurrentPage;
        public abstract string DisplayName { get; }
        internal abstract bool IsValid();
        public abstract void Load(IMaskRom model);
        public abstract void Save();
        public abstract void Close();

        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                if (value == _isCurrentPage) return;
                _isCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }
    }
}
