/*
 * Builds one ordered registry of code-generation content providers and hands it out as a sequence.
 * The constructor creates a fresh instance of every collector, so each CodegenCollectors object
 * owns its own set and shares no collector state with another registry. GetCollectors yields them
 * in exactly the order they were added, which is the only ordering this class imposes on whatever
 * walks them.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    class CodegenCollectors
    {
        /// <summary>
        /// Filled once in the constructor and not changed afterwards by this class; GetCollectors
        /// returns this same list object rather than a copy, so anything that casts it back to a
        /// list changes the registry itself.
        /// </summary>
        private List<INyasmContentProvider> collectors = new List<INyasmContentProvider>();

        public CodegenCollectors()
        {
            // Add order is the enumeration order, so moving a line here moves that provider within
            // the sequence GetCollectors returns; for example, the two IoExpander collectors come
            // out last.
            collectors.Add(new ActionCollector());
            collectors.Add(new ActionmarkCollector());
            collectors.Add(new AsmAsMacroCodeCollector());
            collectors.Add(new AsmModuleCollector());
            collectors.Add(new CodegenDefinitionCollector());
            collectors.Add(new DirectkeyCollector());
            collectors.Add(new ExtraAsmCodeCollector());
            collectors.Add(new FunctionCollector());
            collectors.Add(new I2cCollector());
            collectors.Add(new InputStateCollector());
            collectors.Add(new IoPinCollector());
            collectors.Add(new IrCollector());
            collectors.Add(new KeyboardCollector());
            collectors.Add(new LvdCollector());
            collectors.Add(new MatrixkeyCollector());
            collectors.Add(new MelodyCollector());
            collectors.Add(new OptionCollector());
            collectors.Add(new PackageTestCollector());
            collectors.Add(new PathCollector());
            collectors.Add(new PioCollector());
            collectors.Add(new PwmCollector());
            collectors.Add(new PwmMarkStateCollector());
            collectors.Add(new QioCustomCollector());
            collectors.Add(new QioCollector());
            collectors.Add(new RepeatCollector());
            collectors.Add(new RfcCollector());
            collectors.Add(new SentenceCollector());
            collectors.Add(new SerialRxCollector());
            collectors.Add(new SpiCollector());
            collectors.Add(new SubroutineCodeCollector());
            collectors.Add(new TableCollector());
            collectors.Add(new VarOpMacroCollector());
            collectors.Add(new VoiceCollector());
            collectors.Add(new UartCollector());
            collectors.Add(new SymbolCollector());
            collectors.Add(new QfidCollector());
            collectors.Add(new IoExpanderCollector());
            collectors.Add(new IoExpanderInputStateCollector());
        }

        public IEnumerable<INyasmContentProvider> GetCollectors()
        {
            return collectors;
        }
    }
}
