/*
 * Holds small system-function steps: reading the channel into a register, two mode steps that are
 * always rejected, and the PauseDown and ResumeUp steps. Each step follows the same sequence:
 * collectInformation records what the program needs in the program config, validate adds errors
 * for the chip or hardware in use, and codegen returns one assembler command. The mode steps
 * report an error in validate and throw in codegen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionReadChannel : StepSystemFunction, IUsageRestrictedStep
    {
        private Operand op;

        public StepSystemFunctionReadChannel()
            : base()
        {
        }

        public Operand Op
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// Passes op to the operand service's findOperand; the returned value is not kept here.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            operandService.findOperand(op);
        }

        /// <summary>
        /// The operand must be a register symbol. Separately, the Butterfly chip family rejects
        /// this function whatever the operand is.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();

            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Reg),
                op).PopulateTo(ec);

            if (optionService.ChipFamily == ChipFamily.Butterfly)
            {
                ec.Add(Location, QCodeErrorId.FunctionNotSupportedOnThisModel);
            }
        }

        /// <summary>
        /// The register's page is looked up from the register service by the operand's register
        /// name. The command gets both the page and the register name, so the name must resolve to
        /// a known register.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            Register register = registerService.GetRegisterByName(op.RegisterValue);

            return new NyasmCommand("ReadChannel_R",
                register.Page.AsPageExpression(),
                op.RegisterValue.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }


    /// <summary>
    /// On this compiler the step is always rejected: validate reports it on every call, and codegen
    /// throws instead of emitting code.
    /// </summary>
    class StepSystemFunctionSlowMode : StepSystemFunction
    {
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ec.Add(Location, QCodeErrorId.FunctionNotSupportedOnThisModel);
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// This behaves the same as the slow-mode step: it always raises an error in validate, and
    /// codegen throws.
    /// </summary>
    class StepSystemFunctionNormalMode : StepSystemFunction
    {
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ec.Add(Location, QCodeErrorId.FunctionNotSupportedOnThisModel);
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            throw new NotSupportedException();
        }
    }




    /// <summary>
    /// Emits a bare PauseDown command. collectInformation tells the program config that the
    /// pause-down support is used.
    /// </summary>
    class StepSystemFunctionPauseDown : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionPauseDown()
            : base()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            programConfig.hasPauseDown = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            // Bodies without the Direction45 hardware function reject this step, but
            // collectInformation has already set the flag regardless.
            if (!optionService.Body.Supports(HardwareFunction.Direction45))
            {
                ec.Add(Location, QCodeErrorId.FuctionCanOnlyAppearInSaturn);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("PauseDown");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }

    /// <summary>
    /// This is the mirror of PauseDown: it sets hasResumeUp, needs Direction45, and emits a bare
    /// ResumeUp command.
    /// </summary>
    class StepSystemFunctionResumeUp : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionResumeUp()
            : base()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            programConfig.hasResumeUp = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            if (!optionService.Body.Supports(HardwareFunction.Direction45))
            {
                ec.Add(Location, QCodeErrorId.FuctionCanOnlyAppearInSaturn);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("ResumeUp");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }
}
