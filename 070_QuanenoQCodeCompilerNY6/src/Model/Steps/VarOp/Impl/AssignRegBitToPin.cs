/*
 * Compiles an assignment of one bit of a 4-bit register to an I/O pin into one M_QCI_VarbtoPxb
 * macro call. Validate rejects pins whose configured usage is reserved. Codegen needs only the
 * source register's page, since the pin is given by port and feet.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 4Bitレジスタのbit値をピンへ
    /// </summary>
    class AssignRegBitToPin : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.IoPin; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.RegisterBit; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            return new AssignRegBitToPin () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <summary>
        /// The pin is found by matching both Port and Feet against the configured pins. When a
        /// match exists and its Usage is in ReservedUsages, PinIsReserved is reported at the
        /// target's location. A pin absent from the configuration produces no error.
        /// </summary>
        public override void Validate (IErrorCollect ec, IServiceProvider provider)
        {
            var iosvc = provider.GetService<Services.IIoPinService> ();
            var target = iosvc.AsIoInfo ().Pins.FirstOrDefault (o => o.Port == TargetOp.PinValue.Port && o.Feet == TargetOp.PinValue.Feet);
            if (target != null && IoPinHelper.ReservedUsages.Contains (target.Usage))
            {
                ec.Add (TargetOp.Location, QCodeErrorId.PinIsReserved, target.ToString ());
            }
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            var regsvc = provider.GetService<Services.IRegisterService> ();
            // Only the source register is resolved, and it is looked up by its plain name.
            var reg = regsvc.GetRegisterByName (SourceOp.RegisterValue);

            // The arguments are the pin's port and feet, then the source page, register name and
            // bit index.
            return new NyasmCommand("M_QCI_VarbtoPxb", FirmwareApi.Var4Bit, 
                TargetOp.PinValue.Port.AsExpression (), TargetOp.PinValue.Feet.AsExpression(),
                reg.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), SourceOp.RegisterBitValue.AsExpression ());
        }
    }
} 
