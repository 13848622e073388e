/*
 * Exposes the program's IR receive paths and finds them by each path's Id, not by the dictionary
 * key.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class IrReceivePathService : IIrReceivePathService
    {
        private QCodeProgram prog;

        public IrReceivePathService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<IQCodeIrReceivePath> Paths
        {
            get { return prog.IrReceivePaths.Select(o => o.Value); }
        }

        /// <summary>
        /// A linear scan over all paths, comparing Value.Id with the code.
        /// </summary>
        public bool Exists(int code)
        {
            return prog.IrReceivePaths.Any (o => o.Value.Id == code);
        }

        /// <summary>
        /// Makes two linear passes, Exists and then First. If several paths share an Id, the first
        /// in enumeration order is returned. If none matches, the result is null.
        /// </summary>
        public IQCodeIrReceivePath Get (int code)
        {
            if (Exists(code))
                return prog.IrReceivePaths.First(o => o.Value.Id == code).Value;
            return null;
        }
    }
}
