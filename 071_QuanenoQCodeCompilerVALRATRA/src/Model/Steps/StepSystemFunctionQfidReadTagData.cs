/*
 * Defines the QFID tag-data read step, which reads tag data selected by TagOp into the register
 * named by TargetOp. validate first requires the QFID option to be On, then limits the tag index
 * by the memory size or mode, and then requires QFIDMODE to be Bits16. codegen emits the target's
 * page and name, followed by the tag as either an unused page plus a number or a register's page
 * and name, in one M_QCI_QFIDTagInput command.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionQfidReadTagData : StepSystemFunction
    {
        public Operand TagOp { get; set; }

        public Operand TargetOp { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandResolver = provider.GetService<IOperandService>();
            if (TagOp != null) { operandResolver.findOperand(TagOp); }
            if (TargetOp != null) { operandResolver.findOperand(TargetOp); }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            var optionValueQFIDDetectedTagId = OptionSwitch.On;
            // When QFID is not On, validation stops here, so the tag range and mode checks report
            // nothing for this step.
            if (!optionValueQFIDDetectedTagId.Equals(options.GetValue(OptionId.QFID)))
            {
                ec.Add(Location, QCodeErrorId.Error_QFIDMustBeSet, OptionId.QFID.QcText());
                return;
            }
            // A value of -1 means no limit was found, and the tag range check is then skipped. An
            // explicit QFIDMEMSIZE takes priority: for example, a size of 16 gives a highest index
            // of 15.
            int bitsMax = -1;
            if (options.IsOptionSet(OptionId.QFIDMEMSIZE))
            {
                bitsMax = (int)(options.GetValue(OptionId.QFIDMEMSIZE)) - 1;
            }
            else if (QfidMode.Bits8.Equals(options.GetValue(OptionId.QFIDMODE)))
            {
                bitsMax = 15;
            }
            else if (QfidMode.Bits16.Equals(options.GetValue(OptionId.QFIDMODE)))
            {
                bitsMax = 7;
            }

            if (bitsMax != -1)
            {
                // TagOp must be either a NUMBER within 0 to bitsMax or a Register, and in both
                // cases it must fit in 4 bits.
                ParameterRules.Apply(
                    ParameterRules.BitsMax(
                        ParameterRules.OfType(
                            ParameterRules.Or(
                                ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, bitsMax)),
                            SymbolType.Register),
                        4),
                    TagOp
                ).PopulateTo(ec);
            }

            // When QFIDMODE is not set, the filtered list is empty and All returns true, so the
            // error is added. It is also added when the mode is set to anything other than Bits16.
            // The error is avoided only when QFIDMODE is explicitly set to Bits16.
            if (
                new OptionId[] { OptionId.QFIDMODE }
                    .Where(o => options.IsOptionSet(o))
                    .All(o => !QfidMode.Bits16.Equals(options.GetValue(o)))
            )
            {
                ec.Add(Location, QCodeErrorId.Error_QFIDTagDataCommandBitsMode);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var exps = new List<INyasmExpression>();
            var register = provider.GetService<IRegisterService>();
            // TargetOp is used here as a register name to look up its page, and that page is
            // emitted before the name.
            var targetReg = register.GetRegisterByName(TargetOp.RegisterValue);
            exps.Add(new NyasmNumberExpression(targetReg.Page, 16, 4));
            exps.Add(new NyasmIdentifierExpression(TargetOp.RegisterValue));

            // A numeric tag is preceded by the unused RAM page placeholder, so the tag still takes
            // two slots like a register does. A tag of any other type adds no slots.
            if (TagOp.Type == SymbolType.NUMBER)
            {
                exps.Add(FirmwareApi.RamPageNoUsed);
                exps.Add(new NyasmNumberExpression(TagOp.NumberValue, 16, 4));
            }
            else if (TagOp.Type == SymbolType.Register)
            {
                var refreg = register.GetRegisterByName(TagOp.RegisterValue);
                exps.Add(new NyasmNumberExpression(refreg.Page, 16, 4));
                exps.Add(new NyasmIdentifierExpression(TagOp.RegisterValue));
            }

            return new NyasmCommand("M_QCI_QFIDTagInput", exps.ToArray());
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.BR1, PathType.BR2, PathType.BR3, PathType.BR4,
                    PathType.BR5, PathType.ISR
                };
            }
        }

    }
}
