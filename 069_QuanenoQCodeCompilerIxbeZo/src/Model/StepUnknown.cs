/*
 * Stands in for a step that is known only by its name, and turns it into a concrete step once the
 * services that know the program's names are available. Resolve lowercases the name and asks a
 * fixed series of name services in turn. The first service that recognises it decides which
 * concrete step is built; that step is kept in targetStep and its Type is copied. The remaining
 * overrides hand their work to that target. Resolve must therefore run first: if nothing was
 * found, validate reports an error and codegen throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    ///     ステップの名前しかわからないテキストから作る中間段階
    ///     QCodeパース処理中のValidateで解析しなおしたりだのする。
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1401:FieldsMustBePrivate",
        Justification = "Reviewed. Suppression is OK here.")]
    internal class StepUnknown : Step, INY4plusStep
    {
        /// <summary>
        /// Null until Resolve finds a match, and stays null if no service recognises the name.
        /// </summary>
        private Step targetStep;

        public StepUnknown()
        {
            // Starts as UNKNOWN and is replaced by the target's type when Resolve succeeds.
            Type = StepType.UNKNOWN;
        }

        public Step TargetStep
        {
            get { return this.targetStep; }
        }
        
        public bool SupportsNY4plus
        {
            get{
                // Always true, whatever step the name resolves to.
                return true;
            }
        }
        public override QCodeMacro Macro
        {
            get
            {
                // An unresolved step falls back to the base macro.
                if (targetStep != null)
                {
                    return targetStep.Macro;
                }
                return base.Macro;
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // 特定されている場合、そのステップに任せる。
            if (targetStep != null)
            {
                // An unresolved step adds no references.
                targetStep.calcRefCount(provider);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect err = provider.GetService<IErrorCollect>();
            // Reports the name exactly as written, not lowercased, and skips any further
            // validation.
            if (targetStep == null)
            {
                err.Add(Location, QCodeErrorId.ClauseNameLocalizationFailed, Name);
                return;
            }
            // The target got ParentPath when Resolve created it. It is copied again here so that a
            // parent path assigned after Resolve is still seen; collectInformation and codegen do
            // the same.
            targetStep.ParentPath = this.ParentPath;
            targetStep.validate(provider);
        }
        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The visitor sees this placeholder first and then, if one was found, the concrete
            // step.
            base.Accept(visitor);
            if (targetStep != null)
            {
                targetStep.Accept(visitor);
            }
        }

        /// <summary>
        /// このステップの解決
        /// 種々のサービスから、この名前ステップがどのように解釈されるかを探して、適切なステップを演出する。
        /// </summary>
        /// <param name="provider"></param>
        public void Resolve(IServiceProvider provider)
        {
            IInputStateService isss = provider.GetService<IInputStateService>();
            IOutputStateService osss = provider.GetService<IOutputStateService>();
            IAsmService aserv = provider.GetService<IAsmService>();
            ISubroutineService subserv = provider.GetService<ISubroutineService>();
            IMacroService mserv = provider.GetService<IMacroService>();
            ISentenceService sserv = provider.GetService<ISentenceService>();
            IPathService pserv = provider.GetService<IPathService>();
            IActionMarkStateService amss = provider.GetService<IActionMarkStateService>();
            IMelodyMarkStateService mmss = provider.GetService<IMelodyMarkStateService>();
            IWavMarkService wmss = provider.GetService<IWavMarkService>();
            IPioMarkService pmss = provider.GetService<IPioMarkService>();
            INoteOnStateService notesss = provider.GetService<INoteOnStateService>();
            ILabelService labs = provider.GetService<ILabelService>();
            IVoiceFileService vvs = provider.GetService<IVoiceFileService>();
            IIoExpanderInputStateService iiss = provider.GetService<IIoExpanderInputStateService>();
            IIoExpanderOutputStateService ioss = provider.GetService<IIoExpanderOutputStateService>();
            // Lookups use the lowercased name, so "Foo" and "foo" resolve alike, and every created
            // step carries the lowercase form.
            string targetName = Name.ToLower();

            // The order of these checks sets priority, and the first service that knows the name
            // wins. For example, a name that is both an input state and a subroutine becomes
            // StepChangeInputState. Expander output states are checked before expander input
            // states, which is the reverse of the plain states.
            if (isss.Exists(targetName))
            {
                targetStep = new StepChangeInputState { StateName = targetName, ParentPath = ParentPath, Location = this.Location};
            }
            else if (osss.Exists(targetName))
            {
                targetStep = new StepChangeOutputState { StateName = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (ioss.Exists(targetName))
            {
                // The expander id comes from the same service that recognised the name.
                targetStep = new StepChangeExpOutputState { StateName = targetName, ParentPath = ParentPath, Location = this.Location, ExpId = ioss.FetchExpanderId(targetName) };
            }
            else if (iiss.Exists(targetName))
            {
                targetStep = new StepChangeExpInputState { StateName = targetName, ParentPath = ParentPath, Location = this.Location, ExpId = iiss.FetchExpanderId(targetName)  };
            }
            else if (aserv.Exists(targetName))
            {
                targetStep = new StepAsm { Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (subserv.Exists(targetName))
            {
                targetStep = new StepSubroutine { Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (mserv.Exists(targetName))
            {
                targetStep = new StepMacro { Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (sserv.Exists(targetName))
            {
                targetStep = new StepSystemFunctionPlayS { SentenceName = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (pserv.Exists(targetName, ThreadType.FG))
            {
                targetStep = new StepPath { Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else  if (pserv.Exists(targetName, ThreadType.BG1) || pserv.Exists(targetName, ThreadType.BG2))
            {
                targetStep = new StepBgPath{ Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (amss.Exists(targetName))
            {
                targetStep = new StepChangeActionmarkState{ Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (mmss.Exists(targetName))
            {
                targetStep = new StepChangeMelodymarkState() { Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (wmss.Contains(targetName))
            {
                targetStep = new StepChangeWavemarkState(){ Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (pmss.Exists(targetName))
            {
                targetStep = new StepPwmioMarkStateChange(){ Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (notesss.Exists(targetName))
            {
                targetStep = new StepChangeNoteOnState() { Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (labs.Exists(targetName))
            {
                targetStep = new StepSystemFunctionJumpLabel{ Name = targetName, ParentPath = ParentPath, Location = this.Location };
            }
            else if (vvs.Exists(targetName))
            {
                string label = vvs.Get(targetName).Label;
            }
            // Type changes only on a match; otherwise it stays UNKNOWN, the value validate reports
            // on.
            if (targetStep != null)
            {
                Type = targetStep.Type;
            }

        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            if (targetStep != null)
            {
                // Refreshes the parent path before the target collects information that may depend
                // on it.
                this.targetStep.ParentPath = this.ParentPath;
                targetStep.collectInformation(serviceProvider);
            }

        }
        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // Code cannot be generated for a name that no service recognised.
            if (targetStep == null)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            this.targetStep.ParentPath = this.ParentPath;
            return targetStep.codegen(serviceProvider);
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // False when unresolved or when the target has no usage restriction; otherwise the
            // target decides.
            return targetStep != null && targetStep is IUsageRestrictedStep && ((IUsageRestrictedStep)targetStep).IsForbiddenIn(path, provider);
        }
    }
}
