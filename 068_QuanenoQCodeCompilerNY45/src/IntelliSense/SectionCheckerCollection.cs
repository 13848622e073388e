/*
 * Chooses the keyword checker for a section of source, given the target chip body. Sections the
 * body does not support get the default checker before any other test. Supported sections map to a
 * checker by section id, and I/O sections also by chip family.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.IntelliSense.Keywords;
using Quaneno.QCode.Compiler.NY45.IntelliSense.Keywords;
using Quaneno.QCode.Compiler.NY45.IntelliSense.AutoComplete;

namespace Quaneno.QCode.Compiler.NY45.IntelliSense
{
	class SectionCheckerCollection
	{
		public ISectionKeywordChecker CreateChecker(IMaskRom body, SectionId section)
		{
			if (!SectionIdUtility.SupportsBody(section, body))
			{
				return new DefaultSectionKeywordChecker();
			}

			switch (section)
			{
				case SectionId.Option:
					return new OptionSectionKeywordChecker();

				case SectionId.Input:
				case SectionId.Output:
				case SectionId.Reset:
				case SectionId.Oscillator:
					// Only M46 and M47 bodies get a family checker; any other family breaks out
					// and receives the default checker below.
					if (body.Family == ChipFamily.M46)
					{
						return new NY4IoSectionKeywordChecker();
					}
					if (body.Family == ChipFamily.M47)
					{
						return new NY5IoSectionKeywordChecker();
					}
					break;

				case SectionId.Mark:
				case SectionId.State:
				case SectionId.Translate:
				case SectionId.Override:
				case SectionId.Nothing:
				case SectionId.Extend:
					return new MarkStateSectionKeywordChecker();

				case SectionId.Require:
				case SectionId.Procedure:
				case SectionId.Library:
				case SectionId.Main:
					return new AsmSectionKeywordChecker();

				case SectionId.IrReceive:
					return new IrReceiveSectionKeywordChecker();

				case SectionId.Ram:
				case SectionId.NvSetting:
				case SectionId.NvReader:
				case SectionId.Nv:
				case SectionId.MediaPath:
				case SectionId.Debug:
					return new PathSectionKeywordChecker();
			}

			// Reached by the I/O sections for other families and by any section id the switch does
			// not list.
			return new DefaultSectionKeywordChecker();
		}
	}
}
