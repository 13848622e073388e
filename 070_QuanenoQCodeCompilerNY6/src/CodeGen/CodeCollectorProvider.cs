/*
 * Creates one instance of each NY6 code collector in a single list and hands that list out as a
 * sequence, so every read of Collectors gives the same objects in the same order.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen.Collectors;

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    /// <summary>
    /// The NY6 code collectors, one instance each, in a fixed order; the render processor lets each
    /// collect once and then reads the kinds of content it provides.
    /// </summary>
    internal class CodeCollectorProvider
    {
        /// <summary>
        /// The list is built when the provider is constructed, so each provider owns its own
        /// collector instances and a second provider builds separate ones; iteration order is the
        /// order written here.
        /// </summary>
        private readonly List<INyasmContentProvider> collectors = new List<INyasmContentProvider>
        {
            new ActionCollector(),
            new ActionmarkSnippet(),
            new AsmAsMacroCodeCollector(),
            new ExtraAsmCodeCollector(),
            new FwOptionCollector(),
            new InputStateCollector(),
            new InstTableCollector(),
            new IrCollector(),
            new IrReceiveCollector(),
            new MelodyCollector(),
            new MelodyFileCollector(),
            new MelodyMarkCollector(),
            new NoteOnCollector(),
            new OptionCollector(),
            new PackageTestModeCodeCollector(),
            new PathCollector(),
            new PwmIoCollector(),
            new RfcCollector(),
            new SentenceCollector(),
            new SpiEraseEndPathCollector(),
            new SpiSnippet(),
            new TableCollector(),
            new VoiceFileCollector(),
            new VoiceTableCollector(),
            new VoltageDetectionCollector(),
        };

        public IEnumerable<INyasmContentProvider> Collectors
        {
            // Returns the stored list itself, not a copy.
            get { return this.collectors; }
        }
    }
}
