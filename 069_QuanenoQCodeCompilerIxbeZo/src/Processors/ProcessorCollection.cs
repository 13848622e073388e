/*
 * Defines three fixed processor pipelines as static shared instances, run in list order. The
 * normal pipeline builds the model and generates assembly twice. Pass 1 runs through
 * GenerateAsmPass1 and InvokeNyasm. BeforePass2 then starts a second model build with the Pass2
 * variants of reference resolution, register allocation, ref counting and validation, followed by
 * InvokeNyasmPass2, result collection, file copying and HTML output. The asm-test pipeline runs
 * BeforePass2 and then only pass-1 steps up to GenerateAsmPass1, and the parse-only pipeline stops
 * at Validate. Processor objects are created once during static initialization and reused by every
 * run of a collection.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class ProcessorCollection
    {
        /// <summary>
        /// Order carries dependencies. ExpandLoopSteps runs after pin allocation and before
        /// SplitConditionalStatement. PioPreencodeValidate sits ahead of CollectPioInfo and
        /// EncodeResources, so PWM configs are checked before any PIO task is built. Pass 2 repeats
        /// the model steps but leaves out PioPreencodeValidate, CollectQioInfo and EncodeResources,
        /// so resources are encoded once, in pass 1.
        /// </summary>
        private static IEnumerable<IProcessor> normalProcessors = new List<IProcessor>(
                new IProcessor[]
                {
                    new NyasmChecker(),
                    new CleanOldResultFiles(),

                    new BuildModel(),
                    new CollectOption(),
                    new CollectIoExpanderOption(),
                    new AllocateIoPins(),
                    new AllocateIoExpanderPins(),
                    new ExpandLoopSteps(),
                    new SplitConditionalStatement(),
                    new ReadActionLabelTask(),
                    new ScanLabelTask(),
                    new AssignElementId(),
                    new ResolveReference(),
                    new SeparateSwitchMacros(),

                    new PioPreencodeValidate(),

                    new CollectPioInfo(),
                    new CollectQioInfo(),
                    new CollectInformation(),
                    new EncodeResources(),
                    new CollectResourceInfo(),
                    new CollectMacroInfo(),
                    new CollectSentenceInfo(),
                    new AssignAioPinsTask(),

                    new EncodeActionFileTask(),
                    new ScanSubroutine(),
                    new AllocateRegisters(),
                    new CalculateRefCountTask(),
                    new Validate(),

                    new UnzipKernel(),
                    new GenerateAsmPass1(),
                    new InvokeNyasm(),

                    new BeforePass2(),
                    new BuildModel(),
                    new CollectOption(),
                    new CollectIoExpanderOption(),
                    new AllocateIoPins(),
                    new AllocateIoExpanderPins(),
                    new ExpandLoopSteps(),
                    new SplitConditionalStatement(),
                    new ReadActionLabelTask(),
                    new ScanLabelTask(),
                    new AssignElementId(),
                    new ResolveReferencePass2(),
                    new SeparateSwitchMacros(),

                    new CollectPioInfo(),
                    new CollectInformation(),
                    new CollectResourceInfo(),
                    new CollectMacroInfo(),
                    new CollectSentenceInfo(),
                    new AssignAioPinsTask(),

                    new EncodeActionFileTask(),
                    new ScanSubroutine(),
                    new AllocateRegistersPass2(),
                    new CalculateRefCountTaskPass2(),
                    new ValidatePass2(),

                    new GenerateAsmPass2(),
                    new InvokeNyasmPass2(),

                    new CollectRecommendedBody(),
                    new CollectUserRegister(),

                    new CopyResultFiles(),
                    new GenerateHtml(),
                }
            );

        /// <summary>
        /// Static initializers run in textual order, so the list must be declared above this field.
        /// Placed below it, the list would still be null and the constructor's new List(null) would
        /// throw ArgumentNullException.
        /// </summary>
        public static ProcessorCollection NormalCollection = new ProcessorCollection(normalProcessors);

        /// <summary>
        /// Starts with BeforePass2 like the second pass, yet uses pass-1 processors
        /// (ResolveReference, AllocateRegisters, Validate) and still runs EncodeResources. It omits
        /// PioPreencodeValidate and AssignAioPinsTask and ends at GenerateAsmPass1 without invoking
        /// the assembler.
        /// </summary>
        private static IEnumerable<IProcessor> genAsmOnlyProcessors = new List<IProcessor>(
                new IProcessor[]
                {
                    new BeforePass2(),

                    new BuildModel(),
                    new CollectOption(),
                    new CollectIoExpanderOption(),
                    new AllocateIoPins(),
                    new AllocateIoExpanderPins(),
                    new ExpandLoopSteps(),
                    new SplitConditionalStatement(),
                    new ReadActionLabelTask(),
                    new ScanLabelTask(),
                    new AssignElementId(),
                    new ResolveReference(),
                    new SeparateSwitchMacros(),

                    new CollectPioInfo(),
                    new CollectQioInfo(),
                    new CollectInformation(),
                    new EncodeResources(),
                    new CollectResourceInfo(),
                    new CollectMacroInfo(),
                    new CollectSentenceInfo(),

                    new EncodeActionFileTask(),
                    new ScanSubroutine(),
                    new AllocateRegisters(),
                    new CalculateRefCountTask(),
                    new Validate(),

                    new GenerateAsmPass1()
                }
            );

        public static ProcessorCollection AsmTestCollection = new ProcessorCollection(genAsmOnlyProcessors);

        /// <summary>
        /// Identical to the asm-test list without BeforePass2 and GenerateAsmPass1, so it still
        /// encodes resources and allocates registers but produces no assembly.
        /// </summary>
        private static IEnumerable<IProcessor> parseOnlyProcessors = new List<IProcessor>(
                new IProcessor[]
                {
                    new BuildModel(),
                    new CollectOption(),
                    new CollectIoExpanderOption(),
                    new AllocateIoPins(),
                    new AllocateIoExpanderPins(),
                    new ExpandLoopSteps(),
                    new SplitConditionalStatement(),
                    new ReadActionLabelTask(),
                    new ScanLabelTask(),
                    new AssignElementId(),
                    new ResolveReference(),
                    new SeparateSwitchMacros(),

                    new CollectPioInfo(),
                    new CollectQioInfo(),
                    new CollectInformation(),
                    new EncodeResources(),
                    new CollectResourceInfo(),
                    new CollectMacroInfo(),
                    new CollectSentenceInfo(),

                    new EncodeActionFileTask(),
                    new ScanSubroutine(),
                    new AllocateRegisters(),
                    new CalculateRefCountTask(),
                    new Validate(),
                }
            );

        public static ProcessorCollection ParseOnlyCollection = new ProcessorCollection(parseOnlyProcessors);

        /// <summary>
        /// The setter is private, so the processor list is fixed once the collection is built.
        /// </summary>
        public IEnumerable<IProcessor> Items { get; private set; }

        private ProcessorCollection(IEnumerable<IProcessor> processors)
        {
            // The constructor copies the sequence into a new list, but the processor objects
            // inside are the shared instances, not copies.
            this.Items = new List<IProcessor>(processors);
        }
    }
}
