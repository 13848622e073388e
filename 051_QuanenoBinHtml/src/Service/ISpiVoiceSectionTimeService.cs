/*
 * Voice durations as long values: one voice by index from sentences, or total.
 */
namespace Quaneno.Bin.Html.Service
{
    interface ISpiVoiceSectionTimeService
    {
        long GetVoiceTimeFromSentenceTable(IBinFileWrap binfile, int voiceIndex);
        long GetTotalVoiceTime(IBinFileWrap binfile);
    }
}
