/*
 * Handles the D and ND scale tables of NY5 voice files independently. For each kind, the first
 * non-null table fixes the ID, and a later table with a different ID throws. The first table of
 * each kind is added once, D to the P5Scale section and ND to the N5Scale section. Non-NY5 voice
 * files are returned without checks. IDs and flags last across LoadFile calls until Reset clears
 * them.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class NY5FileIncluder : IFileIncluder
    {
        const int NoScaleId = -1;

        readonly IAssemblingContext _context;
        readonly IFileFactory _fileFactory;

        int _scaleDId = NoScaleId;
        int _scaleNdId = NoScaleId;

        bool _hasScaleD = false;
        bool _hasScaleNd = false;

        public NY5FileIncluder(IAssemblingContext context, IFileFactory fileFactory)
        {
            _context = context;
            _fileFactory = fileFactory;
        }

        public byte[] LoadFile(String filename)
        {
            var iVoiceFile = _fileFactory.LoadVoiceFile(filename);
            if (iVoiceFile is INY5VoiceFile voiceFile)
            {
                ProcessScaleTable(voiceFile);
            }

            return iVoiceFile.Data;
        }

        public void Reset()
        {
            _hasScaleD = false;
            _hasScaleNd = false;
            _scaleDId = NoScaleId;
            _scaleNdId = NoScaleId;
        }

        void ProcessScaleTable(INY5VoiceFile voiceFile)
        {
            // All checks come before any add, so a conflicting ND table throws before this file's
            // D table is registered.
            CheckScaleD(voiceFile);
            CheckScaleNd(voiceFile);
            AddScaleD(voiceFile);
            AddScaleNd(voiceFile);
        }

        /// <summary>
        /// Once D ID 4 is recorded, a D table with ID 4 passes and one with ID 7 throws. Files
        /// without a D table are ignored here.
        /// </summary>
        private void CheckScaleD(INY5VoiceFile voiceFile)
        {
            if (voiceFile.ScaleD == null)
                return;
            if (_scaleDId != NoScaleId && voiceFile.ScaleD.ID != _scaleDId)
                throw new AssemblingException(MessageCode.E00191, "v5x");
            _scaleDId = voiceFile.ScaleD.ID;
        }

        private void CheckScaleNd(INY5VoiceFile voiceFile)
        {
            if (voiceFile.ScaleND == null)
                return;
            if (_scaleNdId != NoScaleId && voiceFile.ScaleND.ID != _scaleNdId)
                throw new AssemblingException(MessageCode.E00191, "v5x");
            _scaleNdId = voiceFile.ScaleND.ID;
        }

        /// <summary>
        /// The first included file that has a D table supplies it; files without one leave the
        /// slot open.
        /// </summary>
        void AddScaleD(INY5VoiceFile voiceFile)
        {
            if (_hasScaleD)
                return;
            if (voiceFile.ScaleD == null)
                return;
            _hasScaleD = true;
            var scale = voiceFile.ScaleD;
            _context.BinfileGenerator.AddScale(SectionName.P5Scale, scale.ID, scale.Table);
        }

        void AddScaleNd(INY5VoiceFile voiceFile)
        {
            if (_hasScaleNd)
                return;
            // The flag is set only once a table exists, so ND follows the same first-table rule as
            // D.
            if (voiceFile.ScaleND == null)
                return;
            _hasScaleNd = true;
            var scale = voiceFile.ScaleND;
            _context.BinfileGenerator.AddScale(SectionName.N5Scale, scale.ID, scale.Table);
        }
    }
}
