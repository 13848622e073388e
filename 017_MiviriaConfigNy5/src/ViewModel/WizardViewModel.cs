namespace Miviria.Config.Ny5.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.CommandWpf;
    using Miviria.Config.Core;
    using Quaneno.Core;

    /// <summary>
    /// WizardWindow hosts the Wizard user control and organizes the pages.  The user control will navigate between
    /// pages but it does not manage the Pages themselves.
    /// </summary>
    /// <seealso cref="ViewModelBase" />
    public class WizardViewModel : ViewModelBase
    {
        private IMaskRom _maskRom;
        private readonly ReadOnlyCollection<PageViewModelBase> _pages;
        private ChipPageViewModel _chipPageVm;
        private IoPageViewModel _ioPageVm;
        private OptionPageViewModel _optionPageVm;
        private string _chipId;
        private string _clientName;

        /// <summary>
        /// Occurs when [request close].
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public WizardViewModel(IMaskRom model)
        {
            _maskRom = model;
            // The chip id mirrors the model's id; the chip page handler compares against it to
            // decide whether a new body must be fetched.
            ChipId = _maskRom.Id.ToString();

            _chipPageVm = new ChipPageViewModel(model);
            _ioPageVm = new IoPageViewModel(model);
            _optionPageVm = new OptionPageViewModel(model);

            // Hookup the commands.
            _cancelCommand = new RelayCommand(() => this.OnCancel());
            _moveNextCommand = new RelayCommand(() => this.OnMoveNext(), () => this.CanMoveNext);
            _movePreviousCommand = new RelayCommand(() => this.OnMovePrevious(), () => this.CanMovePrevious);
            _finishCommand = new RelayCommand(() => this.OnFinish());

            // Picking a chip with a different id replaces the whole mask rom, so the IO and option
            // pages are reloaded from the new body; the same id keeps the current one but still
            // reloads both pages.
            _chipPageVm.SelectedItemChanged += (sender, args) =>
                {
                    var vm = _chipPageVm.SelectedItem;

                    if (vm.Ic.ToString() != ChipId)
                    {
                        _maskRom = MaskRomManager.GetBody(vm.Ic);
                        ChipId = _maskRom.Id.ToString();
                    }

                    _ioPageVm.Load(_maskRom);
                    _optionPageVm.Load(_maskRom);
                };

            // This order is the navigation order: chip first, then options, then IO. Next and
            // Previous walk this list.
            var pages = new List<PageViewModelBase>
                {
                    _chipPageVm,
                    _optionPageVm,
                    _ioPageVm
                };


            _pages = new ReadOnlyCollection<PageViewModelBase>(pages);

            // Select first page.
            this.CurrentPage = _pages.First();
        }

        /// <summary>
        /// Gets or sets the chip identifier.
        /// </summary>
        /// <value>The chip identifier.</value>
        public string ChipId
        {
            get { return _chipId; }

            set
            {
                if (_chipId != value)
                {
                    _chipId = value;
                    OnPropertyChanged("ChipId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the client.
        /// </summary>
        /// <value>The name of the client.</value>
        public string ClientName
        {
            get { return _clientName; }

            set
            {
                if (_clientName != value)
                {
                    _clientName = value;
                    OnPropertyChanged("ClientName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the mask rom.
        /// </summary>
        /// <value>The mask rom.</value>
        public IMaskRom MaskRom
        {
            get { return _maskRom; }

            set
            {
                // Only the chip page is reloaded here; the IO and option pages follow when the
                // chip page raises its selection change.
                if (_maskRom != value)
                {
                    _maskRom = value;
                    ChipId = _maskRom.Id.ToString();
                    _chipPageVm.Load(value);
                }
            }
        }

        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <value>The pages.</value>
        public ReadOnlyCollection<PageViewModelBase> Pages
        {
            get { return _pages; }
        }

        #region Command: CancelCommand

        private readonly ICommand _cancelCommand;

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        private void OnCancel()
        {
            // Change the ChipID to string.empty so the main window can detect the request.
            this.ChipId = string.Empty;
            this.OnRequestClose();
        }

        #endregion

        /// <summary>
        /// Nothing happens, not even closing the pages, when no one listens to RequestClose.
        /// </summary>
        void OnRequestClose()
        {
            EventHandler handler = this.RequestClose;
            
            if (handler != null)
            {
                _chipPageVm.Close();
                _ioPageVm.Close();

                // Listeners tell cancel from finish by the arguments: null means cancel,
                // EventArgs.Empty means finish.
                if (ChipId == string.Empty)
                {
                    handler(this, null);
                }
                else
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        #region Command: MoveNextCommand

        private readonly ICommand _moveNextCommand;

        /// <summary>
        /// Gets the move next command.
        /// </summary>
        /// <value>The move next command.</value>
        public ICommand MoveNextCommand
        {
            get { return _moveNextCommand; }
        }

        private bool CanMoveNext
        {
            get
            {
                // The last page cannot advance; an empty page list would make Last throw.
                if (this.CurrentPage == this.Pages.Last())
                {
                    return false;
                }

                return true;
            }
        }

        private void OnMoveNext()
        {
            if (this.CanMoveNext)
            {
                this.CurrentPage = FindNext(this.CurrentPage, this.Pages);
            }
        }

        /// <summary>
        /// Returns the item after current in vmColl, or null when current is last or absent. With a
        /// reversed list this yields the previous page.
        /// </summary>
        private PageViewModelBase FindNext(PageViewModelBase current, IEnumerable<PageViewModelBase> vmColl)
        {
            bool found = false;

            foreach (PageViewModelBase pageVm in vmColl)
            {
                if (found)
                {
                    return pageVm;
                }

                if (pageVm == current)
                {
                    found = true;
                }
            }

            return null;
        }

        #endregion

        #region Command: MovePreviousCommand

        private readonly ICommand _movePreviousCommand;

        /// <summary>
        /// Gets the move previous command.
        /// </summary>
        /// <value>The move previous command.</value>
        public ICommand MovePreviousCommand
        {
            get { return _movePreviousCommand; }
        }

        private bool CanMovePrevious
        {
            get
            {
                if (this.CurrentPage == this.Pages.First())
                {
                    return false;
                }

                return true;
            }
        }

        private void OnMovePrevious()
        {
            if (this.CanMovePrevious)
            {
                // The reversed list turns FindNext into "find previous".
                this.CurrentPage = FindNext(this.CurrentPage, this.Pages.Reverse());
            }
        }

        #endregion

        #region Command: FinishCommand

        private readonly ICommand _finishCommand;

        /// <summary>
        /// Gets the finish command.
        /// </summary>
        /// <value>The finish command.</value>
        public ICommand FinishCommand
        {
            get { return _finishCommand; }
        }

        /// <summary>
        /// Every page saves before the close request, so a listener sees the saved state.
        /// </summary>
        private void OnFinish()
        {
            // Save the Pages so the changes made are preserved.
            foreach (PageViewModelBase pageVm in _pages)
            {
                pageVm.Save();
            }

            this.OnRequestClose();
        }

        #endregion

        private PageViewModelBase _currentPage;

        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <value>The current page.</value>
        public PageViewModelBase CurrentPage
        {
            get
            {
                return _currentPage;
            }

            // Only one page is flagged current at a time; the old page is cleared before the new
            // one is set. Setting the same page raises no change.
            private set
            {
                if (value == _currentPage)
                {
                    return;
                }

                if (_currentPage != null)
                {
                    _currentPage.IsCurrentPage = false;
                }

                _currentPage = value;
                if (_currentPage != null)
                {
                    _currentPage.IsCurrentPage = true;    
                }

                OnPropertyChanged("CurrentPage");
            }
        }
    }
}
