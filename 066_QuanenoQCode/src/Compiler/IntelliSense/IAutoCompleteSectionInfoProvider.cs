namespace Quaneno.QCode.Compiler.IntelliSense
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Auto-completion section information provider class interface
    /// </summary>
    public interface IAutoCompleteSectionInfoProvider
    {
        /// <summary>
        /// Types of target sections
        /// </summary>
        IEnumerable<SectionId> TargetSections { get; }

        /// <summary>
        /// Get auto-completion parameter candidates
        /// </summary>
        /// <returns>Candidate auto-complete parameters</returns>
        IEnumerable<AutoCompleteItem> GetAvailableItem();
    }
}
