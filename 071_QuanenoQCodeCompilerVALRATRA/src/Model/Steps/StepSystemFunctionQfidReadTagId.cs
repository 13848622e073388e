/*
 * Defines the QFID tag-ID read step, which stores the tag ID into registers given as operands.
 * Operands are added high to low. collectInformation resolves them, validate requires QFID to be
 * On and checks the operands, and codegen builds a list of page and name pairs ordered low to
 * high. The list is padded with unused page and RAM placeholders up to eight expressions, and
 * everything is emitted as M_QCI_QFIDTagId.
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
    class StepSystemFunctionQfidReadTagId : StepSystemFunction
    {
        public void Add(Operand op)
        {
            opsHigh2Low.Add(op);
        }
        /// <summary>
        /// Operands are kept in the order they were added, which is from the high part to the low
        /// part.
        /// </summary>
        List<Operand> opsHigh2Low = new List<Operand>();
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandResolver = provider.GetService<IOperandService>();
            foreach (var op in opsHigh2Low)
            {
                operandResolver.findOperand(op);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IOperandService operandResolver = provider.GetService<IOperandService>();
            var optionValueQFIDDetectedTagId = OptionSwitch.On;
            // Unlike the tag-data step, a missing or non-On QFID does not stop validation, so the
            // operand errors below are still reported.
            if (!optionValueQFIDDetectedTagId.Equals(options.GetValue(OptionId.QFID)))
            {
                ec.Add(Location, QCodeErrorId.Error_QFIDMustBeSet, OptionId.QFID.QcText());
            }

            foreach (var op in opsHigh2Low)
            {
                operandResolver.validateOperand(ec, op);
            }

            // Each operand must be a Register or a ConstString, and all the operands together are
            // limited to 16 bits.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.Register, SymbolType.ConstString),
                    16
                ),
                opsHigh2Low
            ).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            List<INyasmExpression> exps = new List<INyasmExpression>();
            foreach (var op in opsHigh2Low)
            {
                // Inserting at index 0 reverses the high-to-low order into low to high. Each pair
                // is inserted name first and then page, so it reads page followed by name.
                if (op.Type == SymbolType.Register)
                {
                    var reg = register.GetRegisterByName(op.RegisterValue);
                    exps.Insert(0, new NyasmIdentifierExpression(op.RegisterValue));
                    exps.Insert(0, new NyasmNumberExpression(reg.Page, 16, 4));
                }
                else if (op.Type == SymbolType.ConstString)
                {
                    // A ConstString operand stands for two registers, named with an "h" suffix and
                    // an "l" suffix; the resulting order is l-page, l-name, h-page, h-name.
                    var regH = register.GetRegisterByName(op.RegisterValue + "h");
                    var regL = register.GetRegisterByName(op.RegisterValue + "l");
                    exps.Insert(0, new NyasmIdentifierExpression(op.RegisterValue + "h"));
                    exps.Insert(0, new NyasmNumberExpression(regH.Page, 16, 4));
                    exps.Insert(0, new NyasmIdentifierExpression(op.RegisterValue + "l"));
                    exps.Insert(0, new NyasmNumberExpression(regL.Page, 16, 4));
                }
            }
            // Entries are always added in pairs, so the count stays even and padding stops at
            // exactly 8. For example, one register operand gives 2 entries plus 3 placeholder
            // pairs. A list that is already 8 or longer is left unchanged.
            while (exps.Count < 8)
            {
                exps.Add(FirmwareApi.RamPageNoUsed);
                exps.Add(FirmwareApi.RamNoUsed);
            }
            return new NyasmCommand("M_QCI_QFIDTagId", exps.ToArray());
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
