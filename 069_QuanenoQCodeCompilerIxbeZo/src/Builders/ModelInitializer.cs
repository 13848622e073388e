/*
 * Takes each section the builders produced and writes it into the IxbeZo program, with one method
 * per section kind. Keyed sections are added entry by entry with the collection's Add. Path kinds
 * are cast to the IxbeZo types, and a value of another type makes the cast throw
 * InvalidCastException. The action IO and QIO sections are merged into the program's own objects,
 * which their option setters already filled. The melody database, QIO custom code, SPI flash file
 * and IO expander are single values.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Copies each parsed section into the IxbeZo program. The path kinds rely on the section
    /// builders having made the IxbeZo types; the input and output states of the four IO
    /// expanders go to their own collections.
    /// </summary>
    internal class ModelInitializer : AbstractModelInitializer
    {
        /// <summary>
        /// Used only to report a second melody database.
        /// </summary>
        private readonly IErrorCollect ec;

        /// <summary>
        /// The program every section is written into.
        /// </summary>
        private readonly QCodeProgram prog;

        public ModelInitializer(IErrorCollect ec, QCodeProgram prog)
        {
            this.ec = ec;
            this.prog = prog;
        }

        public override void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data)
        {
            foreach (var e in data)
                prog.ActionFiles.Add(e.Key, e.Value);
        }

        /// <summary>
        /// The options were already written into the program's action section by the option
        /// setter; the pins and configs are added here.
        /// </summary>
        public override void SetActionIoSection(ActionIoModel data)
        {
            // The builder may hand back the program's own section object. Copying that object into
            // itself would double every config and pin, so that case stops here.
            if (data == prog.AioSection) return;
            prog.AioSection.Configs.AddRange(data.Configs);
            prog.AioSection.Pins.AddRange(data.Pins);
            // Options already present keep the program's value: if the program has key K = a and
            // data has K = b, a stays.
            foreach (var o in data.Options)
            {
                if (!prog.AioSection.Options.ContainsKey(o.Key))
                    prog.AioSection.Options.Add(o.Key, o.Value);
            }
        }

        public override void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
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
            // A value that is neither QCodeBgPath1 nor QCodeBgPath2 is not added anywhere, and no
            // error is reported.
            foreach (var e in data)
            {
                if (e.Value is QCodeBgPath1)
                    prog.Bg1Paths.Add(e.Key, (QCodeBgPath1)e.Value);
                else if (e.Value is QCodeBgPath2)
                    prog.Bg2Paths.Add(e.Key, (QCodeBgPath2)e.Value);
            }
        }

        public override void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data)
        {
            // INPUT_STATE and any id not listed go to the main InputStates; EXP0 to EXP3 pick
            // their own collections.
            var target = prog.InputStates;
            switch (section)
            {
                case SectionId.INPUT_STATE_EXP0: target = prog.Exp0InputStates; break;
                case SectionId.INPUT_STATE_EXP1: target = prog.Exp1InputStates; break;
                case SectionId.INPUT_STATE_EXP2: target = prog.Exp2InputStates; break;
                case SectionId.INPUT_STATE_EXP3: target = prog.Exp3InputStates; break;
            }
            foreach (var e in data)
                target.Add(e.Key, e.Value);
        }

        public override void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data)
        {
            // Same choice as for input states, using the output collections.
            var target = prog.OutputStates;
            switch (section)
            {
                case SectionId.OUTPUT_STATE_EXP0: target = prog.Exp0OutputStates; break;
                case SectionId.OUTPUT_STATE_EXP1: target = prog.Exp1OutputStates; break;
                case SectionId.OUTPUT_STATE_EXP2: target = prog.Exp2OutputStates; break;
                case SectionId.OUTPUT_STATE_EXP3: target = prog.Exp3OutputStates; break;
            }
            foreach (var e in data)
                target.Add(e.Key, e.Value);
        }

        public override void SetIoExpanderSection(IoExpanderModel data)
        {
            // Null, or the program's own object, leaves the section unchanged; otherwise the new
            // model replaces the old one whole, with no merging.
            if (data != null && data != prog.IoExpanderSection)
                prog.IoExpanderSection = data;
        }

        public override void SetIrReceiveSection(QCodeElementCollection<IQCodeIrReceivePath> data)
        {
            foreach (var e in data)
                prog.IrReceivePaths.Add(e.Key, e.Value);
        }

        public override void SetMacroSection(QCodeElementCollection<IQCodePath> data)
        {
            // Each value is cast to QCodeMacro; paths, sentences and subroutines below follow the
            // same pattern with their own types.
            foreach (var e in data)
                prog.Macros.Add(e.Key, (QCodeMacro)e.Value);
        }

        /// <summary>
        /// Only one melody database may be given; a second one is reported at both places and
        /// dropped.
        /// </summary>
        public override void SetMelodyDatabaseSection(IQCodeMdbFile data)
        {
            // The first database wins. A second one is reported twice with SectionRedefined, once
            // at the kept database's location with its file name and once at the new one's. The
            // new one is not stored.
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

        public override void SetWavemarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (var e in data)
                prog.WaveMarkStates.Add(e.Key, e.Value);
        }

        public override void SetPiomarkSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (var e in data)
                prog.PioMarkStates.Add(e.Key, e.Value);
        }

        public override void SetNoteonStateSection(QCodeElementCollection<QCodeMarkState> data)
        {
            // NoteOn states arrive as concrete QCodeMarkState values, unlike the interface values
            // of the other mark-state sections.
            foreach (var e in data)
                prog.NoteOnStates.Add(e.Key, e.Value);
        }

        public override void SetPathSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
                prog.Paths.Add(e.Key, (QCodePath)e.Value);
        }

        /// <summary>
        /// The QIO section: its settings and options join the program's QIO section.
        /// </summary>
        public override void SetQioSection(QioModel section)
        {
            // Null, or the program's own object, is ignored. Otherwise settings are appended and
            // options keep the first value per key. Timer, Location and HwPwmPins are replaced
            // only when the new section sets them.
            if (section == null || section == prog.QioSection) return;
            prog.QioSection.Settings.AddRange(section.Settings);
            foreach (var o in section.Options)
            {
                if (!prog.QioSection.Options.ContainsKey(o.Key))
                    prog.QioSection.Options.Add(o.Key, o.Value);
            }
            if (section.Timer != null) prog.QioSection.Timer = section.Timer;
            if (section.Location != null) prog.QioSection.Location = section.Location;
            if (section.HwPwmPins != null) prog.QioSection.HwPwmPins = section.HwPwmPins;
        }

        public override void SetQioCustomSection(QCodeAsm data)
        {
            // Replaces any earlier value, so the last section given wins; SetSpiFlashSection does
            // the same.
            prog.QioCustom = data;
        }

        public override void SetSentenceSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (var e in data)
                prog.Sentences.Add(e.Key, (QCodeSentence)e.Value);
        }

        public override void SetSpiFlashSection(QCodeSpiFlashFile data)
        {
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

        public override void SetVariableSection(QCodeElementCollection<QCodeVariable> data)
        {
            foreach (var e in data)
                prog.Variables.Add(e.Key, e.Value);
        }

        public override void SetVoiceFileSection(QCodeElementCollection<IQCodeVoiceFile> data)
        {
            foreach (var e in data)
                prog.VoiceFiles.Add(e.Key, e.Value);
        }
    }
}
