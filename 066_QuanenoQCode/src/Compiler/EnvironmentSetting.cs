/*
 * Provides one shared, lazily created settings object whose VerboseLineNumber flag reads the
 * QC_VERBOSE_LINE environment variable on first access and caches the result.
 */
using System;

namespace Quaneno.QCode.Compiler
{
	internal class EnvironmentSetting
	{
		static EnvironmentSetting _instance;

		private EnvironmentSetting()
		{
		}

		public static EnvironmentSetting Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new EnvironmentSetting();
				}
				return _instance;
			}
		}

		private bool _verboseLineNumber;
		private bool _verboseLoaded;
		public bool VerboseLineNumber
		{
			get
			{
				if (!_verboseLoaded)
				{
					_verboseLoaded = true;
					// True only for exactly "1"; unset, "true" or " 1" give false, and later
					// changes to the variable go unseen.
					_verboseLineNumber = (Environment.GetEnvironmentVariable("QC_VERBOSE_LINE") == "1");
				}
				return _verboseLineNumber;
			}
		}
	}
}
