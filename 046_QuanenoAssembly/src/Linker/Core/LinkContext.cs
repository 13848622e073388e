/*
 * Shared per-link state passed between linker stages. It holds the target CPU, the error sink, the
 * global symbol table, ROM width, configuration, validation rules, call graph, and the
 * optimization switches with their logging options.
 */
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.Core;
using Quaneno.Assembly.Chips;
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Relocs.Validator;

namespace Quaneno.Assembly.Linker.Core
{
    internal class LinkContext
    {
        public ICpu Cpu;

        public ILinkerErrorCollect Error;
        public bool Generate_cinit;

        /// <summary>
        /// Created with the context and readonly, so every stage works on the same table instance.
        /// </summary>
        public readonly ISymbolTable GlobalSymbol = new SymbolTable();

        public RomWidth RomWidth;

        public bool OptimalBanksel;
        public bool OptimalBanksel2;
        public bool OptimalBanksel3;
        public bool OptimalBanksel4;
        /// <summary>
        /// The only switch that starts true; the others default to false.
        /// </summary>
        public bool OptimalCheckStk = true;
        public bool OptimalFgoto;
        public bool OptimalInlineBuiltinFunc;
        public bool OptimalInlineBuiltinFunc2;
        public bool OptimalMove;
        public bool OptimalCall1;
        public bool OptimalPostLink;

        public bool OptimalVerboseOutput;
        public bool OptimalVerboseCallGraph;
        public bool OptimalVerboseFinalRomGraph;

        public readonly List<string> OptimalExtRule1 = new List<string>();
        public readonly List<string> OptimalExtRule4 = new List<string>();

        public IMaskRom IcBody;

        public LinkerConfig Config;

        public ValidateRule ValidateRule;

        /// <summary>
        /// Defaults to a no-op logger rather than null.
        /// </summary>
        public IOptimizeLogger OptimizeLogger = new NullOptimizeLogger();

        public NY8CallGraph NY8CallGraph;

        public NY8RegisterXmlSource ny8XmlSource = new NY8RegisterXmlSource();

        public bool IxbeZo_OptimizeMPG;
    }
}
