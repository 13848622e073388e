/*
 * Models two conditional pause steps. PauseT emits the PauseT_E_Label body and the false path,
 * sets hasPauseT in the program configuration, and is valid only on the NX20480 chip group. PauseV
 * emits PauseV_E_Label whose operand depends on the chip: none on BarLow2 or NX20480, otherwise a
 * channel defaulting to 4; validation rejects a written channel on those chips and otherwise
 * limits it to Ch0 to Ch3.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepConditionalPauseT : StepConditionalBase
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(codegenBody(provider, "PauseT_E_Label", false))
                .AddCode(codegenFalsePath(provider));
        }
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig info = provider.GetService<IProgramConfig>();
            base.collectInformation(provider);
            info.hasPauseT = true;
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            IOptionService options = provider.GetService<IOptionService>();
            // The test runs opposite to PauseM's: every chip group except NX20480 is reported.
            if (options.ChipGroup != ChipGroup.NX20480) ec.Add(Location, QCodeErrorId.NoSuchInstructionWithChipX, "@pauset");
        }
    }
    class StepConditionalPauseV : StepConditionalBase, IUsageRestrictedStep
    {
        public Operand Channel { get; set; }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            NyasmCodeCollection col = new NyasmCodeCollection();
            // The chip test matches the one in validate, so a channel written on these chips has
            // already been reported there and is not emitted here.
            if (options.ChipFamily == Quaneno.Core.ChipFamily.BarLow2 || options.ChipGroup == ChipGroup.NX20480)
            {
                col.AddCode(codegenBody(provider, "PauseV_E_Label", false));
                
            }
            else
            {
                // A missing channel gives operand 4, which lies outside the 0 to 3 range checked
                // in validate but never meets that check, since it only runs on a written channel.
                col.AddCode(codegenBody(provider, "PauseV_E_Label", false, Channel == null ? CodegenHelper.AsExpression(4) : CodegenHelper.AsExpression(Channel.NumberValue)));
            }
            return col.AddCode(codegenFalsePath(provider));
        }
        public override void collectInformation(IServiceProvider provider)
        {
        }
        protected override IEnumerable<PathType> ForbiddenPaths => new[] { PathType.Action, PathType.Picture };
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            IOptionService options = provider.GetService<IOptionService>();
            if (Channel != null)
            {
                if (options.ChipFamily == Quaneno.Core.ChipFamily.BarLow2 || options.ChipGroup == ChipGroup.NX20480)
                {
                    ec.Add(Location, QCodeErrorId.NoParameterOnChipFamily_Family);
                    return;
                }
            }
            if (Channel != null)
            {
                Validators.ParameterRules
                    .IsChannel((new[] { 0, 1, 2, 3 }), @"Ch0 ~ Ch3")
                    .Apply(Channel).PopulateTo(ec);
            }
        }
    }
}
