/*
 * For IxbeZo voice files, pins the scale ID to the first one seen and registers one scale table in
 * the P5Scale section. The data of any other voice file is returned without checks. The pinned ID
 * and the added flag persist across LoadFile calls until Reset.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class IxbeZoFileIncluder : IFileIncluder
    {
        const int NoScaleId = -1;

        readonly IAssemblingContext _context;
        readonly IFileFactory _fileFactory;

        int _scaleId = NoScaleId;

        bool _hasScale = false;

        public IxbeZoFileIncluder(IAssemblingContext context, IFileFactory fileFactory)
        {
            _context = context;
            _fileFactory = fileFactory;
        }

        public byte[] LoadFile(String filename)
        {
            var iVoiceFile = _fileFactory.LoadVoiceFile(filename);
            if (iVoiceFile is IIxbeZoVoiceFile)
            {
                var voiceFile = (IIxbeZoVoiceFile)iVoiceFile;
                ProcessScaleTable(voiceFile);
            }

            return iVoiceFile.Data;
        }

        public void Reset()
        {
            _hasScale = false;
            _scaleId = NoScaleId;
        }

        void ProcessScaleTable(IIxbeZoVoiceFile voiceFile)
        {
            // The ID check runs first, so a conflicting file throws before anything is added.
            CheckScale(voiceFile);
            AddScale(voiceFile);
        }

        private void CheckScale(IIxbeZoVoiceFile voiceFile)
        {
            if (voiceFile.Scale == null)
                return;
            // After a file with scale 2, a file with scale 3 throws and a file with scale 2
            // passes.
            if (_scaleId != NoScaleId && voiceFile.Scale.ID != _scaleId)
                throw new AssemblingException(MessageCode.E00191, "v5x");
            _scaleId = voiceFile.Scale.ID;
        }

        void AddScale(IIxbeZoVoiceFile voiceFile)
        {
            if (_hasScale)
                return;
            // The flag is set before the null test, so the first IxbeZo file decides alone. If it
            // has no scale, tables in later files are not added until Reset.
            _hasScale = true;
            if (voiceFile.Scale == null)
                return;
            var scale = voiceFile.Scale;
            _context.BinfileGenerator.AddScale(SectionName.P5Scale, scale.ID, scale.Table);
        }
    }
}
