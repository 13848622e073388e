using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Gathers extra generated routines in the order they are added; a label already added keeps
    /// its first routine, so one label is emitted once.
    /// </summary>
    class ExtraCodegenRoutineCollector : IExtraCodegenRoutineCollector
    {
        private readonly List<KeyValuePair<string, INyasmCode>> codes = new List<KeyValuePair<string, INyasmCode>>();

        public void Add(string label, INyasmCode code)
        {
            if (codes.Any(o => o.Key == label))
            {
                return;
            }
            codes.Add(new KeyValuePair<string, INyasmCode>(label, code));
        }

        public IEnumerable<INyasmCode> Codes
        {
            get { return codes.Select(o => o.Value); }
        }
    }
}
