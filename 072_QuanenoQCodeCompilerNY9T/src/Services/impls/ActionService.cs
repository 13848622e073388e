/*
 * Reads the AIO section settings for action output and records the result file made for each
 * config label. FrameRate and Compression first look for an option set in the AIO section and fall
 * back to the program-wide option. Result files live only in this instance, keyed by the
 * lower-cased label.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
	internal class ActionService : IActionService
	{
		private NY9T.Model.QCodeProgram prog;
		private Dictionary<string, string> resultFiles = new Dictionary<string, string>();

		public ActionService(NY9T.Model.QCodeProgram prog)
		{
			this.prog = prog;
		}

		public int FrameRate
		{
			get
			{
				QCodeAioOption option;
				// An option in the AIO section overrides the program-wide frame rate.
				if(prog.AioSection.Options.TryGetValue(OptionId.QCODE_OPTION_ID_AIO_ACTION_FRAME_RATE, out option))
				{
					return (int)option.Value;

				}
				return (int)prog.Option.ActionFrameRate;
			}
		}

		public bool Compression
		{
			get
			{
				QCodeAioOption option;
				// True only when the stored value equals OptionSwitch.On; any other value, null
				// included, means off.
				if(prog.AioSection.Options.TryGetValue(OptionId.QCODE_OPTION_ID_AIO_ACTION_COMPRESSION, out option)) return OptionSwitch.On.Equals(option.Value);
				return OptionSwitch.On.Equals(prog.Option.GetValue(OptionId.QCODE_OPTION_ID_ACTION_COMPRESSION));
			}
		}
			

		public IEnumerable<PinModel> Pins
		{
			get
			{
				return prog.AioSection.Pins.AsEnumerable();
			}
		}

		public IEnumerable<QCodeAioConfig> Configs
		{
			get
			{
				return prog.AioSection.Configs;
			}
		}

		public string GetResultFile(string configLabel)
		{
			// Labels are lower-cased, so "Cfg1" and "cfg1" find the same entry; throws
			// KeyNotFoundException if no file was set for the label.
			return resultFiles[configLabel.ToLower()];
		}

		public void SetResultFile(string configLabel, string fileName)
		{
			// Setting the same label again replaces the earlier file name.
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
