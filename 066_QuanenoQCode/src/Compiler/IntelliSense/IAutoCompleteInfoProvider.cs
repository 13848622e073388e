namespace Quaneno.QCode.Compiler.IntelliSense
{
	using System.Collections.Generic;
	using Quaneno.QCode.Compiler.Util;

	/// <summary>
	/// Auto-completion information provider class interface
	/// </summary>
	public interface IAutoCompleteInfoProvider
	{
		/// <summary>
		/// Auto-completion section information provider injection
		/// </summary>
		/// <param name="sectionProvider">Auto-complete section information provider</param>
		void Inject(IAutoCompleteSectionInfoProvider sectionProvider);
		/// <summary>
		/// Get auto-completion parameter candidates
		/// </summary>
		/// <param name="sectionId">Section type (SectionId value)</param>
		/// <returns>Auto-completion candidate params</returns>
		IEnumerable<AutoCompleteItem> GetAvailableItemBySection(int sectionId);
	}
}
