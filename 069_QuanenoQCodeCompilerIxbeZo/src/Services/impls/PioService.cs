using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Reads the PWM IO section of the program and keeps what its encoding produced.
	/// </summary>
	class PioService : IPioService
	{
		public PioService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;
		private Dictionary<string, string> convertedFiles = new Dictionary<string, string>();

		private PwmIoModel section
		{
			get { return prog.PioSection; }
		}

		public PioConvertMode ConvertMode
		{
			get { return section.ConvertMode; }
		}

		/// <summary>
		/// The PWM step of the section, else of the option section.
		/// </summary>
		public int PwmStep
		{
			get
			{
				PwmIoOption option;
				var value = section.Options.TryGetValue(OptionId.PWMSTEP, out option) ? option.Value : prog.Option.GetValue(OptionId.PWMSTEP);
				return value is int ? (int)value : 0;
			}
		}

		public PWMFrameRate HwPwmPBFrameRate
		{
			get { return section.HwPwmPBFrameRate; }
		}

		public PWMFrameRate HwPwmPDFrameRate
		{
			get { return section.HwPwmPDFrameRate; }
		}

		public PWMFrameRate SwPwmFrameRate
		{
			get { return section.SwPwmFrameRate; }
		}

		public int RefreshIntervalInUs
		{
			get { return section.RefreshRateInUs; }
		}

		/// <summary>
		/// The action files by label; the PWM signals come from them.
		/// </summary>
		public IDictionary<string, QCodeActionFile> Files
		{
			get { return prog.ActionFiles.ToDictionary(o => o.Key, o => o.Value, StringComparer.OrdinalIgnoreCase); }
		}

		public IEnumerable<PwmConfig> Configs
		{
			get { return section.Items; }
		}

		public IEnumerable<PinModel> Pins
		{
			get { return section.Pins; }
		}

		/// <summary>
		/// The file is found by label or by file name, the signal by its label or name; case is
		/// ignored.
		/// </summary>
		public bool SignalExists(string fileName, string signalName)
		{
			var file = prog.ActionFiles.FirstOrDefault(o =>
				string.Compare(o.Key, fileName, true) == 0 ||
				string.Compare(System.IO.Path.GetFileName(o.Value.FileName), fileName, true) == 0).Value;
			if (file == null)
			{
				return false;
			}
			return file.Labels.Any(o => string.Compare(o.Label, signalName, true) == 0 || string.Compare(o.Name, signalName, true) == 0);
		}

		public bool IsOptionSet(OptionId id)
		{
			return section.Options.ContainsKey(id);
		}

		public ITextLocation GetOptionLocation(OptionId id)
		{
			PwmIoOption option;
			if (section.Options.TryGetValue(id, out option))
			{
				return option.NameLocation;
			}
			return Quaneno.QCode.Syntax.Location.NO_LOCATION;
		}

		public void SetConvertedFile(PwmConfig config, string fileName)
		{
			convertedFiles[config.Label.ToLower()] = fileName;
		}

		/// <summary>
		/// Null for a config that was not encoded.
		/// </summary>
		public string GetConvertedFile(PwmConfig config)
		{
			string fileName;
			convertedFiles.TryGetValue(config.Label.ToLower(), out fileName);
			return fileName;
		}

		public void SetMaxMarkNumber(int maxMark)
		{
			MaxMarkNumber = maxMark;
		}

		public void SetMinMarkNumber(int minMark)
		{
			MinMarkNumber = minMark;
		}

		public void SetDeltaTimeInUs(int deltaTimeInUs)
		{
			DeltaTimeInUs = deltaTimeInUs;
		}

		public int MaxMarkNumber { get; private set; }

		public int MinMarkNumber { get; private set; }

		public int DeltaTimeInUs { get; private set; }

		/// <summary>
		/// A config of one item plays one signal; one of several plays them together.
		/// </summary>
		public bool IsSingle(PwmConfig config)
		{
			return config.Items.Count == 1;
		}

		public bool IsMulti(PwmConfig config)
		{
			return config.Items.Count > 1;
		}
	}
}
