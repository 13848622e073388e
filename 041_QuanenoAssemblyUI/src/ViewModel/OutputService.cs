/*
 * Exposes the model's output settings to the view and, when the source list changes to exactly one
 * file, names the output after that file unless the name is forced.
 */
using System.ComponentModel;
using System.IO;
using Quaneno.Assembly.UI.Model;

namespace Quaneno.Assembly.UI.ViewModel
{
	internal class OutputService : ViewModelBase
	{
		readonly ProjectViewModel _context;
		readonly ProjectModel _model;

		public OutputService(ProjectViewModel context, ProjectModel model)
		{
			_context = context;
			_model = model;
			context.PropertyChanged += ContextOnPropertyChanged;
		}

		void ContextOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SourceList")
			{
				if (_context.SourceList.Count != 1 || _model.ForceFileName)
					return;

				_model.OutputFilename = Path.GetFileNameWithoutExtension(_context.SourceList[0].Filename);
			}
		}

		/// <summary>
		/// Setting this writes the model and notifies; ProjectViewModel.Unlock turns it on.
		/// </summary>
		public bool FpgaFile
		{
			get 
			{
				return _model.FpgaFile;
			}
			set 
			{
                _model.FpgaFile = value;
				OnPropertyChanged("FpgaFile");
			}
		}

		public bool ElfFile
		{
			get
			{
				return _model.ElfFile;
			}
		}

		public string Dir
		{
			get { return _model.OutputDir; }
			set
			{
				_model.OutputDir = value;
				OnPropertyChanged("Dir");
			}
		}
	}
}
