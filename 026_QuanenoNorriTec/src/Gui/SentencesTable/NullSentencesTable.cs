/*
 * Implements ISentencesTable with both DeleteStep overloads left empty, so calling either one has
 * no effect.
 */
using System;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.SentencesTable
{
    public class NullSentencesTable : ISentencesTable
    {
        #region ISentencesTable 멤버

        public void DeleteStep(string SentenceName, int Index)
        {
        }

        public void DeleteStep(string SentenceName)
        {
        }

        #endregion
    }
}
