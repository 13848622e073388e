/*
 * Transfers control to a named foreground path. validate requires the name to be a known
 * foreground path and rejects "ir_rx". calcRefCount adds one reference to the name, and codegen
 * emits an unconditional XJMP to the path's label. collectInformation marks the path's usage only
 * on the NY1BT_32 chip family.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.Md2FileConverter;
using Quaneno.Action;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepPath : Step
    {
        public StepPath()
        {
            this.IsSystemPath = false;
            this.Type = StepType.TYPE_PATH;
        }

        public bool IsSystemPath { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IOptionService serviceOpt = provider.GetService<IOptionService>();
            IPathService servicePath = provider.GetService<IPathService>();
            // StepConditionalBase marks path usage only on other chip families, so the two step
            // kinds split this work by family.
            if (serviceOpt.ChipFamily == ChipFamily.FAMILY_NY1BT_32 && servicePath.ContainsFgPath(Name))
            {
                if (IsBg == false)
                {
                    QCodePath path = servicePath.GetFgPath(Name);
                    // FgPath is read without a null check here. The name counts as the interrupt
                    // path regardless of case and surrounding spaces.
                    if ("interrupt".Equals(FgPath.Name.ToLower().Trim()))
                    {
                        path.UsedInInterrupt = true;
                    }
                    else
                    {
                        path.UsedNormally = true;
                    }
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService servicePath = provider.GetService<IPathService>();
            // Only foreground paths are accepted. Background paths, labels and macros all give
            // error 490 here.
            if (!servicePath.ContainsFgPath(this.Name))
            {
                ec.Add(this.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_490, this.Name);
            }
            if (string.Compare("ir_rx", this.Name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                ec.Add(this.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_627, "ir_rx");
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            IPathService servicePath = provider.GetService<IPathService>();
            servicePath.AddRefCount(Name, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The label is built the same way as foreground targets in StepConditionalBase, so
            // both kinds of step jump to the same place.
            return new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(Quaneno.QCode.Compiler.RenderFormat.FormatPathLabel(Name)));
        }
    }
}
