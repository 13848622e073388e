/*
 * Collects small conversion helpers used across the NY9T compiler: hex text, mappings between
 * ints, strings and the Channel and MicronPort enums, sample-rate and PWM scaling, and identifier
 * checks. Every helper is static and keeps no state except the executable path, which is computed
 * once at type initialisation and can be replaced through SetExecPath. ProgramErrorCollect adapts
 * a QCodeProgram to IErrorCollect, so validators report straight into the program's message list.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T
{
	internal static class Utility
	{
		/// <summary>
		/// Upper-case hex with no padding: 255 gives "0xFF", and a negative value prints its
		/// two's-complement form, so -1 gives "0xFFFFFFFF".
		/// </summary>
		public static string intToHex(int v)
		{
			return "0x" + v.ToString("X");
		}

		/// <summary>
		/// Directory of the executing assembly, derived from its CodeBase URI with the "file:\"
		/// prefix text removed. It is set once when the class is first used.
		/// </summary>
		private static string execPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).Replace("file:\\", "");

		public static string ExecPath => execPath;

		/// <summary>
		/// Replaces the cached path for every later reader of ExecPath.
		/// </summary>
		internal static void SetExecPath(string p)
		{
			execPath = p;
		}

		/// <summary>
		/// SIG_0 to SIG_2 map to 0 to 2. Any other channel value falls through to 3.
		/// </summary>
		public static int convertChannel(Channel ch)
		{
			if (ch == Channel.SIG_0)
			{
				return 0;
			}
			else if (ch == Channel.SIG_1)
			{
				return 1;
			}
			else if (ch == Channel.SIG_2)
			{
				return 2;
			}
			else
			{
				return 3;
			}
		}

		/// <summary>
		/// Casts 0 to 16 straight to Channel. Anything else becomes (Channel)(-1), which lies
		/// outside that range.
		/// </summary>
		public static Channel ConvertToChannel(int ch)
		{
			if (ch >= 0 && ch <= 16)
			{
				return (Channel)ch;
			}

			return (Channel)(-1);
		}

		/// <summary>
		/// Turns a rate into a divider, round(1000 / (rate / 1000) - 1). For example, 8000 gives
		/// 1000 / 8 - 1 = 124, which equals the 0x7C returned for a rate of 0.
		/// </summary>
		public static int convertSampleRate(double rate)
		{
			if (rate == 0)
			{
				return 0x7C; // default
			}

			return (int)System.Math.Round(1000 / (rate / 1000) - 1);
		}

		/// <summary>
		/// Indexes 0 to 4 map to PA through PE, and 5 maps to NONE. Any other index falls back to
		/// PA, not to NONE.
		/// </summary>
		public static MicronPort convertIntToPort(int i)
		{
			switch (i)
			{
				case 0:
					return MicronPort.PA;

				case 1:
					return MicronPort.PB;

				case 2:
					return MicronPort.PC;

				case 3:
					return MicronPort.PD;

				case 4:
					return MicronPort.PE;

				case 5:
					return MicronPort.NONE;

				default:
					return MicronPort.PA;
			}
		}

		/// <summary>
		/// Matching ignores case, and everything from the first dot onward is dropped, so "PB.3"
		/// yields PB. Unrecognised names give NONE. A null argument throws, because ToLower is
		/// called first.
		/// </summary>
		public static MicronPort convertPort(string p)
		{
			string _p = p.ToLower();
			if (_p.IndexOf(".") != -1)
			{
				_p = _p.Substring(0, _p.IndexOf("."));
			}
			if (_p.Equals("pa"))
			{
				return MicronPort.PA;
			}
			else if (_p.Equals("pb"))
			{
				return MicronPort.PB;
			}
			else if (_p.Equals("pc"))
			{
				return MicronPort.PC;
			}
			else if (_p.Equals("pd"))
			{
				return MicronPort.PD;
			}
			else if (_p.Equals("pe"))
			{
				return MicronPort.PE;
			}
			else
			{
				return MicronPort.NONE;
			}
		}

		internal static string convertNumber(int number)
		{
			return "0x" + number.ToString("X");
		}

		/// <summary>
		/// True as soon as one character's code is 0x80 or higher, i.e. outside 7-bit ASCII.
		/// </summary>
		public static bool StringContainsNonEnglish(string s)
		{
			var cs = s.ToCharArray();
			for (int i = 0; i < cs.Length; i++)
			{
				if (System.Convert.ToInt64(cs[i]) >= 0x80)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns false for ch0 to ch3 in any letter case and true for every other identifier.
		/// </summary>
		public static bool checkIdentifierReserved(string identifier)
		{
			if (string.Compare(identifier, "ch0", true) == 0)
			{
				return false;
			}

			if (string.Compare(identifier, "ch1", true) == 0)
			{
				return false;
			}

			if (string.Compare(identifier, "ch2", true) == 0)
			{
				return false;
			}

			if (string.Compare(identifier, "ch3", true) == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only ML6201 and ML6202 belong to ML6200. Every other series is put in ML6300.
		/// </summary>
		internal static ChipGroup GetChipGroup(ChipSeries chipSeries)
		{
			if (chipSeries.Equals(ChipSeries.ML6201) || chipSeries.Equals(ChipSeries.ML6202))
			{
				return ChipGroup.ML6200;
			}

			return ChipGroup.ML6300;
		}

		/// <summary>
		/// Inverts a percentage onto 0 to 255: 0 gives 255 and 100 gives 0. For 50, 127.5 is
		/// truncated to 127, giving 255 - 127 = 128.
		/// </summary>
		public static int convertPwmPercent(int percent)
		{
			return 0xFF - (int)((float)percent / 100 * 0xFF);
		}

        /// <summary>
        /// Inverts a raw value as 0xFF - value, except that 0xFE gives 2 instead of 1.
        /// </summary>
        public static int convertPwmValue(int value)
        {
            if (value == 0xfe)
            {
                return 2;
            }
            else
            {
                return 0xff - value;
            }
        }
    }

	/// <summary>
	/// Forwards each Add overload, with its location and arguments, to the wrapped program's
	/// Messages list.
	/// </summary>
	internal class ProgramErrorCollect : IErrorCollect
	{
		private readonly QCodeProgram _prog;

		public ProgramErrorCollect(QCodeProgram prog)
		{
			_prog = prog;
		}

		public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
		{
			_prog.Messages.Add(loc, infoId, args);
		}

		public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
		{
			_prog.Messages.Add(loc, warnId, args);
		}

		public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
		{
			_prog.Messages.Add(loc, errorId, args);
		}
	}
}
