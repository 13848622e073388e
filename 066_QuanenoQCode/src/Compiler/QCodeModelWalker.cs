using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Walks the program model: a path or macro visits its steps in order. The other nodes have no
    /// children here; subclasses override what they look at.
    /// </summary>
    internal class QCodeModelWalker : IQCodeModelVisitor
    {
        public virtual void VisitActionFile(QCodeActionFile node)
        {
        }

        public virtual void VisitPath(IQCodePath path)
        {
            foreach (var step in path.Steps)
            {
                step.Accept(this);
            }
        }

        public virtual void VisitMacro(IQCodePath macro)
        {
            foreach (var step in macro.Steps)
            {
                step.Accept(this);
            }
        }

        public virtual void VisitStep(IQCodeStep step)
        {
        }

        public virtual void VisitStepProperty(IStepProperty property)
        {
        }

        public virtual void VisitToneFile(QCodeToneFile node)
        {
        }

        public virtual void VisitVoiceFile(IQCodeVoiceFile node)
        {
        }
    }
}
