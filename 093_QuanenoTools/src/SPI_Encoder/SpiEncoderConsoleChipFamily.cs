/*
 * Wraps a chip-family record as a console message whose text is 'chipfamily ' followed by the JSON
 * of its wire form, the same shape SpiEncoderConsoleParser reads back into this type.
 */
using System.Web.Script.Serialization;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderConsoleChipFamily : IConsoleMessage
	{
		readonly SpiEncoderChipFamilyData _data;
		internal SpiEncoderConsoleChipFamily(SpiEncoderChipFamilyData data)
		{
			this._data = data;
		}

		public string GetConsoleText()
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			return "chipfamily " + serializer.Serialize(_data.GetBase64Data());
		}

		public override string ToString()
		{
			return GetConsoleText();
		}

		public ChipFamily ChipFamily => _data.ChipFamily;
	}
}
