/*
 * Handles a step that sends control to a named foreground path. On NY2 chips it records whether
 * that path is entered from an interrupt or from normal flow. It reports a path that is undefined
 * or not of type NORMAL, adds a reference to the path, and emits either a jump or a play-then-end
 * sequence depending on the context.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepPath : Step
    {
        public StepPath()
        {
            Type = StepType.PATH;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var psrv = provider.GetService<IPathService>();
            // Usage is recorded only when the target path exists and neither background flag is
            // set.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY2 && psrv.ContainsFgPath(Name) && !IsBg1 && !IsBg2)
            {
                QCodePath qCodePath = psrv.GetFgPath(Name);
                // This tests the name of the enclosing FgPath, not the target's name. Case and
                // surrounding spaces are ignored, so " Interrupt " also counts.
                if ("interrupt".Equals(FgPath.Name.ToLower().Trim()))
                {
                    qCodePath.UsedInInterrupt = true;
                }
                else
                {
                    qCodePath.UsedNormally = true;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var psrv = provider.GetService<IPathService>();
            if (!psrv.ContainsFgPath(Name))
            {
                ec.Add(Location, QCodeErrorId.P_UNDEFINED_PATH, Name);
                // Returning here keeps GetFgPath below from being reached for an undefined name.
                return;
            }
            var qCodePath = psrv.GetFgPath(Name);
            if (qCodePath.Type != PathType.NORMAL)
            {
                ec.Add(Location, QCodeErrorId.PATH_NAME_BG);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            provider.GetService<IPathService>().AddRefCount(Name, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var cg = new NyasmCodeCollection();

            // If none of IsFg, IsBg1 and IsBg2 is set, an empty collection is returned.
            if (IsFg)
            {
                cg.AddCode(new NyasmCommand("M_QCI_FgJump", new NyasmIdentifierExpression(RenderFormat.FormatPathLabel(Name))));
            }
            else if (IsBg1)
            {
                cg.AddCode(new NyasmCommand("M_QCI_FgPlay", new NyasmIdentifierExpression(RenderFormat.FormatPathLabel(Name))));
                // In a background context the path is played and then followed by M_QCI_End with
                // the matching BG1 or BG2 argument.
                cg.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
            }
            else if (IsBg2)
            {
                cg.AddCode(new NyasmCommand("M_QCI_FgPlay", new NyasmIdentifierExpression(RenderFormat.FormatPathLabel(Name))));
                cg.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
            }
            return cg;
        }
    }
}
