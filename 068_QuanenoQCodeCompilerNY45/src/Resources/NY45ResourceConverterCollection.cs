/*
 * Exposes a fixed chain of resource converters as a single IResourceConverter, so a caller hands
 * any source resource, config and context to one object. The chain is built once per instance in
 * the constructor, and every call is forwarded to its head unchanged.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Resources.Converters;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    /// <summary>
    /// <para>resource convert chain wrapper for ny45</para>
    /// <para>md2 -> vix -> vdx -> nyw -> v5x -> v4x -> t5x -> telrevan -> wav -> aio</para>
    /// </summary>
    internal class NY45ResourceConverterCollection : IResourceConverter
    {
        private IResourceConverter converterChain;
        public NY45ResourceConverterCollection()
        {
            // Md2Converter heads the chain, and each Append adds the next converter in the order
            // listed in the class summary.
            converterChain = new Md2Converter()
                .Append(new VixConverter())
                .Append(new VdxConverter())
                .Append(new NywConverter())
                .Append(new V5xConverter())
                .Append(new V4xConverter())
                .Append(new T5xConverter())
                .Append(new TelrevanConverter())
                .Append(new WavConverter())
                .Append(new AioConverter());
        }

        public IResourceConvertResult ConvertOrGetResult(Resource src, ResourceConvertConfig config,ConvertContext context)
        {
            return converterChain.ConvertOrGetResult(src, config, context);
        }
    }
}
