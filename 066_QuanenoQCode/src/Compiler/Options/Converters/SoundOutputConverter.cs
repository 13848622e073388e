/*
 * Converts a sound output option to a VoiceOutput through a fixed table, after trimming,
 * lowercasing and removing spaces; unmatched text reports CONFIG_OPTION_VALUE_NOT_RECOGNIZED and
 * yields null.
 */
using Quaneno.Core;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	class SoundOutputConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var key = value.Trim().ToLower().Replace(" ", "");

			VoiceOutput r;
			if (map.TryGetValue(key, out r))
			{
				result = r;
				return true;
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			return false;
		}

		/// <summary>
		/// Both orders and both "," and "+" separators name the combined PWM_DAC output, so "DAC +
		/// PWM" matches after spaces are removed.
		/// </summary>
		static Dictionary<string, VoiceOutput> map = new Dictionary<string, VoiceOutput>
		{
			{ "pwm",VoiceOutput.PWM},
			{ "dac",VoiceOutput.DAC},
			{ "pwm,dac",VoiceOutput.PWM_DAC},
			{ "dac,pwm",VoiceOutput.PWM_DAC},
			{ "pwm+dac",VoiceOutput.PWM_DAC},
			{ "dac+pwm",VoiceOutput.PWM_DAC},
			{ "push-pull",VoiceOutput.PP},
		};
	}
}
