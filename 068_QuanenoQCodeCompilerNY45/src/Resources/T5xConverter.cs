/*
 * Handles only a SingleT5xResource paired with a T5xConvertConfig: Convert checks both types,
 * requests a resource slot from the context and returns null rather than a convert result.
 */
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class T5xConverter : Quaneno.QCode.Compiler.Resources.AbstractResourceConverter
    {
        protected override Quaneno.Resources.IResourceConvertResult Convert(Quaneno.Resources.Resource s, Quaneno.Resources.ResourceConvertConfig c, Quaneno.Resources.ConvertContext context)
        {
            // A mismatched resource or config throws ArgumentException instead of returning a
            // failed result.
            if(false == s is SingleT5xResource) throw new ArgumentException("not t5x file");
            if(false == c is T5xConvertConfig)throw new ArgumentException("not t5x config");
            context.Provider.GetService<Compiler.Resources.IResourceSlotProvider>().Request();
            return null;
        }

        protected override bool Support(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config)
        {
            return src is SingleT5xResource && config is T5xConvertConfig;
        }
    }
}
