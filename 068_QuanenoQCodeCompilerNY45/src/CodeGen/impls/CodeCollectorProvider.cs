/*
 * Chooses the set of nyasm content providers for a build from the option service. Chips of the NY4
 * family get one list, the NY5AA group a second, and every other chip the third. Each call creates
 * new provider instances in a new list, so no provider state is shared between calls. The lists
 * differ in which definition, voice-file and package-test collectors they include.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls
{
    static class CodeCollectorProvider
    {
        public static IEnumerable<INyasmContentProvider> GetCollectors(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // The family is tested first, so any NY4 chip gets the NY4 list whatever its group.
            // Any group that is neither NY4 nor NY5AA, including groups not named here, falls
            // through to the general NY5 list.
            if (option.ChipFamily == Quaneno.Core.ChipFamily.NY4)
                return getCollectorsNY4(provider);
            else if (option.ChipGroup == QCode.ChipGroup.NY5AA)
                return getCollectorsNY5A(provider);
            else
                return getCollectorsNY5(provider);
        }

        /// <summary>
        /// 28 providers. This list alone includes the 5CJ direct-key and matrix-key collectors, the
        /// kernel key code, the melody database and rapid-off, and the NY5 voice file collector. IR
        /// and serial-receive definitions use the general collectors.
        /// </summary>
        private static IEnumerable<INyasmContentProvider> getCollectorsNY5(IServiceProvider provider)
        {
            List<INyasmContentProvider> col = new List<INyasmContentProvider>();
            IOptionService option = provider.GetService<IOptionService>();
            col.Add(new ActionFileCollector());
            col.Add(new ActionmarkCodeCollector());
            col.Add(new AsmAsMacroCodeCollector());
            col.Add(new BgPathCollector());
            col.Add(new ChecksumCollector());
            col.Add(new DirectkeyDefinitionCollector5CJ());
            col.Add(new ExtraAsmCodeCollector());
            col.Add(new IrDefinitionCollector());
            col.Add(new IrPathCollector());
            col.Add(new KernelKeyProcessCodeCollector());
            col.Add(new LegacyDefintiionCollectorNY5());
            col.Add(new MatrixkeyDefinitionCollector5CJ());
            col.Add(new MatrixkeyOptionInfoCollector());
            col.Add(new MelodyDatabaseCollector());
            col.Add(new MelodyRapidOffCollector());
            col.Add(new NY5PackageTestModeCodeCollector());
            col.Add(new NY5PJDefinitionCollector());
            col.Add(new NY5VoiceFileCollector());
            col.Add(new PathCollector());
            col.Add(new PwmIoCodeCollector());
            col.Add(new QioCustomCollector());
            col.Add(new RegisterPlayVCodeCollector());
            col.Add(new RptMaskDefinitionProvider());
            col.Add(new SerialRxDefinitionCollector());
            col.Add(new SleepTimeDefinitionCollector());
            col.Add(new SubroutineCodeCollector());
            col.Add(new UserSymbolDefinitionCollector());
            col.Add(new WavemarkCodeCollector());
            return col;
        }

        /// <summary>
        /// 22 providers. The IR and serial-receive definitions use the NY5AA variants. There is no
        /// voice file, direct-key, 5CJ matrix-key, kernel key or melody collector.
        /// </summary>
        private static IEnumerable<INyasmContentProvider> getCollectorsNY5A(IServiceProvider provider)
        {
            List<INyasmContentProvider> col = new List<INyasmContentProvider>();
            col.Add(new RptMaskDefinitionProvider());
            col.Add(new LegacyDefintiionCollectorNY5());
            col.Add(new SleepTimeDefinitionCollector());
            col.Add(new MatrixkeyOptionInfoCollector());
            col.Add(new IrDefinitionCollectorNY5AA());
            col.Add(new SerialRxDefinitionCollectorNY5AA());
            col.Add(new UserSymbolDefinitionCollector());
            col.Add(new ActionmarkCodeCollector());
            col.Add(new PwmIoCodeCollector());
            col.Add(new AsmAsMacroCodeCollector());
            col.Add(new ExtraAsmCodeCollector());
            col.Add(new PathCollector());
            col.Add(new BgPathCollector());
            col.Add(new IrPathCollector());
            col.Add(new SubroutineCodeCollector());
            col.Add(new RegisterPlayVCodeCollector());
            col.Add(new WavemarkCodeCollector());
            col.Add(new ActionFileCollector());
            col.Add(new NY5PackageTestModeCodeCollector());
            col.Add(new ChecksumCollector());
            col.Add(new NY5PJDefinitionCollector());
            col.Add(new QioCustomCollector());
            return col;
        }

        /// <summary>
        /// 21 providers. This list has the NY4 voice file and package test collectors and the LVD
        /// collector. It omits the NY5 legacy definitions, user symbols and the NY5PJ definitions.
        /// </summary>
        private static IEnumerable<INyasmContentProvider> getCollectorsNY4(IServiceProvider provider)
        {
            List<INyasmContentProvider> col = new List<INyasmContentProvider>();
            col.Add(new ActionFileCollector());
            col.Add(new ActionmarkCodeCollector());
            col.Add(new AsmAsMacroCodeCollector());
            col.Add(new BgPathCollector());
            col.Add(new ChecksumCollector());
            col.Add(new ExtraAsmCodeCollector());
            col.Add(new IrDefinitionCollector());
            col.Add(new IrPathCollector());
            col.Add(new LvdCollector());
            col.Add(new MatrixkeyOptionInfoCollector());
            col.Add(new NY4PackageTestModeCodeCollector());
            col.Add(new NY4VoiceFileCollector());
            col.Add(new PathCollector());
            col.Add(new PwmIoCodeCollector());
            col.Add(new QioCustomCollector());
            col.Add(new RegisterPlayVCodeCollector());
            col.Add(new RptMaskDefinitionProvider());
            col.Add(new SerialRxDefinitionCollector());
            col.Add(new SleepTimeDefinitionCollector());
            col.Add(new SubroutineCodeCollector());
            col.Add(new WavemarkCodeCollector());
            return col;
        }
    }
}
