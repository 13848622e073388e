/*
 * Renames the second identifier of each voice_file entry in action file sections using a supplied
 * mapping. The identifier is lowercased before the lookup, and names with no mapping are left
 * unchanged. Only action file sections are visited.
 */
using System;
using System.Collections.Generic;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime.Tree;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class ReplaceActionFileTransform : SyntaxTransformRule
    {
        /// <summary>
        /// Maps a lowercased name to its replacement. The replacement is inserted exactly as
        /// stored.
        /// </summary>
        private SortedDictionary<string, string> fileMapping;

        public ReplaceActionFileTransform(SortedDictionary<string, string> fileMapping)
        {
            this.fileMapping = fileMapping;
        }

        public override void EnterAction_file_section([NotNull] Quaneno.QCode.Syntax.Parser.QCodeParser.Action_file_sectionContext context)
        {
            var fileContexts = context.voice_file();
            foreach (var fileCxt in fileContexts)
            {
                modifySingleFile(fileCxt);
            }
        }

        private void modifySingleFile(Quaneno.QCode.Syntax.Parser.QCodeParser.Voice_fileContext contex)
        {
            // ID(1) is the entry's second identifier. ID(0) is never renamed.
            var melodyFileName = contex.ID(1).GetText();
            
            string newMelodyName;
            // A key containing upper-case letters never matches, because the lookup always uses
            // the lowercased name.
            if (fileMapping.TryGetValue(melodyFileName.ToLower(), out newMelodyName))
            {
                Rewriter.Replace(contex.ID(1).Symbol, newMelodyName);
            }

        }

    }
}
