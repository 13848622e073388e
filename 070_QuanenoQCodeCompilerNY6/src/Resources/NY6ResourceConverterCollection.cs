/*
 * Links the NY6 converters, from Md6Converter through AioConverter, into one chain in the listed
 * order and forwards every conversion request, with its config and context, to that chain.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.QCode.Compiler.Resources.Converters;
    using Quaneno.Resources;

    class NY6ResourceConverterCollection : IResourceConverter
    {
        /// <summary>
        /// Built once in the constructor and shared by every call on this collection.
        /// </summary>
        private IResourceConverter converterChain;

        public NY6ResourceConverterCollection()
        {
            this.converterChain = new Md6Converter()
                .Append(new VixConverter())
                .Append(new VdxConverter())
                .Append(new NywConverter())
                .Append(new V6xConverter())
                .Append(new WavConverter())
                .Append(new SpiConverter())
                .Append(new AioConverter());
        }

        public IResourceConvertResult ConvertOrGetResult(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            return this.converterChain.ConvertOrGetResult(src, config, context);
        }
    }
}
