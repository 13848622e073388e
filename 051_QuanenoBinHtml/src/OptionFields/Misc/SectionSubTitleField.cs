/*
 * Builds a section subtitle from a section count, an optional maximum count, and the mask and OTP
 * ROM usage. Subclasses supply the count and adjust the OTP size. GetOption gathers the figures
 * and marks any part to hide with -1, and TitleResult turns the figures into text.
 */
using System.Text;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;

namespace Quaneno.Bin.Html.OptionFields.Misc
{
	internal abstract class SectionSubTitleField : AbstractOptionField
	{
		/// <summary>
		/// maxSectionCount names an option whose value becomes the " / max" suffix; when it is null
		/// or the option is missing, the maximum stays 0 and no suffix is shown.
		/// </summary>
		protected SectionSubTitleField(ConfigData config, OptionItem? maxSectionCount = null)
		{
			this._config = config;
			this._maxSectionCount = maxSectionCount;
		}

		protected abstract int FixOtpRomSize(int otpRomSize, ConfigData config, IBinFileWrap binfile);

		protected abstract int GetSectionCount(IBinFileWrap binfile);

		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			var sectionCount = this.GetSectionCount(binfile);
			var maxev = RomSizeInWord.GetMaskMax(binfile);
			var maxotp = RomSizeInWord.GetOtpMax(binfile);
			var evused = RomSizeInWord.GetMaskUsed(binfile);
			var otpused = RomSizeInWord.GetOtpUsed(binfile);
			// -1 hides a part in GetText: OTP usage is hidden when the OTP maximum is 0, and IC
			// usage when the mask maximum is 0 or less.
			if (maxotp == 0)
			{
				otpused = -1;
			}

			if (maxev <= 0)
			{
				evused = -1;
			}

			var maxSectCount = 0;
			if (_maxSectionCount.HasValue)
			{
				var result = binfile.GetOption(_maxSectionCount.Value);
				if (result != null) maxSectCount = result.GetValue();
			}

			// The OTP size is adjusted only when it is nonzero, so FixOtpRomSize never sees 0.
			if (maxotp != 0)
			{
				maxotp = this.FixOtpRomSize(maxotp, this._config, binfile);
			}

			return new TitleResult(sectionCount, maxSectCount, evused, maxev, otpused, maxotp);
		}

		private class TitleResult : IResult
		{
			public TitleResult(int sectionCount, int maxSectCount, int evused, int maxev, int otpused, int maxotp)
			{
				_sectionCount = sectionCount;
				_maxSectCount = maxSectCount;
				_evused = evused;
				_maxev = maxev;
				_otpused = otpused;
				_maxotp = maxotp;
				if(maxSectCount>0)
				{
					_maxString = $" / {maxSectCount}";
				}
			}

			public string GetText()
			{
				var builder = new StringBuilder();
				// A negative section count from a subclass drops the section part.
				if (_sectionCount >= 0)
				{
					builder.AppendFormat("( Section Count: {0}{1} ) ", _sectionCount,_maxString);
				}
				builder.Append("( ");
				if (_evused >= 0)
				{
					// Hex output: 4096 used of 8192 reads "IC = 1000H / 2000H". When both usages
					// show, a semicolon separates them; when neither shows, the text ends in "(
					// )".
					builder.AppendFormat("Rom Usage:IC = {0:X}H / {1:X}H ", _evused, _maxev);
				}
				if (_evused >= 0 && _otpused >= 0)
				{
					builder.Append("; ");
				}
				if (_otpused >= 0)
				{
					builder.AppendFormat("OTP = {0:X}H / {1:X}H ", _otpused, _maxotp);
				}
				builder.Append(")");

				return builder.ToString();
			}

			public int GetValue()
			{
				return 0;
			}

			public string GetRawText()
			{
				// Comma-separated lowercase hex; a hidden -1 appears as ffffffff.
				return $"{_sectionCount:x},{_maxSectCount:x},{_evused:x},{_maxev:x},{_otpused:x},{_maxotp:x}";
			}

			private readonly int _sectionCount;
			private readonly int _maxSectCount;
			private readonly int _evused;
			private readonly int _maxev;
			private readonly int _otpused;
			private readonly int _maxotp;
			private readonly string _maxString = "";
		}

		private readonly ConfigData _config;
		private readonly OptionItem? _maxSectionCount;
	}
}
