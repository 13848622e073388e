using System;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// Base of the resource converters: a converter checks that it supports the resource and the
    /// config, then converts.
    /// </summary>
    abstract class AbstractResourceConverter : IResourceConverter
    {
        public IResourceConvertResult ConvertOrGetResult(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!this.Support(src, config))
            {
                throw new NotSupportedException(string.Format("{0} does not convert {1} with {2}.",
                    this.GetType().Name, src, config == null ? "no config" : config.GetType().Name));
            }
            return this.Convert(src, config, context);
        }

        protected virtual bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return true;
        }

        protected abstract IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context);
    }
}
