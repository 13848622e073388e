/*
 * Turns the statements of file-related sections into model data and hands them to the context's
 * initializer. Each builder takes the first FileNameToken of a statement as its file. A statement
 * without one is reported as PARSE_ERROR and skipped, so the rest of the section is still read.
 * The envelope and assembler builders key their results by label, report a duplicate label as
 * REDEFINED_LABEL and keep the first occurrence. The SPI flash builder passes one file per call,
 * or hands declarations to an option setter. The core builder writes file names onto the model
 * according to the key.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;

    /// <summary>
    /// Builds the envelope files of the section: "label = file", or a bare file named by its own
    /// name.
    /// </summary>
    internal class EnvelopeFilesSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var collection = new QCodeElementCollection<QCodeEnvelopeFile>();
            foreach (var stmt in section.Statements)
            {
                // Only the first file name token counts; any further ones in the statement are
                // ignored.
                var file = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
                if (file == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                var declaration = stmt as DeclarationStatement;
                // A declaration such as "env1 = a.env" gets the label env1. A bare "a.env" is
                // labelled by the file name exactly as FileName holds it.
                var label = declaration != null ? declaration.Identifier.OriginalText : file.FileName;
                // Labels must be unique across the whole model as well as within this section. The
                // second use of a label is reported and dropped.
                if (context.Model.CheckLabelExists(label) || collection.ContainsKey(label))
                {
                    context.AddError(stmt.Location, QCodeErrorId.REDEFINED_LABEL, label);
                    continue;
                }
                collection.Add(label, new QCodeEnvelopeFile { Label = label, FileName = file.FileName, Location = stmt.Location });
            }
            // Called even when nothing was collected, so the initializer always receives a
            // collection, possibly empty.
            context.Initializer.SetEnvlopeFileSection(collection);
        }
    }

    /// <summary>
    /// Records the SPI flash file of the section; with several, the last one. Given an option
    /// setter, a "key = value" statement sets an option and only a bare file names the file.
    /// </summary>
    internal class SpiFlashSectionBuilder : ISectionBuilder
    {
        /// <summary>
        /// Null when the parameterless constructor is used; then declarations name the file like
        /// bare statements.
        /// </summary>
        private readonly IQCodeOptionSetter optionSetter;

        public SpiFlashSectionBuilder() { }

        public SpiFlashSectionBuilder(IQCodeOptionSetter optionSetter)
        {
            this.optionSetter = optionSetter;
        }

        public void Build(BuildContext context, Section section)
        {
            foreach (var stmt in section.Statements)
            {
                var file = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
                if (file == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                var declaration = stmt as DeclarationStatement;
                if (declaration != null && this.optionSetter != null)
                {
                    // Every location is passed separately, so the option setter can report a bad
                    // key, a bad value or a bad statement at the right place.
                    this.optionSetter.SetValue(context.ErrorCollect, declaration.Identifier.Location, file.Location, stmt.Location,
                        declaration.Identifier.OriginalText, file.FileName);
                    continue;
                }
                // SetSpiFlashSection is called once per accepted statement, so with several files
                // the initializer receives each in turn.
                context.Initializer.SetSpiFlashSection(new QCodeSpiFlashFile
                {
                    Label = declaration != null ? declaration.Identifier.OriginalText : file.FileName,
                    FileName = file.FileName,
                    Location = stmt.Location
                });
            }
        }
    }

    /// <summary>
    /// Builds the assembler blocks of the section, "name { lines }", each line kept as written.
    /// </summary>
    internal class AsmSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var collection = new QCodeElementCollection<QCodeAsm>();
            foreach (var stmt in section.Statements)
            {
                // The name is the first token that is not raw text. Every RawTextToken counts as
                // one line of the block, in statement order.
                var name = stmt.Children.OfType<IToken>().FirstOrDefault(o => !(o is RawTextToken));
                if (name == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                var asm = new QCodeAsm { Name = name.OriginalText, Location = stmt.Location };
                foreach (var line in stmt.Children.OfType<RawTextToken>())
                {
                    asm.Lines.Add(new QCodeAsmLine { OriginalText = line.OriginalText, Location = line.Location });
                }
                // Lines are gathered before the duplicate check. A block with a duplicate name is
                // reported at its name token and dropped with its lines.
                if (context.Model.CheckLabelExists(asm.Name) || collection.ContainsKey(asm.Name))
                {
                    context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, asm.Name);
                    continue;
                }
                collection.Add(asm.Name, asm);
            }
            context.Initializer.SetAsmSection(collection);
        }
    }

    /// <summary>
    /// Sets the core files ("main = file", "ram = file", and call, command, decoder, function) on
    /// a program that takes them; a key naming none of them is reported.
    /// </summary>
    internal class CoreSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            // Null when the model does not implement ICoreFileModel; keys are then only checked,
            // not stored.
            var model = context.Model as ICoreFileModel;
            // Only declarations are read; any other statement in the section is skipped without an
            // error.
            foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
            {
                var file = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
                if (file == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                var key = stmt.Identifier.OriginalText;
                if (!this.set(model, key, file.FileName, stmt.Location))
                {
                    context.AddError(stmt.Identifier.Location, QCodeErrorId.CONFIG_UNKNOWN_OPTION, key);
                }
            }
        }

        private bool set(ICoreFileModel model, string key, string fileName, Quaneno.Core.ITextLocation location)
        {
            // This is a case-insensitive substring test rather than an equality test, so
            // "MainFile" matches main. Checks run in the order below, so a key containing both
            // "ram" and "call" sets the call file.
            Func<string, bool> named = o => key.IndexOf(o, StringComparison.OrdinalIgnoreCase) >= 0;
            if (model == null)
            {
                // Without a core model, a known key returns true, so it raises no error but its
                // file is discarded.
                return new[] { "call", "command", "decoder", "function", "main", "ram" }.Any(named);
            }
            if (named("call")) { model.CoreCallFileName = fileName; model.CoreCallLocation = location; }
            else if (named("command")) { model.CoreCommandFileName = fileName; model.CoreCommandLocation = location; }
            else if (named("decoder")) { model.CoreDecoderFileName = fileName; model.CoreDecoderLocation = location; }
            else if (named("function")) { model.CoreFunctionFileName = fileName; model.CoreFunctionLocation = location; }
            else if (named("main")) { model.CoreMainFileName = fileName; model.CoreMainLocation = location; }
            else if (named("ram")) { model.CoreRamFileName = fileName; model.CoreRamLocation = location; }
            else return false;
            return true;
        }
    }
}
