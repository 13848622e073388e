/*
 * Object file writer for families without scale tables: the override adds nothing, so the output
 * holds only the resource section, its symbol and the note.
 */
namespace Quaneno.Assembly.ResourceConverter.ObjectFileOutputs
{
    using Quaneno.Assembly.ResourceConverter.Files;
    using Quaneno.ElfFormat;

    internal class NoScaleObjectFileOutput : ObjectFileOutput
    {
        protected override void AddScaleToElfFile(ElfFile elfFile, IVoiceFile voiceFile)
        {
        }
    }
}
