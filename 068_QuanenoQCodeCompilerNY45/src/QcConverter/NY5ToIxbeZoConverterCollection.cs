/*
 * Builds one chain of five resource converters for the NY5-to-IxbeZo conversion and forwards every
 * ConvertOrGetResult call to that chain.
 */
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    using Resource = Quaneno.Resources.Resource;
    /// <summary>
    /// convert from ny5 to ixbezo
    /// </summary>
    class NY5ToIxbeZoConverterCollection : IResourceConverter
    {
        IResourceConverter converter;

        public NY5ToIxbeZoConverterCollection()
        {
            // The order of the Append calls, starting with the Md2 converter, is the order of the
            // chain.
            converter = new Md2ToIxbeZoQmdConverter()
                .Append(new VioConverter())
                .Append(new NywConverter())
                .Append(new V5xToNywConverter())
                .Append(new NywToV5pxConverter())
                ;
        }


        public IResourceConvertResult ConvertOrGetResult(Resource source, ResourceConvertConfig config, ConvertContext context)
        {
            return converter.ConvertOrGetResult(source, config, context);
        }
    }
}
