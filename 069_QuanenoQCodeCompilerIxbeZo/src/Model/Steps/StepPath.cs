/*
 * Models a step that names a foreground path and hands control to it. validate reports an error
 * when the name is not among the foreground paths or names a path whose type is not NORMAL.
 * calcRefCount adds a reference to that path when it exists. codegen emits instructions chosen by
 * the thread the step runs in, all targeting the path's formatted label.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepPath : Step, INY4plusStep
    {
        public StepPath() : base() { this.Type = StepType.PATH; }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            // Errors are added to the collector rather than thrown, so one bad step does not stop
            // validation of the rest.
            IErrorCollect errColl = provider.GetService<IErrorCollect>();
            IPathService pathSvr = provider.GetService<IPathService>();
            // The lookup always uses ThreadType.FG, whichever thread this step itself belongs to.
            if (pathSvr.Exists(this.Name, ThreadType.FG) == false)
            {
                errColl.Add(this.Location, QCodeErrorId.PathNotExists, this.Name);
            }
            else
            {
                QCodePath p;
                p = pathSvr.Get(Name, ThreadType.FG) as QCodePath;
                // Only a normal sequence may be run from this step (a special one such as Wakeup
                // may not); a name that is not found gets PathNotExists instead.
                if (p.Type != PathType.NORMAL)
                    errColl.Add(this.Location, QCodeErrorId.IsLocalPath);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // Base counting runs first; a missing path adds no count here, since validate already
            // reports it.
            base.calcRefCount(provider);

            IPathService pathSvr = provider.GetService<IPathService>();
            if (pathSvr.Exists(this.Name, ThreadType.FG))
            {
                ((QCodePath)(pathSvr.Get(Name, ThreadType.FG))).AddRefCount(provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();

            // A foreground step emits only M_QCI_FGJump to the label, with nothing after it.
            if (this.IsFg)
            {
                codes.AddCode(new NyasmCommand("M_QCI_FGJump",
                    new INyasmExpression[] {CodegenHelper.AsExpression(  RenderFormat.FormatPathLabel(Name)) }));
            }
            else if(this.IsBg1)
            {
                codes.AddCode(new NyasmCommand("M_QCI_FGPlay",
                    new INyasmExpression[] { CodegenHelper.AsExpression(  RenderFormat.FormatPathLabel(Name))}));

                codes.AddCode(new NyasmCommand("M_QCI_End",
                    new INyasmExpression[] { FirmwareApi.BG1 }));
            }
            else if (this.IsBg2)
            {
                codes.AddCode(new NyasmCommand(
                    "M_QCI_FGPlay",
                    new INyasmExpression[] { CodegenHelper.AsExpression(  RenderFormat.FormatPathLabel(Name)) }));

                codes.AddCode(new NyasmCommand("M_QCI_End", new INyasmExpression[] { FirmwareApi.BG2 }));
            }

            // If none of the three thread flags is set, the collection is returned empty.
            return codes ;
        }
    }

}
