/*
 * Models a step that starts or jumps to a named background path. It picks the firmware macro from
 * two facts: the thread the current step runs in (foreground, BG1 or BG2) and the background
 * thread the path service has the target registered under. calcRefCount increments the target
 * path's reference count, looking in BG1 first and in BG2 only when BG1 has no such name.
 * collectInformation and validate do nothing. ForbiddenInPaths hands the base class nine
 * countdown, stopwatch and delay path types.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using System;
using System.Collections.Generic;
using CG = Quaneno.QCode.Compiler.IxbeZo.CodeGen.IxbeZoCodegenHelper;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepBgPath : Step, INY4plusStep
    {
        public StepBgPath()
        { Type = StepType.BG_PATH; }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            bool usedInBg1 = pathService.Exists(this.Name, ThreadType.BG1);
            bool usedInBg2 = pathService.Exists(this.Name, ThreadType.BG2);
            var code = new NyasmCodeCollection();
            // From the foreground, a BG1 target is started with BG1Play and otherwise a BG2 target
            // with BG2Play. A name found in both threads is treated as BG1.
            if (IsFg)
            {
                if (usedInBg1)
                {
                    code.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))));
                }
                else if (usedInBg2)
                {
                    code.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))));
                }
            }
            else if (IsBg1)
            {
                // When the target is in the same thread, a BG1 step uses a jump. When it is in
                // BG2, the code starts it there with BG2Play and then adds an End command carrying
                // BG1.
                if (usedInBg1)
                {
                    code.AddCode(new NyasmCommand("M_QCI_BG1Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))));
                }
                else if (usedInBg2)
                {
                    code.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))));
                    code.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
                }
            }
            else if (IsBg2)
            {
                if (usedInBg2)
                {
                    code.AddCode(new NyasmCommand("M_QCI_BG2Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))));
                }
                else if (usedInBg1)
                {
                    code.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))));
                    code.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
                }
            }
            // The collection is empty when the target is not found in either thread, or when the
            // step is in none of the three threads.
            return code;
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {

        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // The base behaviour runs first, then the target path's count is added.
            base.calcRefCount(provider);
            var pathservice = provider.GetService<IPathService>();
            if (pathservice.Exists(Name, ThreadType.BG1))
            {
                // The cast assumes a BG1 lookup yields a QCodeBgPath1; any other type would throw
                // InvalidCastException.
                var path = (QCodeBgPath1)pathservice.Get(Name, ThreadType.BG1);
                path.AddRefCount(provider);
            }
            else if (pathservice.Exists(Name, ThreadType.BG2))
            {
                var path = (QCodeBgPath2)pathservice.Get(Name, ThreadType.BG2);
                path.AddRefCount(provider);
            }
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>()
                {
                    PathType.BG_PATH_COUNTDOWN,
                    PathType.BG_PATH_COUNTDOWN_ONCE,
                    PathType.BG_PATH_STOPWATCH,
                    PathType.BG_PATH_STOPWATCH_ONCE,
                    PathType.FG_MACRO_COUNTDOWN,
                    PathType.FG_MACRO_COUNTDOWN_ONCE,
                    PathType.FG_MACRO_STOPWATCH,
                    PathType.FG_MACRO_STOPWATCH_ONCE,
                    PathType.FG_MACRO_DELAY,
                };
            }
        }
    }
}
