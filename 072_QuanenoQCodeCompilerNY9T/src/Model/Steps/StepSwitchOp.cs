/*
 * Builds a switch whose selector is read from a register, an 8-bit register pair or a port,
 * filling in the StepSwitchBase hooks for path count and accumulator loads. collectInformation
 * resolves the operand and sets MaxPaths from its type. validate rejects any other operand type.
 * The three render methods emit loads only for the operand types they handle and return an empty
 * collection for the rest. Over16Paths is true only for REGISTER8, which is read as separate high
 * and low bytes.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSwitchOp : StepSwitchBase
    {

        private NY9TOperand op;
        /// <summary>
        /// Stays 0 until collectInformation sets it; an operand of any other type leaves it
        /// unchanged.
        /// </summary>
        private int maxPaths;

        public StepSwitchOp()
            : base()
        {

        }


        protected override bool Over16Paths
        {
            // Reads op directly, so Operand must be set before the base class asks.
            get
            {
                if (this.op.NY9TType == NY9TSymbolType.REGISTER8)
                    return true;
                else
                    return false;
            }
        }

        public NY9TOperand Operand
        {
            get { return this.op; }
            set { this.op = value; }
        }

        protected override int MaxPaths
        {
            get { return this.maxPaths; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operands = provider.GetService<IOperandService>();
            IOptionService options = provider.GetService<IOptionService>();

            base.collectInformation(provider);
            // The operand is passed to findOperand before its NY9TType is read by the switch
            // below.
            operands.findOperand(this.op);
            // lasketaan polkujen määrä sen mukaan minkä tyyppistä op muuttujaa käytetään
            switch (this.op.NY9TType)
            {
                case NY9TSymbolType.PORT:
                    Quaneno.Core.IMicronMaskRom mask = options.Body as Quaneno.Core.IMicronMaskRom;
                    // A port allows one path per combination of the mask ROM pins on that port;
                    // for example, 3 pins on the port give 2^3 = 8 paths.
                    this.maxPaths = (int)Math.Pow(2, mask.Pins.Count(o => o.Port == this.op.PortValue));
                    break;
                case NY9TSymbolType.REGISTER:
                    this.maxPaths = 16;
                    break;
                case NY9TSymbolType.REGISTER8:
                    this.maxPaths = 256;
                    break;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            provider.GetService<IOperandService>().validateOperand(ec, this.op);
            // operandin täytyy olla rekisteri tai portti
            if (this.op.NY9TType != NY9TSymbolType.PORT && this.op.NY9TType != NY9TSymbolType.REGISTER && this.op.NY9TType != NY9TSymbolType.REGISTER8)
                ec.Add(this.op.Location, Quaneno.QCode.Compiler.QCodeErrorId.NONPORT_OR_REG_IN_SWITCH);

            base.validate(ec, provider);
        }

        protected override INyasmCode renderLoadHighByteToAcc(IServiceProvider provider)
        {
            IRegisterService reg = provider.GetService<IRegisterService>();
            IOptionService options = provider.GetService<IOptionService>();
            // Only an 8-bit register has a high byte; for other types nothing is emitted.
            if (this.op.NY9TType != NY9TSymbolType.REGISTER8)
                return new NyasmCodeCollection();

            // The high byte is the register whose name is the operand's register name with H
            // appended; an operand X gives XH. Its page is selected before the move.
            Register register = reg.GetRegisterByName(this.op.RegisterValue + "H");

            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(register.Page)))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(this.op.RegisterValue + "H")));
        }
        protected override INyasmCode renderLoadLowByteToAcc(IServiceProvider provider)
        {
            IRegisterService reg = provider.GetService<IRegisterService>();
            IOptionService options = provider.GetService<IOptionService>();
            if (this.op.NY9TType != NY9TSymbolType.REGISTER8)
                return new NyasmCodeCollection();

            // Same as the high byte, but with L appended; an operand X gives XL.
            Register register = reg.GetRegisterByName(this.op.RegisterValue + "L");

            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(register.Page)))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(this.op.RegisterValue + "L")));
        }

        protected override INyasmCode renderLoadToAcc(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IRegisterService reg = provider.GetService<IRegisterService>();
            // REGISTER8 is read through the high and low byte methods, so this method emits
            // nothing for it.
            if (this.op.NY9TType != NY9TSymbolType.REGISTER && this.op.NY9TType != NY9TSymbolType.PORT)
                return new NyasmCodeCollection();

            if (this.op.NY9TType == NY9TSymbolType.REGISTER)
            {
                Register register = reg.GetRegisterByName(this.op.RegisterValue);

                return new NyasmCodeCollection()
                    .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(register.Page)))
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(this.op.RegisterValue)));
            }

            // A port needs no page selection and is read with a single MVTA.
            return new NyasmCommand(AsmCommand.MVTA, CodegenHelper.AsExpression(this.op.PortValue));
        }

        #region QCodeStep Members
        #endregion SignalStep Members



    }
}
