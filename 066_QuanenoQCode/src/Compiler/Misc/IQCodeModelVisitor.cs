/*
 * Visitor over the QCode model, with one method each for action, tone and voice files, paths,
 * macros, steps and step properties; macros are typed as IQCodePath.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeModelVisitor
    {
        void VisitActionFile(QCodeActionFile node);
        void VisitPath(IQCodePath path);
        void VisitMacro(IQCodePath macro);
        void VisitStep(IQCodeStep step);
        void VisitStepProperty(IStepProperty property);
        void VisitToneFile(QCodeToneFile node);
        void VisitVoiceFile(IQCodeVoiceFile node);
    }
}
