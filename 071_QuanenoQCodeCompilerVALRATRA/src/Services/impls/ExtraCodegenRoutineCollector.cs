/*
 * Collects INyasmCode items in the order they are added and exposes them through Codes.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Service;

    class ExtraCodegenRoutineCollector : IExtraCodegenRoutineCollector
    {
        private List<INyasmCode> codes = new List<INyasmCode>();

        /// <summary>
        /// Returns the live list, not a copy. Calling Add while Codes is being enumerated makes the
        /// List enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<INyasmCode> Codes
        {
            get { return codes; }
        }

        public void Add(INyasmCode code)
        {
            codes.Add(code);
        }
    }
}
