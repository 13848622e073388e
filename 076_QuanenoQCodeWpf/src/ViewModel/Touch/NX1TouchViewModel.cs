/*
 * Edits the list of NX1 touch entries for a project, one TouchPinModel per entry, together with a
 * pad total Count that the view can raise or lower. Entries are loaded from the project's touch
 * pads or imported from a .tnx file. Every entry goes through Add, which hooks its pin changes so
 * that all entries are rechecked for shared pins. Count changes grow or shrink the list while
 * keeping every entry dual except possibly the last. OK stays disabled until each entry is valid,
 * fully chosen and free of duplicates.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.Touch.NX1;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QFile;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.QCode.Wpf.ViewModel.Touch
{
	class NX1TouchViewModel : ViewModelBase
	{
		IEnumerable<IoPin> _FreePins;
		int _Count;

		IProject Current { get; set; }

		/// <summary>
		/// Starts from the project's touch pads: a pad with a second count is a dual item. The
		/// pins offered are those that can take touch and are not in the key matrix.
		/// </summary>
		public NX1TouchViewModel(IProject project)
		{
			Current = project;
			var manager = project.IoPinManager;
			FreePins = manager.GetPinsByCapability(IOPinUsedType.Touch)
				.Where(p => !manager.MatrixInputs.Contains(p) && !manager.MatrixOutputs.Contains(p))
				.ToList();
			foreach (TouchPAD pad in project.TouchKey.Keys)
			{
				// The pad is dual when it has a second count; Index takes the running pad total
				// before this entry's pads are added.
				var item = new TouchPinModel(FreePins) { PIN0 = pad.PIN0, PIN1 = pad.PIN1, DiffCount0 = pad.DiffCount0, PAD = pad.DiffCount1 > 0 ? 2 : 1, Index = _Count };
				if (item.DualPAD)
					item.DiffCount1 = pad.DiffCount1;
				Add(item);
				_Count += item.PAD;
			}
		}

		public void Add(TouchPinModel item)
		{
			((ObservableObject)item).PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
			{
				// CheckDuplicated_Pin sets the duplicate flags, which raise PIN0 or PIN1 into this
				// same handler; the flag stops that from recursing.
				if (InLoop)
					return;
				if (e.PropertyName == nameof(TouchPinModel.PIN0) || e.PropertyName == nameof(TouchPinModel.PIN1))
				{
					InLoop = true;
					foreach (var p in Items)
						CheckDuplicated_Pin(p);
					InLoop = false;
				}
			};
			Items.Add(item);
		}

		bool InLoop { get; set; }

		public IEnumerable<IoPin> FreePins
		{
			get { return _FreePins; }
			set
			{
				if (_FreePins != value)
				{
					_FreePins = value;
					// Each dual entry takes two pins, so the limit is rounded down to even: 7 free
					// pins give Max 6.
					Max = (value.Count() / 2) * 2; //REG:Use even number 
				}
			}
		}

		public int Max { get; private set; }

		public int Count
		{
			get { return _Count; }
			set
			{
				// Example with Max 6. Raising Count from 3 first turns the single last entry dual
				// (4), then adds a dual entry (6). Lowering from 6 to 3 removes that entry (4),
				// then makes the new last entry single (3). Growth adds a single entry only when
				// one pad remains, so only the last entry can be single.
				value = (value < 0) ? 0 : (value > Max) ? Max : value;
				if (_Count == value)
					return;
				while (_Count < value)
				{
					if (_Count % 2 > 0)
					{
						Items.Last().PAD = 2;
						++_Count;
					}
					else
					{
						//REG:Need push the DualPAD item to last.
						int n = ((_Count + 2) <= value) ? 2 : 1;
						Add(new TouchPinModel(FreePins) { PAD = n, Index = _Count });
						_Count += n;
					}
				}
				while (_Count > value)
				{
					TouchPinModel last = Items.Last();
					if (_Count - last.PAD >= value)
					{
						Items.RemoveAt(Items.Count - 1);
					}
					else
					{
						last.PAD = 1; //REG:Decrease to single PAD.
					}
					// Subtracts the removed entry's pads, or 1 after a downgrade to single.
					_Count -= last.PAD;

				}
				RaisePropertyChanged(nameof(Count));
			}
		}

		ObservableCollection<TouchPinModel> _Items = new ObservableCollection<TouchPinModel>();
		public ObservableCollection<TouchPinModel> Items
		{
			get { return _Items; }
			private set
			{
				if (_Items != value)
				{
					_Items = value;
					RaisePropertyChanged(nameof(Items));
				}
			}
		}

		private void CheckDuplicated_Pin(TouchPinModel current)
		{
			bool inputPin = false;
			bool outputPin = false;
			// Invalid or empty entries get both flags cleared and are skipped when other entries
			// are checked.
			if (current.Valid && !current.IsNullPin)
			{
				foreach (var p in Items)
				{
					if (p == current)
						continue;
					if (p.Valid && !p.IsNullPin)
					{
						if (p.Contains(current.PIN0))
							inputPin = true;
						if (p.Contains(current.PIN1))
							outputPin = true;
					}
				}
			}
			current.PIN0Dulicated = inputPin;
			current.PIN1Dulicated = outputPin;
		}

		ICommand _ImportCommand;

		public ICommand ImportCommand
		{
			get { return _ImportCommand ?? (_ImportCommand = new RelayCommand(Import, false)); }
		}

		private void Import()
		{
			// Cancelling the dialog leaves the entries unchanged; the chosen folder is kept for
			// the next import.
			if (!ShowDialogService.OpenFileDialog(new OpenFileInfo() { InitialDirectory = ApplicationSetting.TouchKeyFileDirectory, Multiselect = false, Filter = "(*.tnx) | *.tnx" }, out string[] files))
				return;
			ApplicationSetting.TouchKeyFileDirectory = Path.GetDirectoryName(files[0]);

			var reader = new TnxFileReader(files[0]);

			//Check chip 
			if (Current.CurrentChip.ToString().ToUpper() != reader.GuiInfo.BodyName.ToUpper())
			{
				MessageService.Show(1);
				return;
			}

			ObservableCollection<TouchPinModel> newItems = new ObservableCollection<TouchPinModel>();
			int cnt = 0;
			foreach (var k in reader.GuiInfo.KeyInfoList)
			{
				if (k.InputPin.Port == Quaneno.Core.MicronPort.NonPort)
					continue;
				IoPin pin0 = new IoPin(k.InputPin.Port, k.InputPin.Feet);
				IoPin pin1 = new IoPin(k.OutputPin.Port, k.OutputPin.Feet);
				// Per key, an entry with the same two pins, in either order, becomes dual with
				// this threshold as its second count. If no entry shares a pin, a new single entry
				// is added. Sharing only one pin aborts the whole import.
				if (MatchItem(newItems, pin0, pin1, out TouchPinModel match))
				{
					//Same pins 
					match.DiffCount1 = (uint)k.Threshold;
					match.PAD = 2;
					++cnt;
				}
				else if (match == null)
				{
					newItems.Add(new TouchPinModel(FreePins) { PIN0 = pin0, PIN1 = pin1, DiffCount0 = (uint)k.Threshold, PAD = 1, Index = newItems.Count * 2 });
					++cnt;
				}
				else
				{
					MessageService.Show(115, pin0, pin1);
					return;
				}
			}
			if (cnt < 1)
			{
				//REG:Has no any Touch-Key pin.
				MessageService.Show(54);
				return;
			}
			//REG:Check proper single and dual count.
			for (int i = 0; i < newItems.Count - 1; i++)
				if (newItems[i].PAD != 2)
				{
					MessageService.Show(54);
					return;
				}

			Items = new ObservableCollection<TouchPinModel>();
			foreach (var p in newItems)
				Add(p);
			// Set directly, so the imported total is not clamped to Max.
			_Count = cnt;
			RaisePropertyChanged(nameof(Count));
		}

		/// <summary>
		/// Returns the first entry that shares either pin, and reports true only if the other pin
		/// is its partner: entry (A,B) with pins (B,A) gives true, while (A,C) sets model and gives
		/// false.
		/// </summary>
		bool MatchItem(IList<TouchPinModel> items, IoPin pin1, IoPin pin2, out TouchPinModel model)
		{
			foreach (var p in items)
			{
				if (pin1.Equals(p.PIN0))
				{
					model = p;
					return pin2.Equals(p.PIN1);
				}
				if (pin1.Equals(p.PIN1))
				{
					model = p;
					return pin2.Equals(p.PIN0);
				}
				if (pin2.Equals(p.PIN0))
				{
					model = p;
					return pin1.Equals(p.PIN1);
				}

				if (pin2.Equals(p.PIN1))
				{
					model = p;
					return pin1.Equals(p.PIN0);
				}
			}
			model = null;
			return false;
		}

		ICommand _OKCommand;
		
		public ICommand OKCommand
		{
			get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(delegate (Window w) { w.DialogResult = true; }, CanOK)); }
		}

		private bool CanOK(Window w)
		{
			foreach (var p in Items)
			{
				// With no entries the loop does nothing and OK is enabled.
				if (!p.Valid || p.IsNullPin || p.PIN0Dulicated || p.PIN1Dulicated)
					return false;
			}
			return true;
		}
	}
}
