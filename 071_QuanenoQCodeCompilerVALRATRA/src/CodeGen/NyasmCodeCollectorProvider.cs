/*
 * Creates fifteen content providers for NYASM generation when each instance is constructed, and
 * exposes them as one sequence for callers to enumerate.
 */
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen
{
	/// <summary>
	/// Provides the VALRATRA code collectors for NYASM generation.
	/// </summary>
	internal class NyasmCodeCollectorProvider
	{
		List<INyasmContentProvider> collectors = new List<INyasmContentProvider>();

		/// <summary>
		/// Initializes a new instance of the <see cref="NyasmCodeCollectorProvider"/> class.
		/// </summary>
		public NyasmCodeCollectorProvider()
		{
			// The providers go into the list in this order, which is alphabetical by type name,
			// and consumers enumerating Collectors see them in the same order.
			collectors.AddRange(
				new INyasmContentProvider[] {
					new ActionFileCodeCollector(),
					new ActionmarkCodeCollector(),
					new AsmAsMacroCodeCollector(),
					new AsmModuleCollector(),
					new ExtraAsmCodeCollector(),
					new MelodyCollector(),
					new OptionCollector(),
					new PackageTestModeCodeCollector(),
					new PathCodeCollector(),
					new QfidCodeCollector(),
					new RfcCodeCollector(),
					new SlowCodeCollector(),
					new SpiEraseEndPathCollector(),
					new SubroutineCodeCollector(),
					new VoiceFileCollector()
				});
		}

		/// <summary>
		/// collectors
		/// </summary>
		public IEnumerable<INyasmContentProvider> Collectors
		{
			get
			{
				// Returns the list itself rather than a copy, so every enumeration yields the same
				// instances created in the constructor.
				return this.collectors;
			}
		}
	}

}
