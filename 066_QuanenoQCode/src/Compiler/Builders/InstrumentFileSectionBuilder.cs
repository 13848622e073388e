/*
 * Turns each declaration statement of the instrument section into an instrument file keyed by its
 * label, then hands the collection to the initializer. A statement is reported and skipped if it
 * lacks a name or file, reuses a label from the model or the section, or has an unreadable
 * extension. Later statements still build. A .wav extension selects the wav instrument and any
 * other the encoded one; a factor after the file name is set on either.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the instruments of the instrument section: "label = file[, factor]". A .wav file is
    /// encoded by the compiler; an already encoded file (.v5x) takes no factor.
    /// </summary>
    internal class InstrumentFileSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var collection = new QCodeElementCollection<IQCodeInstrumentFile>();
            // Other statement kinds in the section are ignored without an error.
            foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
            {
                buildStatement(context, stmt, collection);
            }
            context.Initializer.SetInstrumentFileSection(collection);
        }

        private void buildStatement(BuildContext context, DeclarationStatement stmt, QCodeElementCollection<IQCodeInstrumentFile> collection)
        {
            var name = stmt.Identifier;
            var file = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
            if (name == null || file == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            // Labels already in the model and those earlier in this section both count, so the
            // first definition wins.
            if (context.Model.CheckLabelExists(name.OriginalText) || collection.ContainsKey(name.OriginalText))
            {
                context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.OriginalText);
                return;
            }

            string extension;
            try
            {
                // Lower-casing makes ".WAV" match ".wav"; a name without an extension gives an
                // empty string and so becomes the encoded kind.
                extension = (Path.GetExtension(file.FileName) ?? string.Empty).ToLower().Trim();
            }
            catch (ArgumentException)
            {
                // Path.GetExtension can throw ArgumentException for invalid path characters; that
                // is reported as a missing file.
                context.AddError(stmt.Location, QCodeErrorId.FILE_NOT_FOUND);
                return;
            }

            QCodeInstrumentFileBase instrument;
            if (extension == ".wav")
            {
                instrument = new QCodeInstrumentWavFile(name.OriginalText, file.FileName);
            }
            else
            {
                // Any other file is taken as encoded; the validator checks its extension.
                instrument = new QCodeInstrumentVnxFile(name.OriginalText, file.FileName);
            }
            instrument.Location = stmt.Location;

            // Only the children after the file name are parameters; a factor is the only one.
            foreach (var item in stmt.Children.SkipWhile(o => o != file).Skip(1))
            {
                // Each factor overwrites the previous one, so with several factors the last is
                // kept.
                var factor = item as TypedToken<VoiceEncodingFactor>;
                if (factor != null)
                {
                    instrument.Factor = factor.Value;
                }
                else if (!(item is Trivia) && !(item is Operator))
                {
                    // Spacing and operators such as commas are allowed between options; anything
                    // else is reported, but the instrument is still added.
                    context.AddError(item.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "unknown option: " + item);
                }
            }
            collection.Add(name.OriginalText, instrument);
        }
    }
}
