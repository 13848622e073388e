/*
 * Holds the display state of one source file in a build, with each setter raising a change
 * notification so bound views and BindingList containers see updates.
 */
using System;
using Quaneno.Util;

namespace Quaneno.Assembly.UI.ViewModel
{
	internal class InputFile : ViewModelBase
	{
		private string _filename;
		private InputFileStatus _status;
		private int _errorCount;
		private int _warningCount;
		private double _asmPercentage;
		private TimeSpan _asmTimeSpan;
        
		public InputFile(string fname)
		{
			_filename = fname;
		}

		public string Filename
		{
			get { return _filename; }
			set
			{
				_filename = value;
				OnPropertyChanged("Filename");
			}
		}

		public InputFileStatus Status
		{
			get { return _status; }
			set
			{
				_status = value;
				OnPropertyChanged();
			}
		}

		public int ErrorCount
		{
			get { return _errorCount; }
			set
			{
				_errorCount = value;
				OnPropertyChanged();
			}
		}

		public int WarningCount
		{
			get { return _warningCount; }
			set
			{
				_warningCount = value;
				OnPropertyChanged();
			}
		}

		public double AsmPercentage
		{
			get { return _asmPercentage; }
			set 
			{ 
				_asmPercentage = value;
				OnPropertyChanged("AsmPercentage");
			}
		}

		public TimeSpan AsmTimeSpan
		{
			get { return _asmTimeSpan; }
			set
			{ 
				_asmTimeSpan = value;
				OnPropertyChanged("AsmTimeSpan");
			}
		}

		/// <summary>
		/// Only an Ok status is refined by counts, errors first: Ok with 3 errors and 2 warnings
		/// shows "Error:3", Ok with 0 errors and 2 warnings shows "Warning:2"; any other status, or
		/// Ok with no counts, shows the status description.
		/// </summary>
		public string StatusStr
		{
			get
			{
				if (Status == InputFileStatus.Ok)
				{
					if (ErrorCount > 0)
					{
						return "Error:" + ErrorCount;
					}
					else if (WarningCount > 0)
					{
						return "Warning:" + WarningCount;
					}
				}

				return Status.GetDescription();
			}
		}

		/// <summary>
		/// Both view models' InitFileStatus call this on every file.
		/// </summary>
		public void Init()
		{
			ErrorCount = 0;
			WarningCount = 0;
			AsmPercentage = 0;
			Status = InputFileStatus.Ready;
		}

		public override string ToString()
		{
			return Filename;
		}
	}
}
