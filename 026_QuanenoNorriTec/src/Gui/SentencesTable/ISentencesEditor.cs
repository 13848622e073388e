using System;
using System.Collections.Generic;
using Quaneno.NorriTec.Core;

#region Using namespaces

#endregion

namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// SentenceTable editor interface.
    /// </summary>
    public interface ISentencesEditor
    {
        /// <summary>
        /// Convert a sentence form to music grid view.
        /// </summary>
        /// <param name="Sentences">SentenceInfo</param>
        /// <returns>Returns true if table converted.</returns>
        Boolean LoadData(List<ISentence> Sentences);

        /// <summary>
        /// Add the cell at current location.
        /// </summary>
        /// <returns>Returns true if current location editable.</returns>
        Boolean AddStep();

        /// <summary>
        /// Insert the cell at current location.
        /// </summary>
        /// <returns>Returns true if current location editable.</returns>
        Boolean InsertStep();

        /// <summary>
        /// Remove the cell at current location.
        /// </summary>
        /// <returns>Returns true if current location editable.</returns>
        Boolean RemoveStep();

        /// <summary>
        /// Remove the column at current location.
        /// </summary>
        /// <returns>Returns true if current location editable.</returns>
        Boolean RemoveSentence();

        /// <summary>
        /// Remove all the sentences.
        /// </summary>
        /// <returns>Returns true if is none sentences in table.</returns>
        Boolean RemoveAll();

        /// <summary>
        /// Get current sentences information and convert it into section array.
        /// </summary>
        /// <returns>Return current sentence information.</returns>
        List<ISentence> GetCurrentSentences();
    }
}
