/*
 * Keeps the converted voice info for each voice file in a dictionary, and the indexer reads and
 * writes it under a lock. A voice with no stored entry reads as null rather than throwing.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.VALRATRA.Infos;

    class ConvertedResultService : IConvertedResultService
    {
        internal Dictionary<IQCodeVoiceFile, IConvertedVoiceInfo> voiceResults =
            new Dictionary<IQCodeVoiceFile, IConvertedVoiceInfo>();

        public IConvertedVoiceInfo this[IQCodeVoiceFile voice]
        {
            get
            {
                IConvertedVoiceInfo info;
                lock (lockObj)
                {
                    // TryGetValue makes an unknown voice return null instead of raising
                    // KeyNotFoundException.
                    if(voiceResults.TryGetValue (voice, out info) == false)
                        return null;
                    return info;
                }
            }
            set
            {
                lock (lockObj)
                {
                    // Assigning replaces any earlier entry for the same voice.
                    voiceResults[voice] = value;
                }
            }
        }

        /// <summary>
        /// The lock object is static, so every instance waits on the same lock even though each
        /// instance has its own dictionary.
        /// </summary>
        private static object lockObj = new object();
    }
}
