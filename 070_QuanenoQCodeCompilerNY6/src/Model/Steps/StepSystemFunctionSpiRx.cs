/*
 * Models a step that emits M_QCI_SpiRx with an optional immediate address followed by register
 * page/name pairs. Operands are kept in a list whose lower end is added at the front and higher
 * end at the back, and codegen walks them in that order. validate requires SPI support and F8 set
 * to On. It also applies an 8-bit limit to register operands and a 0 to 16777215 range to an
 * immediate address. No padding is added, so the argument count depends on the operands.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionSpiRx : StepSystemFunction
    {
        /// <summary>
        /// Ordered from lowest to highest. For example, AddHigherOperand(a) followed by
        /// AddLowerOperand(b) gives [b, a].
        /// </summary>
        List<Operand> ops = new List<Operand>();

        /// <summary>
        /// Optional; emitted as the first argument, or as -1 when absent.
        /// </summary>
        public Operand AddressOp { get; set; }

        public void AddLowerOperand(Operand op)
        {
            ops.Insert(0, op);
        }

        public void AddHigherOperand(Operand op)
        {
            ops.Add(op);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operand = provider.GetService<IOperandService>();
            ops.ForEach(o =>
            {
                operand.FindOperand(o);
            });

            if (AddressOp != null)
            {
                operand.FindOperand(AddressOp);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            if (!options.Body.Supports(Quaneno.Core.HardwareFunction.SPI))
                ec.Add(Location, QCodeErrorId.Base04);
            else if (!options.IsOptionSet(OptionId.F8) ||
                !Quaneno.Core.OptionSwitch.On.Equals(options.GetValue(OptionId.F8)))
            {
                ec.Add(Location, QCodeErrorId.Opt09, OptionId.F8.QcText());
            }

            var operands = provider.GetService<IOperandService>();
            ops.ForEach(o =>
            {
                operands.ValidateOperand(o);
            });

            // Applies an 8-bit maximum to Reg and RegPair operands; operands of other types are
            // not limited by this rule.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.Reg, SymbolType.RegPair), 8),
                ops
            ).PopulateTo(ec);

            if (AddressOp != null)
            {
                operands.ValidateOperand(AddressOp);

                // Only an immediate address is range-checked; 16777215 is the largest value that
                // fits in 24 bits.
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.Imm),
                        0, 16777215, ""),
                    new[] { AddressOp }
                ).PopulateTo(ec);
            }
        }

        public override Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opExprList = new List<INyasmExpression>();

            if (AddressOp != null)
            {
                opExprList.Add(AddressOp.NumberValue.AsExpression());
            }
            else
            {
                opExprList.Add((-1).AsExpression());
            }

            foreach (var op in ops)
            {
                switch (op.Type)
                {
                    case SymbolType.Reg:
                        var rg = reg.GetRegisterByName(op.RegisterValue);
                        opExprList.AddRange(new[] { rg.Page.AsExpression(), op.RegisterValue.AsExpression() });
                        break;
                    // A pair emits its l-suffixed register's page and name first, then its
                    // h-suffixed register's page and name.
                    case SymbolType.RegPair:
                        var hrg = reg.GetRegisterByName(op.RegisterValue + "l");
                        var lrg = reg.GetRegisterByName(op.RegisterValue + "h");
                        opExprList.AddRange(new[] { 
                            hrg.Page.AsExpression(), (op.RegisterValue + "l").AsExpression(),
                            lrg.Page.AsExpression(), (op.RegisterValue + "h").AsExpression()
                        });
                        break;
                }
            }

            return new NyasmCommand("M_QCI_SpiRx", opExprList);
        }


        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.Comparison, PathType.WaitForMP3, PathType.WaitForMIDI, PathType.WaitForVoice, PathType.NotVoice, PathType.NotMidi, PathType.NotMML, PathType.NotMIDI };
            }
        }
    }
}
