/*
 * Step that reads a rolling code into up to five register or register-pair operands. Collection
 * sets hasRollingCode and resolves each present operand through IOperandService. Validation checks
 * the present operands against a register-type and 24-bit rule. Code generation turns each operand
 * into page/name expressions, pads or trims the list toward ten expressions, and emits
 * ReadRollingCode_R with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionReadRollingCode
        : StepSystemFunction, IUsageRestrictedStep
    {
        /// <summary>
        /// Op1 to Op5 are independent and optional. Every method skips a null operand instead of
        /// failing, so any subset of them may be set.
        /// </summary>
        private Operand op1;
        public Operand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }
        private Operand op2;
        public Operand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }
        private Operand op3;
        public Operand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }
        private Operand op4;
        public Operand Op4
        {
            get { return op4; }
            set { op4 = value; }
        }
        private Operand op5;
        public Operand Op5
        {
            get { return op5; }
            set { op5 = value; }
        }
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();
            var os = provider.GetService<IOperandService>();
            cfg.hasRollingCode = true;
            if (op1 != null)
            {
                os.findOperand(op1);
            }
            if (op2 != null)
            {
                os.findOperand(op2);
            }
            if (op3 != null)
            {
                os.findOperand(op3);
            }
            if (op4 != null)
            {
                os.findOperand(op4);
            }
            if (op5 != null)
            {
                os.findOperand(op5);
            }
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // Only REGISTER or REGPAIR operands pass, with BitsMax capping them at 24. Nulls are
            // filtered out, the rest are checked from op5 down to op1, and the results are written
            // to ec through PopulateTo.
            ParameterRules.Apply
            (
                ParameterRules.BitsMax
                (
                    ParameterRules.OfType(SymbolType.REGISTER, SymbolType.REGPAIR),
                    24
                ),
                new[] { op5, op4, op3, op2, op1 }.Where(o => o != null)
            ).PopulateTo(ec);
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var collection = new NyasmCodeCollection();

            var asmUsed = new List<INyasmExpression>();

            // Operands are appended from op1 to op5. A register adds two expressions (page, name)
            // and a register pair adds four.
            if (op1 != null) asmUsed.AddRange(getOperandRegisters(op1, provider));
            if (op2 != null) asmUsed.AddRange(getOperandRegisters(op2, provider));
            if (op3 != null) asmUsed.AddRange(getOperandRegisters(op3, provider));
            if (op4 != null) asmUsed.AddRange(getOperandRegisters(op4, provider));
            if (op5 != null) asmUsed.AddRange(getOperandRegisters(op5, provider));

            // With fewer than ten expressions, placeholder pairs are prepended, so the real
            // operands end up in the last slots. Example: one REGPAIR (4) plus one REGISTER (2)
            // gives 6, adds = (10 - 6) / 2 = 2, and two placeholder pairs bring the list to 10.
            // The count is always even, so the division leaves no remainder.
            if (asmUsed.Count < 10)
            {
                int adds = (10 - asmUsed.Count) / 2;

                for(int i = 0; i < adds; i++)
                    asmUsed.InsertRange(0, getOperandRegisters(null, provider));
            }
            else if (asmUsed.Count == 12)
            {
                // With exactly twelve expressions, the first pair (page and name of the first
                // non-null operand's first register) goes to a separate Ri_Data command with a 0
                // argument. That pair is then removed, so ReadRollingCode_R receives the remaining
                // ten.
                collection.AddCode(new NyasmCommand("Ri_Data", asmUsed[0], asmUsed[1], CodegenHelper.AsExpression(0)));
                asmUsed.RemoveRange(0, 2);
            }

            // A count of exactly ten, or one above twelve, reaches this command unchanged.
            collection.AddCode(new NyasmCommand("ReadRollingCode_R", asmUsed));

            return collection;
        }

        /// <summary>
        /// Returns the expressions for one operand. A null operand yields the PageNoUsed/RamNoUsed
        /// placeholder pair, and an operand of any other type yields an empty list.
        /// </summary>
        private IEnumerable<INyasmExpression> getOperandRegisters(Operand op, IServiceProvider provider)
        {
            var rs = provider.GetService<IRegisterService>();
            var opts = provider.GetService<IOptionService>();

            List<INyasmExpression> toProcess = new List<INyasmExpression>();
            if (op == null)
                toProcess.AddRange(new[] { FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed });
            else if (op.Type == SymbolType.REGISTER)
            {
                var r = rs.GetRegisterByName(op.RegisterValue);
                toProcess.AddRange
                (
                    new[]
                    {
                        CodegenHelper.AsPageExpression(r.Page),
                        CodegenHelper.AsExpression(op.RegisterValue)
                    }
                );
            }
            else if (op.Type == SymbolType.REGPAIR)
            {
                // A register pair is resolved as two registers whose names end in l and h. The
                // high half is listed first, and each half is given as page then name.
                var rl = rs.GetRegisterByName(op.RegisterValue + "l");
                var rh = rs.GetRegisterByName(op.RegisterValue + "h");

                toProcess.AddRange
                (
                    new[]
                    {
                        CodegenHelper.AsPageExpression(rh.Page),
                        CodegenHelper.AsExpression(op.RegisterValue + "h"),
                        CodegenHelper.AsPageExpression(rl.Page),
                        CodegenHelper.AsExpression(op.RegisterValue + "l")
                    }
                );
            }

            return toProcess;
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[]
                {
                    PathType.MODE_BG,
                    PathType.MODE_BG_KEY
                };
            }
        }
    }
}
