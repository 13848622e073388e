/*
 * Generates a step that writes a tag number and a result operand into the tag input buffer through
 * one firmware command. collectInformation registers both operands with the operand service.
 * validate first requires the tag feature to be enabled, then checks the tag-group option and the
 * operand types and sizes. codegen expands both operands into parameters and adds a direct or
 * indirect flag chosen by the tag operand's type.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    /// T タグ　Input　TagNo:0～(TagGroupNum-1) , IDm:0～15 を　タグ入力バッファへ代入
    /// </summary>
    internal class StepQfidTagInput : Step
    {
        /// <summary>
        /// タグ[0～(TagGroupNum-1)]
        /// </summary>
        public Operand Tag { get; set; }
        /// <summary>
        /// IDm[0～15]
        /// </summary>
        public Operand Result { get; set; }

        /// <summary>
        /// The null checks let an operand be left out here. validate and codegen, however, pass
        /// both operands on without checking for null.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var oprandSvc = provider.GetService<IOperandService>();
            if (Tag != null)
            {
                oprandSvc.FindOperand(Tag);
            }

            if (Result != null)
            {
                oprandSvc.FindOperand(Result);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var qfidSvc = serviceProvider.GetService<IQfidService>();
            var errSvc = serviceProvider.GetService<IErrorCollect>();
            // When the feature is off, one error is recorded and the method returns at once. The
            // operand and range checks are skipped, so only that single error appears.
            if (!qfidSvc.Enable)
            {
                errSvc.Add(Location, QCodeErrorId.QfidNotTransition, OptionId.Qfid.QcText());
                return;
            }
            // A disabled tag-group input adds an error but does not stop the method, so the
            // operand checks still run.
            if (!qfidSvc.TagGroupInput)
            {
                errSvc.Add(Location, QCodeErrorId.QfidTagGroupNotEnable);
            }

            var operandSvc = serviceProvider.GetService<IOperandService>();
            operandSvc.ValidateOperand(serviceProvider, Tag);
            operandSvc.ValidateOperand(serviceProvider, Result);

            // The tag must be either an immediate within 0 to TagGroupNum, or an indirect operand.
            // Both choices are limited to 4 bits by BitsMax(4).
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Imm).Range(0, qfidSvc.TagGroupNum, "")
                 .Or().OfType(SymbolType.Idir)
                 .BitsMax(4), Tag)
                .PopulateTo(errSvc);

            // The result accepts only an indirect operand of at most 4 bits. An immediate is
            // rejected.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Idir)
                .BitsMax(4), Result)
                .PopulateTo(errSvc);

        }

        /// <summary>
        /// Parameter order is fixed: first the tag parameters, then the result parameters, then the
        /// addressing flag.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var parameters = new List<INyasmExpression>();
            parameters.AddRange(OperandHelper.ToParameters(Tag, provider, false));
            parameters.AddRange(OperandHelper.ToParameters(Result, provider, false));
            // An immediate tag selects the direct flag. Any other tag type, in practice the
            // indirect form that validate allows, selects the indirect flag.
            parameters.Add(Tag.Type == SymbolType.Imm ? FirmwareApi.Direct : FirmwareApi.Indirect);
            return new NyasmCommand("M_QCI_QFIDTagInput", parameters.ToArray());
        }
    }
}
