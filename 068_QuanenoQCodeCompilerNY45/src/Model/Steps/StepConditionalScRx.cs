/*
 * Three step types for serial (UART) receive: a conditional jump on the received data, a read of
 * the received data into up to four registers, and switching receive off. In each,
 * collectInformation resolves operands through IOperandService. validate writes problems into
 * IErrorCollect, and each type reports ErrOptionRequired when the EnableUart option is not set.
 * codegen picks a Nyasm macro from the SerialControlMode option: AutoBaudRate or ManualBaudRate.
 * In manual mode it also chooses by whether the chip group is QCI33. Each type lists StartUp and
 * IntLow as forbidden paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Conditional step that compares received serial data with a number operand. It jumps to the
    /// true-path label when the Equal or Different test holds, and its generated code always ends
    /// with the false-path code.
    /// </summary>
    class StepConditionalScRx : StepConditionalBase, IUsageRestrictedStep
    {
        Operand op;
        public ConditionalOpType OpType { get; set; }
        public Operand Op
        {
            get { return this.op; }
            set { this.op = value; }
        }

        /// <summary>
        /// The base class runs first. op is then replaced with the operand returned by findOperand,
        /// so validate and codegen work on the resolved operand. A null op is left as it is.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var opSvc = provider.GetService<IOperandService>();
            if (this.op != null)
            {
                this.op = opSvc.findOperand(this.op);
            }
        }
        /// <summary>
        /// Both checks always run: a missing EnableUart error does not stop the Number type check
        /// on op. A caller therefore gets every error in one pass.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            base.validate(ec, provider);

            if (!os.IsOptionSet(OptionId.EnableUart))
            {
                ec.Add(this.Location, QCodeErrorId.ErrOptionRequired, OptionId.EnableUart.QcText());
            }

            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Number),
                this.op
                ).PopulateTo(ec);
        }
        /// <summary>
        /// AutoBaudRate emits one macro that takes the number and the true-path label directly.
        /// ManualBaudRate goes through codegenBody, with a macro name chosen by the chip group
        /// (QCI33 or not) and by OpType. If neither mode matches, or OpType is neither Equal nor
        /// Different, nothing is added before the false path, so the result holds only the
        /// false-path code.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            var nmc = new NyasmCodeCollection();

            if (SerialControlMode.AutoBaudRate.Equals(os.SerialControlMode))
            {
                if (OpType == ConditionalOpType.Equal)
                {
                    nmc.AddCode(new NyasmCommand("M_JmpSCRXEquDat", op.NumberValue.AsExpression(), TruePathLabel(provider, TruePath.Text).AsExpression()));
                }
                else if (OpType == ConditionalOpType.Different)
                {
                    nmc.AddCode(new NyasmCommand("M_JmpSCRXNeqDat", op.NumberValue.AsExpression(), TruePathLabel(provider, TruePath.Text).AsExpression()));
                }
            }
            else if (SerialControlMode.ManualBaudRate.Equals(os.SerialControlMode))
            {
                if (OpType == ConditionalOpType.Equal)
                {
                    if (os.ChipGroup == ChipGroup.QCI33)
                    {
                        nmc.AddCode(codegenBody(provider, "Rx_E_Data_Label", false, op.NumberValue.AsExpression()));
                    }
                    else
                    {
                        nmc.AddCode(codegenBody(provider, "M_QCI_JmpRxEquDat", false, op.NumberValue.AsExpression()));
                    }
                }
                else if (OpType == ConditionalOpType.Different)
                {
                    if (os.ChipGroup == ChipGroup.QCI33)
                    {
                        nmc.AddCode(codegenBody(provider, "Rx_NE_Data_Label", false, op.NumberValue.AsExpression()));
                    }
                    else
                    {
                        nmc.AddCode(codegenBody(provider, "M_QCI_JmpRxNeqDat", false, op.NumberValue.AsExpression()));
                    }
                }
            }

            // Appended after every branch, so the false path directly follows the conditional jump
            // in the emitted code.
            nmc.AddCode(codegenFalsePath(provider));

            return nmc;

        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.StartUp,
                                PathType.IntLow,
        };
 
    }


    /// <summary>
    /// Reads received serial data into up to four byte or word register operands, Op0 to Op3. Null
    /// operands are skipped, and each macro is padded to eight parameter expressions.
    /// </summary>
    class StepSystemFunctionScRx : StepSystemFunction, IUsageRestrictedStep
    {
        /// <summary>
        /// Optional operand slots; null means unused. Their order matters: auto mode emits them as
        /// op0 to op3, and manual mode emits them as op3 to op0.
        /// </summary>
        Operand op0;
        Operand op1;
        Operand op2;
        Operand op3;

        public Operand Op0
        {
            get { return this.op0; }
            set { this.op0 = value; }
        }
        public Operand Op1
        {
            get { return this.op1; }
            set { this.op1 = value; }
        }
        public Operand Op2
        {
            get { return this.op2; }
            set { this.op2 = value; }
        }
        public Operand Op3
        {
            get { return this.op3; }
            set { this.op3 = value; }
        }

        /// <summary>
        /// Each non-null operand is passed to findOperand. Null slots are skipped.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var opSvc = provider.GetService<IOperandService>();
            if(this.op0!=null)
            {
                opSvc.findOperand(this.op0);
            }
            if (this.op1 != null)
            {
                opSvc.findOperand(this.op1);
            }
            if (this.op2 != null)
            {
                opSvc.findOperand(this.op2);
            }
            if (this.op3 != null)
            {
                opSvc.findOperand(this.op3);
            }
        }
        /// <summary>
        /// Each non-null operand is validated on its own first. The Byte/Word type rule, limited
        /// through BitsMax with 16, is then applied to the non-null operands as one group. The
        /// EnableUart check comes last, and every check reports its errors independently.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            var opSvc = provider.GetService<IOperandService>();
            if (this.op0 != null)
            {
                opSvc.validateOperand(ec, this.op0);
            }
            if (this.op1 != null)
            {
                opSvc.validateOperand(ec, this.op1);
            }
            if (this.op2 != null)
            {
                opSvc.validateOperand(ec, this.op2);
            }
            if (this.op3 != null)
            {
                opSvc.validateOperand(ec, this.op3);
            }

            ParameterRules.Apply(
               ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.Byte, SymbolType.Word), 16),
               new[] { op0, op1, op2, op3 }.Where(o => o != null)
               ).PopulateTo(ec);


            if (!os.IsOptionSet(OptionId.EnableUart))
            {
                ec.Add(this.Location, QCodeErrorId.ErrOptionRequired, OptionId.EnableUart.QcText());
            }
        }

        

        /// <summary>
        /// Each operand gives 2 expressions (Byte: page and register) or 4 (Word: two page/register
        /// pairs). Other types give none. Padding then adds two expressions at a time while fewer
        /// than 8 exist. Example: one Word operand gives 4 expressions, and two padding pairs bring
        /// the total to 8. Padding never removes anything, so four Word operands pass all 16
        /// expressions.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            if (SerialControlMode.AutoBaudRate.Equals(os.SerialControlMode))
            {
                var exprs = new List<INyasmExpression>();

                // Auto mode keeps the order op0 to op3, and high2Low is false, so each Word emits
                // its low register before its high one.
                foreach (var op in new[] { op0, op1, op2, op3 }.Where(o => o != null))
                {
                    exprs.AddRange(convertToParameter(provider,op, false));
                }

                // Padding goes at the end here. Its first value is 2 for the QCI14 family or the
                // QCI33 group and 4 otherwise. The value is recomputed on each pass, but it is the
                // same every time.
                while (exprs.Count < 8)
                {
                    int numOfReg;

                    if (os.ChipFamily == ChipFamily.QCI14 || os.ChipGroup == ChipGroup.QCI33)
                    {
                        numOfReg = 2;
                    }
                    else
                    {
                        numOfReg = 4;
                    }
                    exprs.Add(numOfReg.AsExpression());
                    exprs.Add(FirmwareApi.RamNoUsed);
                }


                return new NyasmCommand("M_ReadScRx", exprs);
            }
            else if (SerialControlMode.ManualBaudRate.Equals(os.SerialControlMode))
            {
                if (os.ChipGroup == ChipGroup.QCI33)
                {
                    var exprs = new List<INyasmExpression>();

                    // The operands are reversed, and the padding is inserted at index 0. The real
                    // operands therefore stay at the end of the list, in op3 to op0 order.
                    foreach (var op in new[] { op3, op2, op1, op0 }.Where(o => o != null))
                    {
                        exprs.AddRange(convertToParameterOld(provider, op));
                    }

                    while (exprs.Count < 8)
                    {
                        // Each padding pair is PageNoUsed followed by RamNoUsed. A single Byte
                        // operand (2 expressions) gets three pairs in front of it.
                        exprs.InsertRange(0, new[] { FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed });
                    }

                    return new NyasmCommand("IR_RX_REG", exprs);
                }
                else
                {
                    var exprs = new List<INyasmExpression>();

                    foreach (var op in new[] { op3, op2, op1, op0 }.Where(o => o != null))
                    {
                        exprs.AddRange(convertToParameter(provider, op,true));
                    }
                    
                    while(exprs.Count < 8)
                    {
                        // In the non-QCI33 manual form, each padding pair is the constant 4
                        // followed by RamNoUsed, inserted at the front.
                        exprs.InsertRange(0, new[] { 4.AsExpression(), FirmwareApi.RamNoUsed });
                    }

                    return new NyasmCommand("M_QCI_ReadRx", exprs);
                }
            }       

            // Reached only when SerialControlMode is neither AutoBaudRate nor ManualBaudRate.
            throw new ArgumentException("should not reach here");
        }

        /// <summary>
        /// A Word operand named "cnt" uses the registers "cnth" and "cntl". It yields page(cnth),
        /// cnth, page(cntl), cntl, with each page built through AsPageExpression. A Byte yields its
        /// page and name, and any other type yields an empty list.
        /// </summary>
        private IEnumerable<INyasmExpression> convertToParameterOld(IServiceProvider provider, Operand op)
        {
            var os = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            var exprs = new List<INyasmExpression>();

            if (op.Type == SymbolType.Byte)
            {
                var reg = rs.GetRegisterByName(op.RegisterValue);
                exprs.Add(reg.Page.AsPageExpression());
                exprs.Add(op.RegisterValue.AsExpression());
            }
            else if (op.Type == SymbolType.Word)
            {
                var regH = rs.GetRegisterByName(op.RegisterValue + "h");
                var regL = rs.GetRegisterByName(op.RegisterValue + "l");
                exprs.Add(regH.Page.AsPageExpression());
                exprs.Add((op.RegisterValue + "h").AsExpression());
                exprs.Add(regL.Page.AsPageExpression());
                exprs.Add((op.RegisterValue + "l").AsExpression());
            }

            return exprs;
        }

        /// <summary>
        /// Same layout as convertToParameterOld, but pages use AsExpression and the word order can
        /// be chosen. Example: a Word "cnt" with high2Low false gives page(cntl), cntl, page(cnth),
        /// cnth. With true it gives the high pair first.
        /// </summary>
        public IEnumerable<INyasmExpression> convertToParameter(IServiceProvider provider, Operand op,bool high2Low=true)
        {
            var os = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            var exprs = new List<INyasmExpression>();

            if (op.Type == SymbolType.Byte)
            {
                var reg = rs.GetRegisterByName(op.RegisterValue);
                exprs.Add(reg.Page.AsExpression());
                exprs.Add(op.RegisterValue.AsExpression());
            }
            else if (op.Type == SymbolType.Word)
            {
                var regH = rs.GetRegisterByName(op.RegisterValue + "h");
                var regL = rs.GetRegisterByName(op.RegisterValue + "l");

                if (high2Low)
                {
                    exprs.Add(regH.Page.AsExpression());
                    exprs.Add((op.RegisterValue + "h").AsExpression());
                    exprs.Add(regL.Page.AsExpression());
                    exprs.Add((op.RegisterValue + "l").AsExpression());
                }
                else
                {
                    exprs.Add(regL.Page.AsExpression());
                    exprs.Add((op.RegisterValue + "l").AsExpression());
                    exprs.Add(regH.Page.AsExpression());
                    exprs.Add((op.RegisterValue + "h").AsExpression());
                }
            }

            return exprs;
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.StartUp,
                                PathType.IntLow
        };
    }

    /// <summary>
    /// Turns serial receive off. It has no operands, so collectInformation does nothing, and
    /// validate checks only the EnableUart option.
    /// </summary>
    class StepSystemFunctionScRxOff : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionScRxOff()
        {

        }

        public override void collectInformation(IServiceProvider provider)
        {

        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            if (!os.IsOptionSet(OptionId.EnableUart))
            {
                ec.Add(this.Location, QCodeErrorId.ErrOptionRequired, OptionId.EnableUart.QcText());
            }
        }

        /// <summary>
        /// Picks the off macro from the serial control mode, and throws when the mode is neither of
        /// the two handled values.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            if (SerialControlMode.AutoBaudRate.Equals(os.SerialControlMode))
            {
                return new NyasmCommand("M_ScRx_Off");
            }
            else if (SerialControlMode.ManualBaudRate.Equals(os.SerialControlMode))
            {
                return new NyasmCommand("M_QCI_RxOff");
            }
            throw new ArgumentException("should not reach here");
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.StartUp,
                                PathType.IntLow
        };
    }
}
