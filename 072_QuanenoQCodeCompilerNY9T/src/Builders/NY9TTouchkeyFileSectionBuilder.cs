/*
 * Lets the shared touchkey-file section builder create NY9T touchkey files, taking the file name
 * and location from a file-name token.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class NY9TTouchkeyFileSectionBuilder : Quaneno.QCode.Compiler.Builders.TouchKeyFileSectionBuilder
    {
        protected override QCodeTouchkeyFile CreateFile(IElement element)
        {
            // Any other element yields null, which ModelInitializer.SetTouchkeyFileSection then
            // ignores.
            if(!(element is FileNameToken)) return null;
            return new NY9TQCodeTouchkeyFile(){
                FileName = (element as FileNameToken).FileName,
                Location = element.Location
            };
        }
    }
}
