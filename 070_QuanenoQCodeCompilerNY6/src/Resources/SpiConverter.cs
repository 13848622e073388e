/*
 * Converts SPI flash project and user project resources for NY6. It passes each one to a generic
 * converter and wraps that converter's single output in an NY6SpiConvertResult tied to a new slot.
 * When an ISpiEncoder service exists, the project information can fail the result for an
 * unsupported chip and can supply a melody database path and a flash size. Any other delegated
 * result becomes a failure that carries the delegate's messages.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.QCode.Compiler.Resources.Converters;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.Resources;
    using System;
    class SpiConverter : AbstractResourceConverter
    {
        private SpiFlashUserProjectConverter cloneConverter;
        private SpiFlashProjectConverter converterImpl;
        /// <summary>
        /// Created once per SpiConverter and reused for every call, so the provider's Slot is
        /// reassigned at the start of each conversion.
        /// </summary>
        private NY6RandomFilenameProvider randomFileProvider;

        public SpiConverter()
        {
            this.randomFileProvider = new NY6RandomFilenameProvider();
            this.converterImpl = new SpiFlashProjectConverter();
            this.cloneConverter = new SpiFlashUserProjectConverter();
        }

        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            var provider = context.Provider;
            var slot = provider.GetService<IResourceSlotProvider>().Request();
            this.randomFileProvider.Slot = slot;
            // The container wraps the context's provider and adds the filename service bound to
            // this call's slot; the later GetService lookups go through it.
            var c = new ServiceContainer(provider);
            c.Set(typeof(IRandomFilenameService), this.randomFileProvider);
            provider = c;
            IResourceConvertResult tempResult;
            string tempSrc;
            // Both kinds of source carry a SourceFileName, which is kept for the project
            // information lookup below.
            if (src is SpiFlashUserProjectResource)
            {
                tempResult = this.cloneConverter.ConvertOrGetResult(src, config, context);
                tempSrc = (src as SpiFlashUserProjectResource).SourceFileName;
            }
            else
            {
                tempResult = this.converterImpl.ConvertOrGetResult(src, config, context);
                tempSrc = (src as SpiFlashProjectResource).SourceFileName;
            }

            if (tempResult is SingleOutputConvertResult)
            {
                var result = tempResult as SingleOutputConvertResult;
                var conv = new NY6SpiConvertResult(slot);
                foreach (var msg in result.ErrorMessages)
                {
                    conv.AddMessage(msg);
                }
                conv.Success = result.Success;
                conv.OutputFileName = result.OutputFileName;

                var encoder = provider.GetService<ISpiEncoder>();
                if (encoder != null)
                {
                    var info = encoder.GetProjectInformation(tempSrc, context.Cancel);
                    // An encoder that supports user SPI flash projects rejects any chip family but
                    // the listed one. The result is then marked failed and given a message, and no
                    // database path or size is recorded.
                    if (encoder.GetSupportFunction().Contains(Tools.ToolFunction.UserSpiFlashProject) &&
                        info.ChipFamily != Quaneno.Core.ChipFamily.NY6E48E03J5S16_21024)
                    {
                        conv.Success = false;
                        string msg = provider.GetService<IMessageProvider>().GetMessage(QCodeErrorId.UserSpiFlashChip);
                        conv.AddMessage(msg);
                        return conv;
                    }

                    var qmdPath = info.MelodyDatabaseFilePath;
                    if (!string.IsNullOrEmpty(qmdPath))
                    {
                        conv.QmdFileName = qmdPath;
                    }

                    var spiFlashSize = info.SpiFlashSize;
                    // Zero leaves the result's own size in place; any other value overrides it.
                    if (spiFlashSize != 0)
                    { // override option
                        conv.SpiFlashSize = spiFlashSize;
                    }
                }
                return conv;
            }
            else
            {
                // No output file name is set; only the delegate's messages are passed on.
                var result = new NY6SpiConvertResult(slot) { Success = false };
                foreach (var msg in tempResult.ErrorMessages)
                {
                    result.AddMessage(msg);
                }
                return result;
            }
        }

        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is SpiFlashProjectResource && config is SpiFlashProjectConvertConfig ||
                src is SpiFlashUserProjectResource && config is SpiFlashProjectConvertConfig;
        }
    }
}
