/*
 * Decorates another ISymbolService: Pass and AddSymbol go straight to the wrapped instance, and
 * each lookup is answered by it first, with behaviour added only on a miss.
 */
namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    using System;

    /// <summary>
    /// NY8L用のSymbolService。
    /// シンボルが見つからない場合、自動インポートサービスへ
    /// 未定義シンボルとして登録する
    /// </summary>
    internal class TELTENIXSymbolService : ISymbolService {
        private readonly ISymbolService _target;

        public int Pass { get => _target.Pass; set => _target.Pass = value; }

        public TELTENIXSymbolService(ISymbolService target) {
            _target = target;
        }

        public void AddSymbol(ISrcLoc srcLoc, ISymbol symbol) {
            _target.AddSymbol(srcLoc, symbol);
        }

        public bool TryLookupSymbol(IServiceProvider provider, string name, out ISymbol resultSym) {
            if (_target.TryLookupSymbol(provider, name, out resultSym)) {
                return true;
            }

            // The auto-import service comes from the provider passed into this call, not a stored
            // one; each miss calls AddUndefineSymbol again, even for a name already reported.
            provider.GetService<INY8LAutoImportService>().AddUndefineSymbol(name);
            return false;
        }
    }
}
