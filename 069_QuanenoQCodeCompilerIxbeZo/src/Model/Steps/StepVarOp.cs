/*
 * Defines variable-operation steps that keep their operands in an ordered list. The abstract base
 * registers and validates each operand through the include-expander operand service. The two port
 * transfer steps check fixed operand kinds and emit one command each. The assignment and addition
 * steps instead ask an implementation service for operand commands in collectInformation, pass
 * validation and code generation on to them, and wrap output of more than one command in a comment
 * and group markers. Because impls is filled only in collectInformation, that call must come
 * before validate, codegen and IsForbiddenIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    abstract class AbstractStepVarOp: Step
    {
        /// <summary>
        /// Subclass constructors add operands in a fixed order, and their validate and codegen read
        /// them back by position.
        /// </summary>
        private List<Operand> operands = new List<Operand>();
        public AbstractStepVarOp(ITextLocation loc)
            : base()
        {
            Type = StepType.VAROP;
            Location = loc;
        }

        public List<Operand> Operands
        {
            get { return operands; }
        }

        #region ICodeGenStep 成员

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            IOperandIncludeExpanderService os = serviceProvider.GetService<IOperandIncludeExpanderService>();
            foreach (Operand o in operands)
            {
                os.FindOperand(o);
            }
        }
        #endregion


        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            IOperandIncludeExpanderService os = provider.GetService<IOperandIncludeExpanderService>();
            // Every operand is validated even after one fails, so one step can report several
            // operand errors.
            for (int i = 0; i < operands.Count; i++)
            {
                os.ValidateOperand(provider, operands[i]);
            }
        }

        

    }
    /// <summary>
    /// Copies a register-and-data variable into a pair of ports: operands 0 and 1 must be ports and
    /// operand 2 the variable. Codegen emits M_QCI_VarToPx with the 8-bit marker, both port values,
    /// then the register.
    /// </summary>
    class StepVarOpAssignPortXi : AbstractStepVarOp
    {
        public StepVarOpAssignPortXi(Syntax.Location loc, Operand op0, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(op0);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // The port check and the variable check are separate, so a step wrong on both gets two
            // MIXED_INVALID_ASSIGNMENT errors at the step's location.
            if (this.Operands[0].Type != SymbolType.Port || this.Operands[1].Type != SymbolType.Port)
            {
                ec.Add(Location, QCodeErrorId.MIXED_INVALID_ASSIGNMENT);
            }
            if (this.Operands[2].Type != SymbolType.RegisterAndData)
            {
                ec.Add(Location, QCodeErrorId.MIXED_INVALID_ASSIGNMENT);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            return new NyasmCommand("M_QCI_VarToPx", new INyasmExpression[] { FirmwareApi.Var8Bit, CodegenHelper.AsExpression(this.Operands[0].PortValue), CodegenHelper.AsExpression(this.Operands[1].PortValue), CodegenHelper.AsExpression(this.Operands[2].RegisterValue) });
        }
    }
    /// <summary>
    /// The reverse transfer: operand 0 must be a register-and-data variable and operands 1 and 2
    /// ports. Codegen emits M_QCI_PxToVar with the 8-bit marker, the register, then both port
    /// values.
    /// </summary>
    class StepVarOpAssignXiPort : AbstractStepVarOp
    {
        public StepVarOpAssignXiPort(Syntax.Location loc, Operand op0, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(op0);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            base.validate(provider);
            if (this.Operands[0].Type != SymbolType.RegisterAndData)
            {
                ec.Add(Location, QCodeErrorId.MIXED_INVALID_ASSIGNMENT);
            }
            if (this.Operands[1].Type != SymbolType.Port || this.Operands[2].Type != SymbolType.Port)
            {
                ec.Add(Location, QCodeErrorId.MIXED_INVALID_ASSIGNMENT);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            return new NyasmCommand("M_QCI_PxToVar", new INyasmExpression[] { FirmwareApi.Var8Bit, CodegenHelper.AsExpression(this.Operands[0].RegisterValue), CodegenHelper.AsExpression(this.Operands[1].PortValue), CodegenHelper.AsExpression(this.Operands[2].PortValue) });
        }

    }

    /// <summary>
    /// Assignment of operand 1 to operand 0, carried out by whichever operand commands the
    /// assignment service returns.
    /// </summary>
    class StepVarAssign : AbstractStepVarOp , INY4plusStep
    {
        public StepVarAssign(ITextLocation loc, Operand lhs, Operand rhs)
            : base(loc)
        {
            this.Operands.Add(lhs);
            this.Operands.Add(rhs);

        }

        /// <summary>
        /// True only when at least one implementation was found and every one is an
        /// INY4plusOperandCommand; before collectInformation runs, impls is null and the result is
        /// false.
        /// </summary>
        public bool SupportsNY4plus
        {
            get
            {
                if (null == impls || !impls.Any())
                {
                    return false;
                }
                return impls.All(cmd => cmd is INY4plusOperandCommand);
            }
        }

        /// <summary>
        /// May be empty when the service finds no implementation for the operand kinds; validate
        /// reports that case.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            IVariableAssignImplementService crs = serviceProvider.GetService<IVariableAssignImplementService>();
            // The service matches on an assignment of one single variable to another.
            impls = crs.FindImplements(serviceProvider, new AssignExpression()
            {
                Lhs                  = new SingleVariableExpression()
                {
                    Op               = Operands[0]
                },
                Rhs                  = new SingleVariableExpression()
                {
                    Op               = Operands[1]
                }
            });
            // Each implementation collects its own requirements after the base operand collection
            // above.
            foreach (IOperandCommand impl in impls)
            {
                impl.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // A constant target is reported, but the implementations are still validated below.
            if (Operands[0].Type == SymbolType.Constant)
            {
                ec.Add(Location, QCodeErrorId.ATTEMPT_TO_ASSIGN_TO_CONSTANT);
            }
            // No matching implementation means the operand combination is unsupported and gives
            // MIXED_INVALID_ASSIGNMENT.
            if (impls.Any())
            {
                foreach (IOperandCommand impl in impls)
                {
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(Location, QCodeErrorId.MIXED_INVALID_ASSIGNMENT);

            }
        }



        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // Each implementation yields one code. Example: two implementations give a comment
            // "a=b", a begin-group marker, both codes, then an end-group marker; a single
            // implementation gives only its code.
            List<INyasmCode> codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}", Operands[0], Operands[1])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Forbidden in a path only when some implementation that is an IUsageRestrictedStep
            // forbids it; with none of those, the step is allowed everywhere.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }

    /// <summary>
    /// Stores the sum of operands 1 and 2 in operand 0, carried out by the operand commands the
    /// addition service returns.
    /// </summary>
    class StepVarOpAdd : AbstractStepVarOp, INY4plusStep
    {
        public StepVarOpAdd(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        /// <summary>
        /// Same rule as assignment: at least one implementation, and all of them NY4plus commands.
        /// </summary>
        public bool SupportsNY4plus
        {
            get
            {
                if (null == impls || !impls.Any())
                {
                    return false;
                }
                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            IVariableAddImplementService crs = serviceProvider.GetService<IVariableAddImplementService>();
            // The service matches a single-variable target assigned the sum of the two source
            // operands.
            impls = crs.FindImplements(serviceProvider, new AssignExpression()
            {
                Lhs                  = new SingleVariableExpression()
                {
                    Op               = Operands[0]
                },
                Rhs                  = new AddExpression()
                {
                    Lhs              = Operands[1],
                    Rhs              = Operands[2]
                }
            });
            foreach (IOperandCommand impl in impls)
            {
                impl.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // When no implementation matches, a single MIXED_INVALID_ASSIGNMENT is reported at the
            // step.
            if (impls.Any())
            {
                foreach (IOperandCommand impl in impls)
                {
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(Location, QCodeErrorId.MIXED_INVALID_ASSIGNMENT);

            }

        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // Grouping works as in assignment, with a comment such as "r=a+b" when more than one
            // code is produced.
            List<INyasmCode> codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}+{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
