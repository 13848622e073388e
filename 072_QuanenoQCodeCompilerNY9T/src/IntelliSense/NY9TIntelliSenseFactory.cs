/*
 * Creates IntelliSense providers for one NY9T target body. The autocomplete provider receives the
 * stored body, while requests for a keyword provider throw NotSupportedException.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.NY9T.IntelliSense.AutoComplete;

namespace Quaneno.QCode.Compiler.NY9T.IntelliSense
{
    internal class NY9TIntelliSenseFactory : IIntelliSenseFactory
    {
        private IMaskRom targetBody;

        public NY9TIntelliSenseFactory(IMaskRom body)
        {
            this.targetBody = body;
        }

        public IAutoCompleteInfoProvider CreateAutoCompleteInfoProvider()
        {
            // A new provider is built on each call.
            return new NY9TAutoCompleteInfoProvider(this.targetBody);
        }

        public IKeywordInfoProvider CreateKeywordInfoProvider()
        {
            throw new NotSupportedException();
        }
    }
}
