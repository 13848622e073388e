/*
 * Builds a fixed chain of seven converters, starting with Md3Converter and appending the others in
 * the listed order, and passes each conversion request unchanged to the head of that chain.
 */
using System.Linq;

using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Resources.Converters;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
	internal class NY7ResourceConverterCollection : IResourceConverter
	{
		IResourceConverter converterChain = null;

		public NY7ResourceConverterCollection()
		{
			converterChain = new Md3Converter()
				.Append(new VixConverter())
				.Append(new VdxConverter())
				.Append(new NywConverter())
				.Append(new V7xConverter())
				.Append(new WavConverter())
				.Append(new AioConverter())
				;
		}

		public IResourceConvertResult ConvertOrGetResult(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
		{
			return converterChain.ConvertOrGetResult(src, config, context);
		}
	}
}
