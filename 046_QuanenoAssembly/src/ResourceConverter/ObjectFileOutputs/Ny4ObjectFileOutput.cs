/*
 * Object file writer that adds the 4-bit and 5-bit scale tables of an NY4 voice file as two scale
 * sections, in that order.
 */
namespace Quaneno.Assembly.ResourceConverter.ObjectFileOutputs
{
    using Quaneno.Assembly.ResourceConverter.Files;
    using Quaneno.ElfFormat;
    using Quaneno.ElfFormat.Sections;

    internal class Ny4ObjectFileOutput : ObjectFileOutput
    {
        protected override void AddScaleToElfFile(ElfFile elfFile, IVoiceFile voiceFile)
        {
            // A voice file without the NY4 interface gets no scale sections rather than an error.
            var file = voiceFile as INY4VoiceFile;

            if (file == null)
            {
                return;
            }

            AddScaleTable(elfFile, SectionName.Bit4ScaleTable, file.Bit4Table);
            AddScaleTable(elfFile, SectionName.Bit5ScaleTable, file.Bit5Table);
        }

        private void AddScaleTable(ElfFile elfFile, SectionName sectionName, IScale scaleTable)
        {
            var section = new ScaleTable(sectionName);
            // The section is added to the file before its scale is loaded, and in this writer the
            // ID goes only to LoadScale.
            elfFile.Add(section);
            section.LoadScale(scaleTable.ID, scaleTable.Table);
        }
    }
}
