/*
 * Shows the halt mode current from the coder settings as its description and numeric value, or
 * returns null when the settings or that value are unset.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Misc
{
	internal class NX1EF_HaltModeCurrentField : AbstractOptionField
	{
		private readonly ConfigData _config;

		public NX1EF_HaltModeCurrentField(ConfigData config)
		{
			this._config = config;
		}

		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			if (this._config.NYCoderSetting == null||_config.NYCoderSetting.NX1EF_HaltModeCurrent ==null) return null;
			var current = this._config.NYCoderSetting.NX1EF_HaltModeCurrent.Value;
			return new GeneralResult(current.GetDescription(),(int)current);
		   
		}
	}
}
