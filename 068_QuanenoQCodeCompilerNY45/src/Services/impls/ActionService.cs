/*
 * Answers action settings by preferring an option written in the program's AIO section and falling
 * back to the global program option. It also remembers one output file per config label.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Model;
	using Model.States;
	using Compiler.Model;
	using Service;
	using Core;

	class ActionService : IActionService
	{
		private QCodeProgramOld prog;

		public ActionService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public int FrameRate
		{
			get
			{
				QCodeAioOption result;
				// The stored option value is cast straight to int. For example, an AIO option of
				// 25 overrides ActionFrameRate_.
				if (prog.AioSection.Options.TryGetValue(OptionId.FrameRate, out result))
					return (int)result.Value;
				else
					return prog.Option.ActionFrameRate_;
			}
		}

		public bool Compression
		{
			get
			{
				QCodeAioOption result;
				// Compression is on only when the section's value equals OptionSwitch.On; any
				// other value means off, not a fallback to the global option.
				if (prog.AioSection.Options.TryGetValue(OptionId.Compression, out result))
					return OptionSwitch.On.Equals(result.Value);
				else
					return prog.Option.ActionCompression2;
			}
		}

		public IEnumerable<Compiler.Model.PinModel> Pins
		{
			get
			{
				return prog.AioSection.Pins;
			}
		}

		public IEnumerable<QCodeAioConfig> Configs
		{
			get
			{
				return prog.AioSection.Configs;
			}
		}

		public ITextLocation GetCompressionLocation()
		{
			QCodeAioOption result;
			if (prog.AioSection.Options.TryGetValue(OptionId.Compression, out result))
				return result.Location;
			else
				return prog.Option.GetOptionLocation(OptionId.ActionCompression);
		}

		public ITextLocation GetFrameRateLocation()
		{
			QCodeAioOption result;
			if (prog.AioSection.Options.TryGetValue(OptionId.FrameRate, out result))
				return result.Location;
			else
				return prog.Option.GetOptionLocation(OptionId.ActionFrameRate);
		}

		/// <summary>
		/// Keys are lower-cased, so "Intro" and "intro" share one entry. A null label throws in
		/// ToLower. GetResultFile throws KeyNotFoundException unless SetResultFile ran first on
		/// this same instance.
		/// </summary>
		Dictionary<string, string> resultFiles = new Dictionary<string, string>();
		public string GetResultFile(string configLabel)
		{
			return resultFiles[configLabel.ToLower()];
		}

		public void SetResultFile(string configLabel, string fileName)
		{
			resultFiles[configLabel.ToLower()] = fileName;
		}

		public bool IsSingle(QCodeAioConfig config)
		{
			return prog.AioSection.IsSingle(config);
		}

		public bool IsMulti(QCodeAioConfig config)
		{
			return prog.AioSection.IsMulti(config);
		}
	}
}
