/*
 * Defines variable-operation steps, which keep an ordered operand list and register and validate
 * each operand through the operand service. Two steps move data between a pair of port values and
 * a 24-bit register, one for each direction, and emit M_QCI_VarToPx or M_QCI_PxToVar.
 * StepVarAssign delegates to the implementations that IVariableAssignImplementService finds for
 * "lhs = rhs". Its collectInformation must run first, because every later member reads the
 * implementations it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    abstract class AbstractStepVarOp : Step
    {
        /// <summary>
        /// Subclasses fill this list in their constructors and then read it by position, so the
        /// order of the Add calls fixes each operand's role.
        /// </summary>
        readonly List<Operand> operands = new List<Operand>();

        public AbstractStepVarOp(ITextLocation loc)
        {
            Type = StepType.VAROP;
            Location = loc;
        }

        public List<Operand> Operands
        {
            get
            {
                return operands;
            }
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            var ops = serviceProvider.GetService<IOperandService>();
            foreach (var op in operands)
            {
                ops.FindOperand(op);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            var ops = serviceProvider.GetService<IOperandService>();
            // Only per-operand validation happens here; each subclass adds its own type checks
            // after calling this base method.
            for (int i = 0; i < operands.Count; i++)
            {
                ops.ValidateOperand(operands[i]);
            }
        }

    }

    class StepVarOpAssignPortXi : AbstractStepVarOp
    {
        public StepVarOpAssignPortXi(Location loc, Operand op0, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(op0); // port
            this.Operands.Add(op1); // bit
            this.Operands.Add(op2); // register
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);

            // Both the port and the bit must be PortCharValue and the source must be a 24-bit
            // register. Each failure reports OPD019 at the step location, so a step with both
            // faults reports it twice.
            if (Operands[0].Type != SymbolType.PortCharValue || Operands[1].Type != SymbolType.PortCharValue)
                ec.Add(Location, QCodeErrorId.OPD019);

            if (Operands[2].Type != SymbolType.Register24)
                 ec.Add(Location, QCodeErrorId.OPD019);
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // The page is taken from the register's low half ("l" suffix), while the emitted name
            // is the bare register name.
            var rs = serviceProvider.GetService<IRegisterService>().GetRegisterByName(Operands[2].RegisterValue + "l");

            var args = new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
                Operands[0].PortValue.AsExpression(),
                Operands[1].PortValue.AsExpression(),
                rs.Page.AsExpression(),
                Operands[2].RegisterValue.AsExpression(),
            };
            return new NyasmCommand("M_QCI_VarToPx", args);
        }
    }

    class StepVarOpAssignXiPort : AbstractStepVarOp
    {
        public StepVarOpAssignXiPort(Location loc, Operand op0, Operand op1, Operand op2) : base(loc)
        {
            this.Operands.Add(op0);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);

            // This is the mirror of the port-to-register step: the destination register comes
            // first and must be 24-bit, followed by the port and bit values.
            if (Operands[0].Type != SymbolType.Register24)
                ec.Add(Location, QCodeErrorId.OPD019);
            
            if (Operands[1].Type != SymbolType.PortCharValue || Operands[2].Type != SymbolType.PortCharValue)
                ec.Add(Location, QCodeErrorId.OPD019);
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var rs = serviceProvider.GetService<IRegisterService>().GetRegisterByName(Operands[0].RegisterValue + "l");

            var args = new INyasmExpression[] {
                FirmwareApi.Var8Bit,
                rs.Page.AsExpression(),
                Operands[0].RegisterValue.AsExpression(),
                Operands[1].PortValue.AsExpression(),
                Operands[2].PortValue.AsExpression()
            };
            return new NyasmCommand("M_QCI_PxToVar", args);
        }
    }


    class StepVarAssign : AbstractStepVarOp
    {
        public StepVarAssign(ITextLocation loc, Operand lhs, Operand rhs) : base(loc)
        {
            Operands.Add(lhs);
            Operands.Add(rhs);
        }

        /// <summary>
        /// Set only in collectInformation. SupportsSentence, validate, both codegen methods and
        /// IsForbiddenIn all enumerate it, so they fail on null if collection has not run.
        /// </summary>
        IEnumerable<IOperandCommand> impls;

        public override bool SupportsSentence
        {
            get
            {
                // True only when at least one implementation exists and every one of them is a
                // sentence command; with no implementations it is false.
                if (impls.Any())
                    return impls.All(o => o is IOperandSentenceCommand);
                return false;
            }
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);

            var ivis = serviceProvider.GetService<IVariableAssignImplementService>();
            // Wraps the two operands as single-variable sides of an assignment, asks the service
            // for matching implementations, and lets each one collect its own information.
            impls = ivis.FindImplements(serviceProvider, new AssignExpression { Lhs = new SingleVariableExpression() { Op = Operands[0] }, Rhs = new SingleVariableExpression { Op = Operands[1] } });
            foreach (var impl in impls)
            {
                impl.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);
            // A number literal on the left side is reported as OPD020.
            if (Operands[0].Type == SymbolType.NumberLiteral)
            {
                ec.Add(Location, QCodeErrorId.OPD020);
            }

            // When no implementation matches the operand pair, the assignment is reported as
            // OPD019; otherwise each implementation validates itself.
            if (impls.Any())
            {
                foreach (var impl in impls)
                {
                    impl.Validate(ec, serviceProvider);
                }
            }
            else
                ec.Add(Location, QCodeErrorId.OPD019);
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var ic = new List<INyasmCode>(impls.Select(o=>o.Codegen(serviceProvider)));

            // Several implementations are wrapped in a "lhs=rhs" comment and begin/end group
            // markers. For example, 3 implementations produce comment, begin, 3 codes and end,
            // which is 6 entries; a single implementation is emitted alone.
            if (ic.Count > 1)
            {
                ic.Insert(0, new NyasmComment(string.Format("{0}={1}", Operands[0], Operands[1])));
                ic.Insert(1, NyasmBeginGroupCode.Instance);
                ic.Add(NyasmEndGroupCode.Instance);
            }

            return new NyasmCodeCollection().AddCode(ic);
        }

        /// <summary>
        /// Produces the same output as codegen, with each implementation still generated through
        /// Codegen.
        /// </summary>
        public override INyasmCode codegenForSentence(IServiceProvider serviceProvider)
        {
            var ic = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));

            if (ic.Count > 1)
            {
                ic.Insert(0, new NyasmComment(string.Format("{0}={1}", Operands[0], Operands[1])));
                ic.Insert(1, NyasmBeginGroupCode.Instance);
                ic.Add(NyasmEndGroupCode.Instance);
            }

            return new NyasmCodeCollection().AddCode(ic);
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // The assignment is forbidden in a path if any implementation that is an
            // IUsageRestrictedStep forbids it; implementations without that interface never
            // forbid.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
