/*
 * Writes one ELF object. The voice data goes into a resource section, a global symbol named by the
 * label marks its start, and a note records where the data came from. The subclass hook then adds
 * any scale sections before the file is saved.
 */
namespace Quaneno.Assembly.ResourceConverter.ObjectFileOutputs
{
    using Quaneno.Assembly.ResourceConverter.Files;
    using Quaneno.Core;
    using Quaneno.ElfFormat;
    using Quaneno.ElfFormat.Core;
    using Quaneno.ElfFormat.Sections;

    internal abstract class ObjectFileOutput : IObjectFileOutput
    {
        private const string SectionName = "resource";

        public void Write(IVoiceFile voiceFile, string outputPath, MaskRomId icbody, string client, string hostTool, string label)
        {
            var file = new ElfFile();
            var section = new TextSection(SectionName, true) { Align = GetAlign() };
            file.Add(section);
            section.AddData(voiceFile.Data);

            // The symbol points at offset 0 of the resource section, using the section's index
            // read after Add, so the label addresses the first data byte.
            file.Symtab.Add(label, CreateSymbol(section.SectIndex));

            var noteSection = new NoteSection();
            file.Add(noteSection);
            noteSection.Add(new ResourceInfo(client, hostTool, voiceFile.FileName, icbody));

            this.AddScaleToElfFile(file, voiceFile);

            file.Save(outputPath);
        }

        protected abstract void AddScaleToElfFile(ElfFile elfFile, IVoiceFile voiceFile);

        /// <summary>
        /// Fixed 16-byte alignment for the resource section.
        /// </summary>
        protected int GetAlign()
        {
            return 16;
        }

        protected SymbolEntry CreateSymbol(int sectIndex)
        {
            return new SymbolEntry
            {
                Shndx = sectIndex,
                Value = 0,
                Type = ElfSymbolType.STT_OBJECT,
                Bind = SymbolBind.STB_GLOBAL
            };
        }
    }
}
