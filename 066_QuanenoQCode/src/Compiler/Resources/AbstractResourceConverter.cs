using System;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// Base of the resource converters: a converter checks that it supports the resource and the
    /// config, then converts. Converters are chained with Append: a converter that does not support
    /// the resource hands it to the next one in the chain.
    /// </summary>
    abstract class AbstractResourceConverter : IResourceConverter
    {
        /// <summary>
        /// Next converter of the chain; null at the end of the chain.
        /// </summary>
        private AbstractResourceConverter next;

        public IResourceConvertResult ConvertOrGetResult(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!this.Support(src, config))
            {
                if (next != null)
                {
                    return next.ConvertOrGetResult(src, config, context);
                }
                throw new NotSupportedException(string.Format("{0} does not convert {1} with {2}.",
                    this.GetType().Name, src, config == null ? "no config" : config.GetType().Name));
            }
            return this.Convert(src, config, context);
        }

        /// <summary>
        /// Adds the converter at the end of the chain and returns the head of the chain, so
        /// converters are tried in the order they were appended.
        /// </summary>
        public AbstractResourceConverter Append(AbstractResourceConverter converter)
        {
            if (next != null)
            {
                next.Append(converter);
            }
            else
            {
                next = converter;
            }
            return this;
        }

        protected virtual bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return true;
        }

        protected abstract IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context);
    }
}
