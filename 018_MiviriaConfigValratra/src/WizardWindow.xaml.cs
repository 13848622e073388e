/*
 * Wizard dialog that creates its WizardViewModel only once it has loaded, so MaskRom and
 * ClientName set beforehand are stored in fields and used at that point. Until loading, the
 * MaskRom getter returns the stored value and ClientName returns an empty string; afterwards both
 * read from the view model. The Finish and Cancel buttons set DialogResult.
 */
using System;
using Miviria.Config.Core;
using Quaneno.Core;

namespace Miviria.Config.Valratra
{
	/// <summary>
	/// Interaction logic for WizardWindow.xaml
	/// </summary>
	public partial class WizardWindow : IWizardWindow
	{
		private ViewModel.WizardViewModel _vm;
		private IMaskRom _maskRom;
		private string _clientName;

		public WizardWindow()
		{
			StartPageIndex = 0;
			InitializeComponent();
			
			this.Loaded += (sender, args) =>
  {
				this.HideMinimize();
				CreateViewModel();
			};
		}

		private void CreateViewModel()
		{
			if (_maskRom == null)
			{
				// With no ROM given, the first VALRATRA body returned for an empty series list is used;
				// an empty result throws.
				_vm = new ViewModel.WizardViewModel(MaskRomManager.GetBodies
					(ChipFamily.VALRATRA, new ChipSeries[0])[0]);
			}
			else
			{
				_vm = new ViewModel.WizardViewModel(_maskRom);
			}
			// An empty or null client name falls back to a fixed default.
			if (String.IsNullOrEmpty(_clientName))
			{
				_vm.ClientName = "Fabrikam";
			}
			else
			{
				_vm.ClientName = _clientName;
			}
			this.DataContext = _vm;
		}

		#region IWizardWindow Interface
		public IMaskRom MaskRom
		{
			get
			{
				if (this._vm == null)
					return _maskRom;
				else
					return _vm.MaskRom;
			}
			set
			{
				if (_maskRom != value)
				{
					_maskRom = value;
				}
			}
		}

		public string ClientName
		{
			get
			{
				if (this._vm == null)
					return String.Empty;
				else
					return _vm.ClientName;
			}
			set
			{
				if (_clientName != value)
				{
					_clientName = value;
				}
			}
		}

		public int StartPageIndex { get; set; }
		#endregion

		private void OnFinishButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Setting DialogResult closes the window when it was shown with ShowDialog.
			this.DialogResult = true;
		}

		private void OnCancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
	}
}
