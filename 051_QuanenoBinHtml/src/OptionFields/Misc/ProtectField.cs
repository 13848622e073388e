/*
 * Shows the coder's protect setting as Enable with 1 or Disable with 0, and returns null when the
 * settings or the flag are unset.
 */
namespace Quaneno.Bin.Html.OptionFields.Misc
{
	internal class ProtectField : AbstractOptionField
	{
		private readonly ConfigData _config;

		public ProtectField(ConfigData config)
		{
			this._config = config;
		}

		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			if (this._config.NYCoderSetting == null || this._config.NYCoderSetting.Protect == null) return null;
			var protect = _config.NYCoderSetting.Protect == true ? "Enable" : "Disable";
			var protectInt = _config.NYCoderSetting.Protect == true ? 1 : 0;
			return new GeneralResult(protect, protectInt);
		}
	}
}
