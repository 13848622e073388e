/*
 * Models a step that refers to a named path, checked against the foreground paths held by
 * IPathService. validate reports PATH_NOT_FOUND when no foreground path has this Name, otherwise
 * PATH_ON_FG if the service gives it a non-foreground thread type. calcRefCount adds a reference
 * to that path, and codegen emits Nyasm commands chosen by the step's own thread.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// path step in QCode-NY6
    /// </summary>
    class StepPath : Step
    {
        public StepPath()
            : base() {
            // Every instance is marked as a PATH step.
            Type = StepType.PATH;
        }
        public override void collectInformation(IServiceProvider provider)
        {
            // Do Nothing
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService ps = provider.GetService<IPathService>();
            if (!ps.Exists(Name, ThreadType.FG)) {
                ec.Add(Location, QCodeErrorId.PATH_NOT_FOUND, new object[] { Name });
                // Returning here keeps a missing path to one error, so the thread-type check never
                // runs on an unknown name.
                return;
            }
            ThreadType thread;
            if (ps.TryGetThreadType(Name, out thread) && thread != ThreadType.FG) {
                ec.Add(Location, QCodeErrorId.PATH_ON_FG);
            }
        }
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            IPathService ps = provider.GetService<IPathService>();
            // path
            if (ps.Exists(Name, ThreadType.FG))
                ((QCodePath)ps.Get(Name, ThreadType.FG)).AddRefCount(provider);
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection ret = new NyasmCodeCollection();
            // A foreground step emits only an M_QCI_FgJump to the path's label.
            if (IsFg)
            {
                ret.AddCode(new NyasmCommand("M_QCI_FgJump",
                    CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(Name))));
            }
            else if (IsBg1)
            {
                // A background step emits M_QCI_FGPlay with the label, then M_QCI_End naming its
                // own thread.
                ret.AddCode(new NyasmCommand("M_QCI_FGPlay",
                    CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(Name))));
                ret.AddCode(new NyasmCommand("M_QCI_End",
                    FirmwareApi.BG1));
            }
            else if (IsBg2)
            {
                ret.AddCode(new NyasmCommand("M_QCI_FGPlay",
                    CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(Name))));
                ret.AddCode(new NyasmCommand("M_QCI_End",
                    FirmwareApi.BG2));
            }
            // When none of IsFg, IsBg1 or IsBg2 holds, the collection is returned empty.
            return ret;
        }
    }
}
