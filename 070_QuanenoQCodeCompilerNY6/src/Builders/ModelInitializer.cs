/*
 * Fills the NY6 QCodeProgram with the output of each section builder. Each Set method gets one
 * section's parsed elements and adds them, key and value, to the program's matching collection,
 * casting path sections to the concrete NY6 path type as it copies. The error collector is used
 * only for a repeated melody database; every other section is copied without checks. Both objects
 * come from the constructor, so one initializer fills one program.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Copies each parsed section into the NY6 program given to the constructor. The path kinds
    /// rely on the section builders having made the NY6 types; a mismatch throws at the cast.
    /// </summary>
    class ModelInitializer : AbstractModelInitializer
    {
        /// <summary>
        /// Receives the redefinition errors raised by SetMelodyDatabaseSection.
        /// </summary>
        private readonly IErrorCollect ec;

        /// <summary>
        /// The program that every Set call writes into; it is never replaced, only filled.
        /// </summary>
        private readonly QCodeProgram prog;

        public ModelInitializer(IErrorCollect ec, QCodeProgram prog)
        {
            this.ec = ec;
            this.prog = prog;
        }

        public override void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data)
        {
            // Each entry is added under the key it had in the section collection.
            foreach (var e in data)
                prog.ActionFiles.Add(e.Key, e.Value);
        }

        public override void SetActionIoSection(ActionIoModel data)
        {
            // Configs and pins are appended, so a second call keeps both sets.
            prog.AioSection.Configs.AddRange(data.Configs);
            prog.AioSection.Pins.AddRange(data.Pins);
        }

        public override void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            // Action mark states and melody mark states go into separate collections,
            // ActionMarkStates and MelodyMarkStates.
            foreach (var e in data)
                prog.ActionMarkStates.Add(e.Key, e.Value);
        }

        public override void SetAsmSection(QCodeElementCollection<QCodeAsm> data)
        {
            foreach (var e in data)
                prog.Asms.Add(e.Key, e.Value);
        }

        /// <summary>
        /// Background paths are sorted by their kind.
        /// </summary>
        public override void SetBackgroundSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
            {
                // A value of neither background type is not copied anywhere.
                if (e.Value is QCodeBgPath1)
                    prog.Bg1Paths.Add(e.Key, (QCodeBgPath1)e.Value);
                else if (e.Value is QCodeBgPath2)
                    prog.Bg2Paths.Add(e.Key, (QCodeBgPath2)e.Value);
            }
        }

        /// <summary>
        /// The section id is not used: input states from every section go into the one InputStates
        /// collection.
        /// </summary>
        public override void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data)
        {
            foreach (var e in data)
                prog.InputStates.Add(e.Key, e.Value);
        }

        public override void SetIrReceiveSection(QCodeElementCollection<IQCodeIrReceivePath> data)
        {
            foreach (var e in data)
                prog.IrReceivePaths.Add(e.Key, e.Value);
        }

        public override void SetMacroSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
                prog.Macros.Add(e.Key, (QCodeMacro)e.Value);
        }

        /// <summary>
        /// Only one melody database may be given; a second one is reported at both places and
        /// dropped.
        /// </summary>
        public override void SetMelodyDatabaseSection(IQCodeMdbFile data)
        {
            // The check is on the program's field, so the first call stores the file and every
            // later call only adds errors.
            if (prog.MelodyDatabase != null)
            {
                ec.Add(prog.MelodyDatabase.Location, QCodeErrorId.SectionRedefined, prog.MelodyDatabase.FileName);
                ec.Add(data.Location, QCodeErrorId.SectionRedefined, data.FileName);
            }
            else
            {
                prog.MelodyDatabase = data;
            }
        }

        public override void SetMelodyMarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (var e in data)
                prog.MelodyMarkStates.Add(e.Key, e.Value);
        }

        public override void SetNoteonStateSection(QCodeElementCollection<QCodeMarkState> data)
        {
            foreach (var e in data)
                prog.NoteOnStates.Add(e.Key, e.Value);
        }

        /// <summary>
        /// As with input states, the section id is ignored and all output states share
        /// OutputStates.
        /// </summary>
        public override void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data)
        {
            foreach (var e in data)
                prog.OutputStates.Add(e.Key, e.Value);
        }

        public override void SetPathSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
                prog.Paths.Add(e.Key, (QCodePath)e.Value);
        }

        public override void SetSentenceSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
                prog.Sentences.Add(e.Key, (QCodeSentence)e.Value);
        }

        public override void SetSpiFlashSection(QCodeSpiFlashFile data)
        {
            // Each call replaces the file held, and no redefinition is reported here.
            prog.SpiFile = data;
        }

        public override void SetSubroutineSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
                prog.Subroutines.Add(e.Key, (QCodeSubroutine)e.Value);
        }

        public override void SetSymbolSection(QCodeElementCollection<QCodeSymbol> data)
        {
            foreach (var e in data)
                prog.Symbols.Add(e.Key, e.Value);
        }

        public override void SetTableSection(QCodeElementCollection<QCodeTable> data)
        {
            foreach (var e in data)
                prog.Tables.Add(e.Key, e.Value);
        }

        public override void SetVoiceFileSection(QCodeElementCollection<IQCodeVoiceFile> data)
        {
            foreach (var e in data)
                prog.VoiceFiles.Add(e.Key, e.Value);
        }
    }
}
