/*
 * Creates IntelliSense providers tied to the mask ROM it was constructed with.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.IxbeZo.IntelliSense.AutoComplete;

namespace Quaneno.QCode.Compiler.IxbeZo.IntelliSense
{
    internal class IxbeZoIntelliSenseFactory : IIntelliSenseFactory
    {
        /// <summary>
        /// Passed unchanged to each auto-complete provider. Each call creates a new provider.
        /// </summary>
        private IMaskRom targetBody;

        public IxbeZoIntelliSenseFactory(IMaskRom body)
        {
            this.targetBody = body;
        }

        public IAutoCompleteInfoProvider CreateAutoCompleteInfoProvider()
        {
            return new IxbeZoAutoCompleteInfoProvider(this.targetBody);
        }

        public IKeywordInfoProvider CreateKeywordInfoProvider()
        {
            return null;
        }
    }
}
