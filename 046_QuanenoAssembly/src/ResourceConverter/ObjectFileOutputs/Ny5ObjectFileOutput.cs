/*
 * Object file writer that adds an NY5 voice file's ScaleD and ScaleND tables as two scale
 * sections, in that order.
 */
namespace Quaneno.Assembly.ResourceConverter.ObjectFileOutputs
{
    using Quaneno.Assembly.ResourceConverter.Files;
    using Quaneno.ElfFormat;
    using Quaneno.ElfFormat.Sections;

    internal class Ny5ObjectFileOutput : ObjectFileOutput
    {
        protected override void AddScaleToElfFile(ElfFile elfFile, IVoiceFile voiceFile)
        {
            // Other voice files are written without scale sections.
            var file = voiceFile as INY5VoiceFile;

            if (file == null)
            {
                return;
            }

            AddScaleTable(elfFile, SectionName.ScaleD, file.ScaleD);
            AddScaleTable(elfFile, SectionName.ScaleND, file.ScaleND);
        }

        private void AddScaleTable(ElfFile elfFile, SectionName sectionName, IScale scaleTable)
        {
            var section = new ScaleTable(sectionName);
            elfFile.Add(section);
            // Unlike the NY4 writer, this one also sets the ID on the section's ScaleID before the
            // table is loaded.
            section.ScaleID = scaleTable.ID;
            section.LoadScale(scaleTable.ID, scaleTable.Table);
        }
    }
}
