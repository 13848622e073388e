/*
 * Builds IntelliSense providers for one target chip body; the auto-complete provider receives the
 * body passed to the constructor.
 */
using System;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.VALRATRA.IntelliSense.AutoComplete;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IntelliSense
{
    class NY7IntelliSenseFactory : IIntelliSenseFactory
    {
        IMaskRom targetBody;

        public NY7IntelliSenseFactory(IMaskRom body)
        {
            targetBody = body;
        }

        public IAutoCompleteInfoProvider CreateAutoCompleteInfoProvider()
        {
            return new NY7AutoCompleteInfoProvider(targetBody);
        }

        public IKeywordInfoProvider CreateKeywordInfoProvider()
        {
            // Keyword info is not offered for this target; any call throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
