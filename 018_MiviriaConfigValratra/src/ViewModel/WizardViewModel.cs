/*
 * Drives a three-page configuration wizard over one mask ROM. It builds chip, option and I/O page
 * view models on the same ROM, exposes next, previous, finish and cancel commands, and tracks
 * which page is current. When the chip page's selection names a different chip, the ROM is fetched
 * again and the I/O and option pages reload from it. Finish saves every page and cancel clears
 * ChipId; both then raise RequestClose, whose argument tells the owner which happened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Miviria.Config.Core;
using Quaneno.Core;

namespace Miviria.Config.Valratra.ViewModel
{
	public class WizardViewModel : ViewModelBase
	{
		private IMaskRom _maskRom;
		private readonly ReadOnlyCollection<PageViewModelBase> _pages;
		private ChipPageViewModel _chipPageVm;
		private IoPageViewModel _ioPageVm;
		private OptionPageViewModel _optionPageVm;

		public WizardViewModel(IMaskRom model)
		{
			_maskRom = model;
			ChipId = _maskRom.Id.ToString();
			_chipPageVm = new ChipPageViewModel(model);
			_ioPageVm = new IoPageViewModel(model);
			_optionPageVm = new OptionPageViewModel(model);

			// Create Commands  
			_cancelCommand = new RelayCommand(() => OnCancel());
			// Next is disabled on the last page and previous on the first, through the CanMoveNext
			// and CanMovePrevious checks.
			_moveNextCommand = new RelayCommand(() => OnMoveNext(), () => CanMoveNext);
			_movePreviousCommand = new RelayCommand(() => OnMovePrevious(), () => CanMovePrevious);
			_finishCommand = new RelayCommand(() => OnFinish());

			_chipPageVm.SelectedItemChanged += (sender, args) =>
  {
				// Reload MaskROM
				ChipViewModel chipVm = _chipPageVm.SelectedItem;
				// ChipId holds the loaded ROM's Id as text, so a new body is fetched only when the
				// selected chip differs. Either way, both dependent pages reload.
				if (chipVm.Ic.ToString() != this.ChipId)
				{
					this._maskRom = MaskRomManager.GetBody(chipVm.Ic);
					ChipId = _maskRom.Id.ToString();
				}

				_ioPageVm.Load(_maskRom);
				_optionPageVm.Load(_maskRom);
			};

			// This list sets the navigation order: chip, then option, then I/O. CurrentPage starts
			// at the chip page.
			var list = new List<PageViewModelBase>();
			list.Add(_chipPageVm);
			list.Add(_optionPageVm);
			list.Add(_ioPageVm);
			_pages = new ReadOnlyCollection<PageViewModelBase>(list);

			CurrentPage = _pages.First();
		}

		#region Events
		public event EventHandler RequestClose;
		#endregion

		#region Properties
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

					// Only the chip page is reloaded directly from the new ROM.
					this._chipPageVm.Load(value);
				}
			}
		}

		public ReadOnlyCollection<PageViewModelBase> Pages
		{
			get { return _pages; }
		}
		#endregion

		#region Cancel Command
		string _chipId;
		string _clientName;
		ICommand _cancelCommand;

		public ICommand CancelCommand
		{
			get { return _cancelCommand; }
		}

		private void OnCancel()
		{
			this.ChipId = String.Empty;
			OnRequestClose();
		}

		private void OnRequestClose()
		{
			var handle = RequestClose;

			// With no subscriber, the method returns before the pages are closed.
			if (handle == null)
				return;
			// Close All page
			this._chipPageVm.Close();
			this._ioPageVm.Close();

			// An empty ChipId, as set by OnCancel, sends null arguments; otherwise the event sends
			// EventArgs.Empty, so a handler can tell cancel from finish.
			if (this.ChipId == String.Empty)
			{
				handle(this, null);
			}
			else
			{
				handle(this, EventArgs.Empty);
			}
		}
		#endregion

		#region MoveNext Command
		private ICommand _moveNextCommand;

		public ICommand MoveNextCommand
		{
			get { return _moveNextCommand; }
		}

		private bool CanMoveNext
		{
			get
			{
				if (CurrentPage == Pages.Last())
				{
					return false;
				}
				return true;
			}
		}

		private void OnMoveNext()
		{
			if (CanMoveNext)
			{
				CurrentPage = FindNext(CurrentPage, Pages);
			}
		}

		private PageViewModelBase FindNext(PageViewModelBase current,
			IEnumerable<PageViewModelBase> vmColl)
		{
			// Returns the item that follows current in vmColl, or null when current is the last
			// item or is absent.
			bool isFound = false;
			foreach (PageViewModelBase page in vmColl)
			{
				if (isFound == true)
				{
					return page;
				}

				if (page == current)
				{
					isFound = true;
				}
			}

			return null;
		}
		#endregion

		#region MovePrevious Command
		private ICommand _movePreviousCommand;

		public ICommand MovePreviousCommand
		{
			get { return _movePreviousCommand; }
		}

		private bool CanMovePrevious
		{
			get
			{
				if (CurrentPage == Pages.First())
				{
					return false;
				}
				return true;
			}
		}

		private void OnMovePrevious()
		{
			if (CanMovePrevious)
			{
				// Searching the reversed list reuses FindNext. With pages chip, option, I/O and
				// the option page current, the reversed order yields chip.
				CurrentPage = FindNext(CurrentPage, Pages.Reverse());
			}
		}
		#endregion

		#region Finish Command
		private ICommand _finishCommand;

		public ICommand FinishCommand
		{
			get { return _finishCommand; }
		}

		private void OnFinish()
		{
			foreach (PageViewModelBase page in Pages)
			{
				page.Save();
			}

			OnRequestClose();
		}
		#endregion
		#region Current Page

		PageViewModelBase _currentPage;

		public PageViewModelBase CurrentPage
		{
			get
			{
				return _currentPage;
			}

			private set
			{
				// to avoid redundant raising of property changed event...
				if (value == _currentPage)
					return;

				// The old page's IsCurrentPage is cleared before the new page is set, so the old
				// and new page do not both stay flagged.
				if (_currentPage != null)
				{
					_currentPage.IsCurrentPage = false;
				}

				// apply the new item...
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
