/*
 * Shows the trim offset, taken from the coder settings when they set one and from the bin file
 * otherwise, and highlights any value other than NoChange.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Xmls;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Misc
{
	internal class TrimOscField : AbstractOptionField
	{
		private readonly ConfigData _config;

		public TrimOscField(ConfigData config)
		{
			this._config = config;
		}

		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			TrimOffset value = Core.Options.TrimOffset.NoChange;
			if(_config.NYCoderSetting!= null)
			{
				value = _config.NYCoderSetting.TrimOffset;
			}
			// The bin file is read only when the settings are missing or say NoChange; a missing
			// or differently typed bin option leaves NoChange.
			if (value == Core.Options.TrimOffset.NoChange)
			{
				var trim = binfile.GetOption(OptionItem.TrimOffset) as ITypeResult<TrimOffset>;
				if (trim != null)
				{
					value = trim.Value;
				}
			}
			if(value != Core.Options.TrimOffset.NoChange)
			{
				this.HtmlTextStyle = TextStyle.Underline|TextStyle.Bold;
			}

			return new GeneralResult(value.GetDescription(), (int)value);
		}
	}
}
