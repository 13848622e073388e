/*
 * Builds, once per service instance, a map from voice index to play time and answers lookups and
 * totals from it. Rows of the OKY1 step table whose section type is 0 are read first, keyed by
 * section index. Voice sections then fill any index still missing, keyed by their position in the
 * list.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Service
{
    internal class SpiVoiceSectionTimeService : ISpiVoiceSectionTimeService
    {
        private Dictionary<int, long> map;

        private void Initial(IBinFileWrap binfile)
        {
            // The map is built on the first call and reused afterwards, so a later call with a
            // different bin file still gets the first file's data.
            if (map != null)
                return;

            map = new Dictionary<int, long>();
            foreach (var item in binfile.GetSentences(SentencesModeType.None, StepTableType.StepTableOKY1))
            {
                var id = item.GetOption(OptionItem.SectionIndex) as ITypeResult<int>;
                var mode = (item.GetOption(OptionItem.SectionType) as ITypeResult<byte>).Value;
                // Only section type 0 counts, and the first row for each section index wins; later
                // rows with the same index are skipped.
                if (mode != 0)
                    continue;
                if (map.ContainsKey(id.Value))
                    continue;
                map[id.Value] = ((ITypeResult<long>)item.GetOption(OptionItem.PlayTime)).Value;
            }

            var voiceSecs = binfile.GetVoiceSection();
            for (int i = 0, n = voiceSecs.Count; i < n; ++i)
            {
                // A step-table time takes precedence over a voice-section time for the same index.
                if (map.ContainsKey(i))
                    continue;
                var time = voiceSecs[i].GetOption(OptionItem.PlayTime) as ITypeResult<long>;
                if (time != null)
                    map[i] = time.Value;
            }
        }

        public long GetVoiceTimeFromSentenceTable(IBinFileWrap binfile, int voiceIndex)
        {
            Initial(binfile);
            if (map.TryGetValue(voiceIndex, out var time))
                return time;
            // An index not in the map gives 0 rather than an error.
            return 0;
        }

        public long GetTotalVoiceTime(IBinFileWrap binfile)
        {
            Initial(binfile);

            long timeSum = 0;
            foreach (var x in map.Values)
                timeSum += x;
            return timeSum;
        }
    }
}
