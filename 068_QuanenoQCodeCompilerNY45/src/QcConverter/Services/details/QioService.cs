/*
 * Decides whether QIO output must be converted to VIO. All three conditions must hold: the
 * hasOutputQio option is on, at least one voice file supports QIO, and any path of any output
 * state has the OUTQIO type.
 */
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Services.details
{
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Compiler.NY45.QcConverter;
    using Quaneno.QCode.Compiler.NY45.Services;

    internal class QioService : IConvertQioService
    {
        /// <summary>
        /// Null until the first call. After that the cached answer is returned and the provider
        /// passed on later calls is ignored.
        /// </summary>
        private bool? needConvertQioToVioCacheValue;

        public bool NeedConvertQioToVio(IServiceProvider provider)
        {
            if(!needConvertQioToVioCacheValue.HasValue)
            {
                var options = provider.GetService<IProgramConfig>();
                var voices = provider.GetService<IVoiceFileService>();
                var outputState = provider.GetService<IOutputStateService>();

                // The && operators short-circuit, so the voice files and output states are scanned
                // only when the option is on.
                needConvertQioToVioCacheValue = options.hasOutputQio && voices.AllVoiceFile.Any(o => o.SupportQIO)
                            && OutputStateContainsQio(outputState);
            }

            return needConvertQioToVioCacheValue.Value;
        }

        private bool OutputStateContainsQio(IOutputStateService outputState)
        {
            // Flattens the paths of every output state and stops at the first one of OUTQIO type.
            return outputState.Items.SelectMany(state => state.Paths)
                .Any(output => output.Type == QCodeOutputStateValueType.OUTQIO);
        }
    }
}
