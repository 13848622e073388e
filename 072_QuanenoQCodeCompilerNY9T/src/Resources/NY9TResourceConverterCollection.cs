/*
 * Exposes the NY9T resource converters as one converter. The constructor links the Vix, Vdx, S9x,
 * T9x and Aio converters with Append in that order, and ConvertOrGetResult passes every call, with
 * its config and context, to that chain unchanged.
 */
using System.Linq;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    class NY9TResourceConverterCollection : IResourceConverter
    {
        private IResourceConverter converterChain;

        public NY9TResourceConverterCollection()
        {
            converterChain =
                new NY9TVixConverter()
                    .Append(new NY9TVdxConverter())
                    .Append(new S9xConverter())
                    .Append(new T9xConverter())
                    .Append(new Quaneno.QCode.Compiler.Resources.Converters.AioConverter());
        }

        public IResourceConvertResult ConvertOrGetResult(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            return converterChain.ConvertOrGetResult(src, config, context);
        }
    }
}
