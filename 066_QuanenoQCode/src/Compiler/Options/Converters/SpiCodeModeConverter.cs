
// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	internal class SpiCodeModeConverter : SpiModeConverterBase
	{
		/// <summary>
		/// Receives text the base class has already trimmed and lowercased. Bare "dual" means
		/// DUAL_122 and bare "quad" means QUAD_144, and returning UNKNOWN tells the base class the
		/// conversion failed.
		/// </summary>
		protected override SpiMode tryConvert(string value)
		{
			switch (value)
			{
				case "single_3wire":
					return SpiMode.SINGLE_3;
				case "single":
					return SpiMode.SINGLE;
				case "dual_112":
					return SpiMode.DUAL_112;
				case "dual":
				case "dual_122":
					return SpiMode.DUAL_122;
				case "quad_114":
					return SpiMode.QUAD_114;
				case "quad":
				case "quad_144":
					return SpiMode.QUAD_144;
				case "disable":
					return SpiMode.DISABLE;
				default:
					return SpiMode.UNKNOWN;
			}
		}
	}
}
