/*
 * Runs a three-page wizard over one mask ROM: a chip page, an option page and an I/O page, shown
 * and saved in that order. The chip page's SelectedItemChanged event drives the rest: picking
 * another chip fetches that chip's ROM body and reloads the option and I/O pages from it. Next and
 * Previous step through the page list. Finish saves every page in order and then asks listeners to
 * close. Close requests mark the difference through their event arguments: null after cancel,
 * EventArgs.Empty after finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Miviria.Config.Core;
using Quaneno.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    public class WizardViewModel : ViewModelBase
    {
        /// <summary>
        /// The ROM the pages edit; it is replaced when the user picks another chip.
        /// </summary>
        private IMaskRom _maskRom;

        #region fields

        private readonly ReadOnlyCollection<PageViewModelBase> _pages;
        private readonly ChipPageViewModel _chipPageVm;
        private readonly IoPageViewModel _ioPageVm;
        private readonly OptionPageViewModel _optionPageVm;

        #endregion

        #region RequestClose

        public event EventHandler RequestClose;

        #endregion

        public WizardViewModel(IMaskRom model)
        {
            _maskRom = model;
            // Set before the chip page exists, so the handler below can tell whether a selection
            // is a different chip.
            ChipId = _maskRom.Id.ToString();

            _chipPageVm = new ChipPageViewModel(model);
            _ioPageVm = new IoPageViewModel(model);
            _optionPageVm = new OptionPageViewModel(model);

            _cancelCommand = new RelayCommand(() => OnCancel());
            _moveNextCommand = new RelayCommand(() => OnMoveNext(), () => CanMoveNext);
            _movePreviousCommand = new RelayCommand(() => OnMovePrevious(), () => CanMovePrevious);
            _finishCommand = new RelayCommand(() => OnFinish());

            // Attached after the chip page's own Load, so the initial selection does not trigger
            // it. Each later selection reloads both other pages even when the chip id is
            // unchanged, which drops their unsaved edits.
            _chipPageVm.SelectedItemChanged += (sender, args) =>
            {
                var curChip = _chipPageVm.SelectedItem;
                // Ids are compared as strings, and only a different chip fetches a new body from
                // MaskRomManager.
                if (curChip.Ic.ToString() != ChipId)
                {
                    _maskRom = MaskRomManager.GetBody(curChip.Ic);
                    ChipId = _maskRom.Id.ToString();
                }
                _ioPageVm.Load(_maskRom);
                _optionPageVm.Load(_maskRom);
            };

            // Option comes before I/O, so Finish saves the option page first; this is why
            // OptionPageViewModel reads pending I/O functions.
            var pages = new List<PageViewModelBase>
            {
                _chipPageVm,
                _optionPageVm,
                _ioPageVm
            };
            _pages = new ReadOnlyCollection<PageViewModelBase>(pages);
            // Starts on the chip page and marks it as current.
            CurrentPage = _pages.First();
        }

        #region Presentation Properties

        private string _chipId;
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

        private string _clientName;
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

        public IMaskRom MaskRom
        {
            get { return _maskRom; }
            set
            {
                if (_maskRom != value)
                {
                    _maskRom = value;
                    // Loading the chip page can change its selection, which runs the handler above
                    // and reloads the other pages.
                    _chipPageVm.Load(value);
                }
            }
        }

        public ReadOnlyCollection<PageViewModelBase> Pages
        {
            get { return _pages; }
        }

        #endregion // Presentation Properties

        #region Cancel command

        private readonly ICommand _cancelCommand;

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        void OnCancel()
        {
            // An empty ChipId is what makes OnRequestClose send null arguments, marking the close
            // as a cancel.
            ChipId = string.Empty;
            OnRequestClose();
        }

        void OnRequestClose()
        {
            var handler = RequestClose;
            // With no listener, the pages are not closed either.
            if (handler == null) return;
            _chipPageVm.Close();
            _ioPageVm.Close();
            if (ChipId == string.Empty)
            {
                handler(this, null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region MoveNext command

        private readonly ICommand _moveNextCommand;

        public ICommand MoveNextCommand
        {
            get { return _moveNextCommand; }
        }

        bool CanMoveNext
        {
            get
            {
                // The last page has no next page.
                if (CurrentPage == Pages.Last()) return false;
                return true;
            }
        }

        void OnMoveNext()
        {
            if (CanMoveNext)
            {
                CurrentPage = FindNext(CurrentPage, Pages);
            }
        }

        /// <summary>
        /// Returns the item right after current in vmColl, or null when current is last or absent.
        /// With pages chip, option, I/O and current option, it returns I/O. Given the reversed list
        /// it returns chip, which is how MovePrevious finds the previous page.
        /// </summary>
        PageViewModelBase FindNext(PageViewModelBase current, IEnumerable<PageViewModelBase> vmColl)
        {
            var wantedNext = false;
            foreach (var node in vmColl)
            {
                if (wantedNext) return node;
                if (node == current) wantedNext = true;
            }
            return null;
        }

        #endregion

        #region MovePrevious command

        private readonly ICommand _movePreviousCommand;

        public ICommand MovePreviousCommand
        {
            get { return _movePreviousCommand; }
        }

        bool CanMovePrevious
        {
            get
            {
                if (CurrentPage == Pages.First()) return false;
                return true;
            }
        }

        void OnMovePrevious()
        {
            if (CanMovePrevious)
            {
                CurrentPage = FindNext(CurrentPage, Pages.Reverse());
            }
        }

        #endregion

        #region Finish command

        private readonly ICommand _finishCommand;

        public ICommand FinishCommand
        {
            get { return _finishCommand; }
        }

        void OnFinish()
        {
            // Saves in page order: chip (which writes nothing), then option, then I/O.
            foreach (var vm in Pages)
            {
                vm.Save();
            }
            OnRequestClose();
        }

        #endregion

        #region CurrentPage

        private PageViewModelBase _currentPage;

        public PageViewModelBase CurrentPage
        {
            get { return _currentPage; }
            // Clears the flag on the old page before setting it on the new one, so the page that
            // was shown stops reporting IsCurrentPage.
            private set
            {
                if (value == _currentPage) return;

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

        #endregion
    }
}
