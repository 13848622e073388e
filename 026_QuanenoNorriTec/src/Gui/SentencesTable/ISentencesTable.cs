/*
 * Sentence table contract for deleting steps from a sentence given by name.
 */
using System;

#region Using namespaces

#endregion

namespace Quaneno.NorriTec.Gui.SentencesTable
{

    /// <summary>
    /// SentenceTable editor interface.
    /// </summary>
    public interface ISentencesTable
    {
        void DeleteStep(String SentenceName, Int32 Index);

        /// <summary>
        /// Overload that takes only the sentence name.
        /// </summary>
        void DeleteStep(String SentenceName);

    }
}
