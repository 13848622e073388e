/*
 * Collects the split sections of an encoded voice in two independent lists, all sections and those
 * that still need encoding, plus a ROM size in words. Callers add sections one at a time or in
 * batches; nothing here keeps the two lists in step or checks for duplicates.
 */
using System.Collections.Generic;
using Quaneno.Audio.Split;
using System.Collections.ObjectModel;

namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public class NywEncodedData : IEncodedData
    {
        /// <summary>
        /// Sections are held in insertion order, and a duplicate is stored twice.
        /// </summary>
        List<SplitSectionInfo> splitInfo = new List<SplitSectionInfo>();
        List<SplitSectionInfo> needEncodeSplitInfo = new List<SplitSectionInfo>();
        long romSizeWord;

        #region IEncodedData メンバ
        public NywEncodedData()
        {
        }

        public void AddSplitInfo(SplitSectionInfo info)
        {
            splitInfo.Add(info);
        }

        public void AddSplitInfo(IEnumerable<SplitSectionInfo> infos)
        {
            splitInfo.AddRange(infos);
        }

        /// <summary>
        /// AsReadOnly wraps the live list without copying it, so sections added later also appear
        /// through a view taken earlier.
        /// </summary>
        public ReadOnlyCollection<SplitSectionInfo> SplitSections
        {
            get { return splitInfo.AsReadOnly(); }
        }


        public void AddNeedEncodeSplitInfo(SplitSectionInfo info)
        {
            needEncodeSplitInfo.Add(info);
        }

        public void AddNeedEncodeSplitInfo(IEnumerable<SplitSectionInfo> infos)
        {
            needEncodeSplitInfo.AddRange(infos);
        }

        public ReadOnlyCollection<SplitSectionInfo> NeedEncodeSplitSections
        {
            get { return needEncodeSplitInfo.AsReadOnly(); }
        }


        /// <summary>
        /// The setter is an addition here; through IEncodedData, callers can only read the size.
        /// </summary>
        public long RomSizeInWord
        {
            get
            {
                return romSizeWord;
            }
            set
            {
                romSizeWord = value;
            }
        }

        #endregion
    }
}
