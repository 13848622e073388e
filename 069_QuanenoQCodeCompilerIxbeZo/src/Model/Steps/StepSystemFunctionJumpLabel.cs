/*
 * Turns a jump to a named label into Nyasm code. The code depends on which path class owns the
 * label and whether this step runs in FG, BG1 or BG2. A jump within the same path becomes one Jump
 * command. A jump into another path becomes that path's Play command, followed by M_QCI_End for
 * the current one.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionJumpLabel : StepSystemFunction, INY4plusStep
    {
		public bool SupportsNY4plus
		{
			get { return true; }
		}

		public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errorService = provider.GetService<IErrorCollect>();

            // Name is lowercased before the lookup. StepSystemFunctionLabel lowercases its Label
            // on assignment, so letter case in the source does not matter.
            if (!provider.GetService<ILabelService>()
                .Exists(this.Name.ToLower()))
			errorService.Add(this.Location, QCodeErrorId.LabelIsNotExists, this.Name);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The label is fetched with the same lowercased key that validate checked.
            var label = provider.GetService<ILabelService>()
                .Get(this.Name.ToLower());

            // The collection starts empty. If ParentPath is none of the three path classes, or
            // none of IsFg, IsBg1 and IsBg2 holds, the empty collection is returned.
            var code = new NyasmCodeCollection();

            // For a label in QCodePath, FG jumps with M_QCI_FGJump. BG1 or BG2 instead start it
            // with M_QCI_FGPlay, then end their own path with FirmwareApi.BG1 or BG2.
            if (label.ParentPath is Quaneno.QCode.Compiler.IxbeZo.Model.Paths.QCodePath)
            {
                // Every operand is RenderFormat.LABEL_PREFIX plus the lowercased Name. This is the
                // same text StepSystemFunctionLabel emits as its NyasmLabel, so a step named Loop
                // targets the prefix followed by loop.
                if (IsFg)
                    code.AddCode(
                        new NyasmCommand("M_QCI_FGJump",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()));
                else if (IsBg1)
                    code.AddCode(
                        new NyasmCommand("M_QCI_FGPlay",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()))
                        .AddCode(
                            new NyasmCommand("M_QCI_End",
                                             FirmwareApi.BG1));
                else if (IsBg2)
                    code.AddCode(
                        new NyasmCommand("M_QCI_FGPlay",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()))
                        .AddCode(
                            new NyasmCommand("M_QCI_End",
                                             FirmwareApi.BG2));
            }
            else if (label.ParentPath is Quaneno.QCode.Compiler.IxbeZo.Model.Paths.QCodeBgPath1)
            {
                // For a label in QCodeBgPath1, only BG1 uses M_QCI_BG1Jump. From FG the code is
                // M_QCI_BG1Play then M_QCI_End with FirmwareApi.FG. From BG2 it is the same Play,
                // then End with BG2.
                if (IsFg)
                    code.AddCode(
                        new NyasmCommand("M_QCI_BG1Play",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()))
                        .AddCode(
                            new NyasmCommand("M_QCI_End",
                                             FirmwareApi.FG));
                else if (IsBg1)
                    code.AddCode(
                        new NyasmCommand("M_QCI_BG1Jump",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()));
                else if (IsBg2)
                    code.AddCode(
                        new NyasmCommand("M_QCI_BG1Play",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()))
                        .AddCode(
                            new NyasmCommand("M_QCI_End",
                                             FirmwareApi.BG2));
            }
            else if (label.ParentPath is Quaneno.QCode.Compiler.IxbeZo.Model.Paths.QCodeBgPath2)
            {
                // For a label in QCodeBgPath2, this mirrors the cases above. M_QCI_BG2Jump is used
                // only when this step is in BG2. Otherwise BG2Play is followed by End of FG or
                // BG1.
                if (IsFg)
                    code.AddCode(
                        new NyasmCommand("M_QCI_BG2Play",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()))
                        .AddCode(
                            new NyasmCommand("M_QCI_End",
                                             FirmwareApi.FG));
                else if (IsBg1)
                    code.AddCode(
                        new NyasmCommand("M_QCI_BG2Play",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()))
                        .AddCode(
                            new NyasmCommand("M_QCI_End",
                                             FirmwareApi.BG1));
                else if (IsBg2)
                    code.AddCode(
                        new NyasmCommand("M_QCI_BG2Jump",
                                         (RenderFormat.LABEL_PREFIX + this.Name.ToLower()).AsExpression()));
            }


            // The result holds zero, one or two commands. It holds two only when the target path
            // differs from the current one.
            return code;
        }
    }
}
