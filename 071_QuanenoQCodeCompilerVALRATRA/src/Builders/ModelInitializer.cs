/*
 * Copies every parsed section into the one QCodeProgram given to the constructor. Each Set method
 * walks the section's key-value pairs and writes each value under its key into the matching
 * program collection, casting path sections to the concrete types VALRATRA stores. The AIO section
 * is merged into the program's existing model rather than replaced, and the melody database is a
 * single value that is simply assigned. Calling the same Set method twice keeps entries from both
 * calls, and where keys repeat, the later value wins.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Copies each parsed script section into the QCodeProgram passed to the constructor. Sections
    /// VALRATRA has no place for keep the ignoring default of the base class.
    /// </summary>
    class ModelInitializer : AbstractModelInitializer
    {
        /// <summary>
        /// The target program. Collections are only written into and never replaced, so whoever
        /// holds the same program sees the results through their own reference.
        /// </summary>
        private readonly QCodeProgram prog;

        public ModelInitializer(IErrorCollect ec, QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// The indexer is used instead of Add throughout, so a repeated key keeps the last element
        /// instead of throwing; the section builders report duplicate labels themselves.
        /// </summary>
        public override void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data)
        {
            foreach (KeyValuePair<string, QCodeActionFile> d in data)
                prog.ActionFiles[d.Key] = d.Value;
        }

        /// <summary>
        /// The program's AIO model is kept, because the option setter of the builder factory
        /// writes into its options; configs and pins are appended.
        /// </summary>
        public override void SetActionIoSection(ActionIoModel data)
        {
            // Without this check, AddRange would append the model's lists to themselves and double
            // every config and pin.
            if (ReferenceEquals(data, prog.AioSection))
                return;
            // Configs and pins already present stay in place, and new ones go after them with no
            // duplicate check, so passing two separate models appends both.
            prog.AioSection.Configs.AddRange(data.Configs);
            prog.AioSection.Pins.AddRange(data.Pins);
        }

        public override void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (KeyValuePair<string, IQCodeMarkState> d in data)
                prog.ActionMarkStates[d.Key] = d.Value;
        }

        public override void SetAsmSection(QCodeElementCollection<QCodeAsm> data)
        {
            foreach (KeyValuePair<string, QCodeAsm> d in data)
                prog.Asms[d.Key] = d.Value;
        }

        /// <summary>
        /// Background paths are sorted by their concrete type; any path that is neither kind is
        /// dropped.
        /// </summary>
        public override void SetBackgroundSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (KeyValuePair<string, IQCodePath> d in data)
            {
                // The type test fails on a null value too, so such an entry is dropped along with
                // any other path type.
                if (d.Value is QCodeBgPath1)
                    prog.Bg1Paths[d.Key] = (QCodeBgPath1)d.Value;
                else if (d.Value is QCodeBgPath2)
                    prog.Bg2Paths[d.Key] = (QCodeBgPath2)d.Value;
            }
        }

        /// <summary>
        /// The section id does not pick the target, so every input-state section lands in one
        /// dictionary, and the same key in two sections keeps only the last value.
        /// </summary>
        public override void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data)
        {
            foreach (KeyValuePair<string, IQCodeInputState> d in data)
                prog.InputStates[d.Key] = d.Value;
        }

        public override void SetIrReceiveSection(QCodeElementCollection<IQCodeIrReceivePath> data)
        {
            foreach (KeyValuePair<string, IQCodeIrReceivePath> d in data)
                prog.IrReceivePaths[d.Key] = d.Value;
        }

        public override void SetMacroSection(QCodeElementCollection<IQCodePath> data)
        {
            // The cast throws InvalidCastException for any value that is not a QCodeMacro.
            // MacroSectionBuilder.CreatePath only makes QCodeMacro.
            foreach (KeyValuePair<string, IQCodePath> d in data)
                prog.Macros[d.Key] = (QCodeMacro)d.Value;
        }

        public override void SetMelodyDatabaseSection(IQCodeMdbFile data)
        {
            // This replaces the program's file outright rather than merging into it, and a null
            // argument clears it.
            prog.MdbFile = data;
        }

        public override void SetMelodyMarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (KeyValuePair<string, IQCodeMarkState> d in data)
                prog.MelodyMarkStates[d.Key] = d.Value;
        }

        public override void SetNoteonStateSection(QCodeElementCollection<QCodeMarkState> data)
        {
            foreach (KeyValuePair<string, QCodeMarkState> d in data)
                prog.NoteOnStates[d.Key] = d.Value;
        }

        /// <summary>
        /// As with input states, all output-state sections share one dictionary whatever the
        /// section id.
        /// </summary>
        public override void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data)
        {
            foreach (KeyValuePair<string, IQCodeOutputState> d in data)
                prog.OutputStates[d.Key] = d.Value;
        }

        /// <summary>
        /// Paths are QCodePath, as PathSectionBuilder.CreatePath makes them.
        /// </summary>
        public override void SetPathSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (KeyValuePair<string, IQCodePath> d in data)
                prog.Paths[d.Key] = (QCodePath)d.Value;
        }

        public override void SetSentenceSection(QCodeElementCollection<IQCodePath> data)
        {
            // The cast throws InvalidCastException unless the builder for this section made
            // QCodeSentence objects.
            foreach (KeyValuePair<string, IQCodePath> d in data)
                prog.Sentences[d.Key] = (QCodeSentence)d.Value;
        }

        public override void SetSubroutineSection(QCodeElementCollection<IQCodePath> data)
        {
            // SubroutineSectionBuilder.CreatePath makes QCodeSubroutine, so this cast holds for
            // the paths it builds.
            foreach (KeyValuePair<string, IQCodePath> d in data)
                prog.Subroutines[d.Key] = (QCodeSubroutine)d.Value;
        }

        public override void SetSymbolSection(QCodeElementCollection<QCodeSymbol> data)
        {
            foreach (KeyValuePair<string, QCodeSymbol> d in data)
                prog.Symbols[d.Key] = d.Value;
        }

        public override void SetTableSection(QCodeElementCollection<QCodeTable> data)
        {
            foreach (KeyValuePair<string, QCodeTable> d in data)
                prog.Tables[d.Key] = d.Value;
        }

        public override void SetVariableSection(QCodeElementCollection<QCodeVariable> data)
        {
            foreach (KeyValuePair<string, QCodeVariable> d in data)
                prog.Variables[d.Key] = d.Value;
        }

        public override void SetVoiceFileSection(QCodeElementCollection<IQCodeVoiceFile> data)
        {
            foreach (KeyValuePair<string, IQCodeVoiceFile> d in data)
                prog.VoiceFiles[d.Key] = d.Value;
        }
    }
}
