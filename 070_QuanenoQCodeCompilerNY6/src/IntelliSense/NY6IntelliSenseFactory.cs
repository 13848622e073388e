/*
 * Creates IntelliSense providers for an NY6 target. The mask ROM body given to the constructor is
 * passed to each new auto-complete provider, while asking for a keyword provider always throws
 * NotSupportedException.
 */
using Quaneno.QCode.Compiler.NY6.IntelliSense.AutoComplete;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.NY6.IntelliSense {
    internal class NY6IntelliSenseFactory : IIntelliSenseFactory {
        public NY6IntelliSenseFactory(IMaskRom body) {
            this.targetBody = body;
        }

        IMaskRom targetBody;


        public IAutoCompleteInfoProvider CreateAutoCompleteInfoProvider() {
            return new NY6AutoCompleteInfoProvider(this.targetBody);
        }

        public IKeywordInfoProvider CreateKeywordInfoProvider() {
            throw new NotSupportedException();
        }
    }
}
