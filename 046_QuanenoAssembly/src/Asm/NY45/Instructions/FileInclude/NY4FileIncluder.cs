/*
 * Keeps two independent scale selections for NY4 voice files, one for 4-bit tables and one for
 * 5-bit tables. For each kind, the first non-null table fixes the ID and is added to the B4Table
 * or B5Table section. A later table with the same ID is skipped, and one with a different ID
 * throws. Other voice files pass through untouched, and Reset clears both selections.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class NY4FileIncluder : IFileIncluder
    {
        const int NoScaleId = -1;
        
        readonly IAssemblingContext _context;
        readonly IFileFactory _fileFactory;

        int _selected4BitScale = NoScaleId;
        int _selected5BitScale = NoScaleId;

        public NY4FileIncluder(IAssemblingContext context, IFileFactory fileFactory)
        {
            _context = context;
            _fileFactory = fileFactory;
        }

        public virtual byte[] LoadFile(String filename)
        {
            var iVoiceFile = _fileFactory.LoadVoiceFile(filename);
            if (iVoiceFile is INY4VoiceFile)
            {
                var voiceFile = (INY4VoiceFile)iVoiceFile;
                ProcessScaleTable(voiceFile);
            }

            return iVoiceFile.Data;
        }

        public void Reset()
        {
            _selected4BitScale = NoScaleId;
            _selected5BitScale = NoScaleId;
        }

        void ProcessScaleTable(INY4VoiceFile voiceFile)
        {
            // Both checks run before either add, so a file whose 5-bit table conflicts throws
            // before its 4-bit table is added.
            var add4Bit = CheckScale(voiceFile.Bit4Table, ref _selected4BitScale);
            var add5Bit = CheckScale(voiceFile.Bit5Table, ref _selected5BitScale);

            if (add4Bit)
                AddScaleTable(SectionName.B4Table, voiceFile.Bit4Table);
            if (add5Bit)
                AddScaleTable(SectionName.B5Table, voiceFile.Bit5Table);
        }

        void AddScaleTable(SectionName sectionName, IScale scaleTable)
        {
            if (scaleTable == null)
                return;
            _context.BinfileGenerator.AddScale(sectionName, scaleTable.ID, scaleTable.Table);
        }

        /// <summary>
        /// Returns true only for the table that fixes the selection. For IDs 3, 3 and 5 in
        /// successive files it returns true, then false, then throws.
        /// </summary>
        bool CheckScale(IScale scaleTable, ref int selectedScale)
        {
            if (scaleTable == null)
                return false;

            if (selectedScale != NoScaleId)
            {
                if (scaleTable.ID != selectedScale)
                    throw new AssemblingException(MessageCode.E11247);
                return false;
            }

            selectedScale = scaleTable.ID;
            return true;
        }
    }
}
