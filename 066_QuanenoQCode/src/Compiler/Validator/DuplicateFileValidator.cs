/*
 * Walks the program model and reports each action, tone or voice file that resolves to a file
 * already seen. Validate clears the name map, then runs the nested Visitor, which visits a file
 * node's children first and then hands its name and location to AddAndCheck. AddAndCheck resolves
 * the name through the IFindUserFileService taken from the provider and compares it
 * case-insensitively. The map is instance state that each Validate call starts afresh.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Validator
{
    class DuplicateFileValidator : IModelValidator
    {
        private readonly IServiceProvider provider;
        Dictionary<string, ITextLocation> includeResourceMap = new Dictionary<string, ITextLocation>();
        public DuplicateFileValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void Validate(IErrorCollect ec,IQCodeProgram model)
        {
            // Clearing first keeps names from an earlier program from being reported as duplicates
            // in this one.
            includeResourceMap.Clear();
            var visitor = new Visitor(this,ec);
            model.Accept(visitor);
        }

        private void AddAndCheck(IErrorCollect ec, string filename, ITextLocation loc)
        {
            var service = (IFindUserFileService)provider.GetService(typeof(IFindUserFileService));

            filename = service.FindUserFile(filename);
            // Lowercasing makes the comparison case-insensitive, so "Bgm.wav" and "bgm.wav"
            // collide.
            filename = filename.ToLower();

            ITextLocation prevLoc;
            if(includeResourceMap.TryGetValue(filename,out prevLoc))
            {
                ec.Add(prevLoc, QCodeErrorId.REDEFINED_FILE, filename);
                ec.Add(loc, QCodeErrorId.REDEFINED_FILE, filename);
            }
            // The newest location replaces the old one, so a third copy is reported against the
            // second, and the second copy ends up with two errors.
            includeResourceMap[filename] = loc;
        }

        class Visitor : QCodeModelWalker
        {
            readonly IErrorCollect ec;
            readonly DuplicateFileValidator me;
            public Visitor(DuplicateFileValidator me,IErrorCollect ec)
            {
                this.ec = ec;
                this.me = me;
            }

            public override void VisitActionFile(QCodeActionFile node)
            {
                base.VisitActionFile(node);
                me.AddAndCheck(ec,node.FileName, node.Location);
            }

            public override void VisitToneFile(QCodeToneFile node)
            {
                base.VisitToneFile(node);
                me.AddAndCheck(ec,node.FileName, node.Location);
            }

            public override void VisitVoiceFile(IQCodeVoiceFile node)
            {
                base.VisitVoiceFile(node);
                me.AddAndCheck(ec,node.FileName.Text, node.Location);
            }
        }
    }
}
