/*
 * Wraps a chain of resource converters, built with Append, into a single IResourceConverter and
 * forwards each ConvertOrGetResult call to that chain unchanged.
 */
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.Resources;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    using Resource = Quaneno.Resources.Resource;
    class NY5ToNX1ConverterCollection : IResourceConverter
    {
        IResourceConverter converter;
        public NY5ToNX1ConverterCollection()
        {
            // Each instance builds its own chain once, and the order of the Append calls fixes the
            // chain order, starting from TelrevanToWavVioConverter.
            converter
                = new TelrevanToWavVioConverter()
                .Append(new QcConverter.Resources.Md2ToNX1QmdConverter())
                .Append(new VioConverter())
                .Append(new NywConverter())
                .Append(new V5xToNywConverter());
        }
        public IResourceConvertResult ConvertOrGetResult(Resource source, ResourceConvertConfig config, ConvertContext context)
        {
            return converter.ConvertOrGetResult(source, config, context);
        }
    }
}
