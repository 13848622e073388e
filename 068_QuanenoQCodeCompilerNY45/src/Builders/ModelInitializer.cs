/*
 * Copies each parsed section of a source program into one shared QCodeProgramOld, which the
 * constructor receives and every Set method writes into. Collection sections are copied entry by
 * entry under their keys. Path-like sections are split by concrete type. The melody database
 * section may be set only once, and a second one is reported through the error collector.
 * Single-valued sections such as the QIO model simply replace the value they hold.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class ModelInitializer : AbstractModelInitializer
    {
        /// <summary>
        /// Error sink used only when a melody database section appears twice.
        /// </summary>
        private readonly IErrorCollect ec;

        /// <summary>
        /// Target model that every Set method mutates in place; entries are added to its existing
        /// collections rather than replacing them.
        /// </summary>
        private readonly QCodeProgramOld prog;
        public ModelInitializer(IErrorCollect ec, QCodeProgramOld prog)
        {
            this.prog = prog;
            this.ec = ec;
        }

        public override void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data)
        {
            foreach (var e in data)
            {
                prog.ActionFiles.Add(e.Key, e.Value);
            }
        }

        public override void SetActionIoSection(ActionIoModel data)
        {
            var dst = prog.AioSection;
            // Configs and pins are appended, so a second ActionIO section adds to the first
            // instead of replacing it.
            dst.Configs.AddRange(data.Configs);
            dst.Pins.AddRange(data.Pins);
        }

        public override void SetAsmSection(QCodeElementCollection<Compiler.Model.QCodeAsm> data)
        {
            foreach (var e in data)
            {
                prog.Asms.Add(e.Key, e.Value);
            }
        }

        public override void SetBackgroundSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
            {
                // Entries are sorted by runtime type into the two background tables; a value that
                // is neither QCodeBgPath1 nor QCodeBgPath2 is dropped without any error, and no
                // cast here can fail.
                if (e.Value is QCodeBgPath1) prog.Bg1PathsImpl.Add(e.Key, (QCodeBgPath1)e.Value);
                if (e.Value is QCodeBgPath2) prog.Bg2PathsImpl.Add(e.Key, (QCodeBgPath2)e.Value);
            }
        }

        public override void SetEnvlopeFileSection(QCodeElementCollection<QCodeEnvelopeFile> data)
        {
            foreach (var e in data)
            {
                prog.EnvelopeFiles.Add(e.Key, e.Value);
            }
        }

        public override void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data)
        {
            foreach (var e in data)
            {
                prog.InputStates.Add(e.Key, e.Value);
            }
        }

        public override void SetInstrumentFileSection(QCodeElementCollection<IQCodeInstrumentFile> data)
        {
            foreach (var e in data)
            {
                prog.InstrumentFiles.Add(e.Key, e.Value);
            }
        }

        public override void SetIrReceiveSection(QCodeElementCollection<IQCodeIrReceivePath> data)
        {
            foreach (var e in data)
            {
                // Explicit cast: an entry that is not a QCodeIrReceivePath throws
                // InvalidCastException here rather than being skipped.
                prog.IrReceivePaths.Add(e.Key, (QCodeIrReceivePath)e.Value);
            }
        }

        public override void SetMacroSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
            {
                // The path collection is typed loosely as IQCodePath; each value must be a
                // QCodeMacro or the cast throws.
                prog.Macros.Add(e.Key, (QCodeMacro)e.Value);
            }
        }

        public override void SetMelodyDatabaseSection(IQCodeMdbFile data)
        {
            // The first definition wins: on a repeat, the same SectionRedefined error is logged at
            // both the earlier and the new location so both sites are reported, and the new file
            // is discarded.
            if (prog.MdbFile != null)
            {
                ec.Add(prog.MdbFile.Location, QCodeErrorId.SectionRedefined, prog.MdbFile.FileName);
                ec.Add(data.Location, QCodeErrorId.SectionRedefined, data.FileName);
            }
            else
            {
                prog.MdbFile = data;
            }
        }

        public override void SetMelodyMarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (var e in data)
            {
                prog.MelodyMarkStates.Add(e.Key, e.Value);
            }
        }

        public override void SetMusicFileSection(QCodeElementCollection<QCodeToneFile> data)
        {
            foreach (var e in data)
            {
                prog.ToneFiles.Add(e.Key, e.Value);
            }
        }

        public override void SetNoteonStateSection(QCodeElementCollection<QCodeMarkState> data)
        {
            foreach (var e in data)
            {
                prog.NoteOnStates.Add(e.Key, e.Value);
            }
        }

        public override void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data)
        {
            foreach (var e in data)
            {
                prog.OutputStates.Add(e.Key, e.Value);
            }
        }

        public override void SetPathSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
            {
                prog.Paths.Add(e.Key, (QCodePath)e.Value);
            }
        }

        public override void SetQioSection(QioModel section)
        {
            // A later call replaces the stored QIO model, with no redefinition error.
            prog.QioSection = section;
        }

        public override void SetQioCustomSection(Compiler.Model.QCodeAsm data)
        {
            // Overwrites any earlier custom QIO assembly in the same way.
            prog.QioCustom = data;
        }

        public override void SetSentenceSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
            {
                // Each value must be a QCodeSentence; the base path type is cast down here.
                prog.Sentences.Add(e.Key, (QCodeSentence)e.Value);
            }
        }

        public override void SetSubroutineSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
            {
                // Same down-cast rule as the other path sections: a non-subroutine value throws.
                prog.Subroutines.Add(e.Key, (QCodeSubroutine)e.Value);
            }
        }

        public override void SetSymbolSection(QCodeElementCollection<QCodeSymbol> data)
        {
            foreach (var e in data)
            {
                prog.Symbols.Add(e.Key, e.Value);
            }
        }

        public override void SetTableSection(QCodeElementCollection<QCodeTable> data)
        {
            foreach (var e in data)
            {
                prog.Tables.Add(e.Key, e.Value);
            }
        }

        public override void SetVoiceFileSection(QCodeElementCollection<IQCodeVoiceFile> collection)
        {
            foreach (var e in collection)
            {
                prog.VoiceFiles.Add(e.Key, e.Value);
            }
        }

        public override void SetWavemarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (var e in data)
            {
                prog.WaveMarkStates.Add(e.Key, e.Value);
            }
        }

        public override void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (var e in data)
            {
                prog.ActionMarkStates.Add(e.Key, e.Value);
            }
        }
    }
}
