/*
 * Compiles a vibrato command into a single M_QCI_NoteVibrato instruction whose operand is either a
 * literal number or a register. collectInformation replaces the operand with the one the operand
 * service finds. validate checks for the PlayM option and checks the operand's shape. codegen then
 * chooses the encoding from the operand's Type. Because codegen reads op.Type directly, op must be
 * set by the time code is generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepNoteVibrato : Step
    {
        Operand op;
        public Operand Operand
        {
            get
            {
                return op;
            }
            set
            {
                op = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var opSvc = provider.GetService<IOperandService>();

            if (op != null)
            {
                // The field is reassigned to what findOperand returns, so validate and codegen
                // both work on that result.
                op = opSvc.findOperand(op);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pcMgr = provider.GetService<IProgramConfig>();

            if (!pcMgr.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId.CommandRequiresOption, "PlayM");
            }

            // Read the nesting from the inside out: the operand must be exactly one Number capped
            // by Max at 0x8, or else a Register, and in either case it must pass the 4-bit width
            // rule.
            ParameterRules.Apply
            (
                ParameterRules.Bitwidth
                (
                    ParameterRules.OfType
                    (
                        ParameterRules.Or
                        (
                            ParameterRules.Max
                            (
                                ParameterRules.ExactOne
                                (
                                    ParameterRules.OfType
                                    (
                                        SymbolType.Number
                                    )
                                ),
                                0x8
                            )
                        ),
                        SymbolType.Register
                    ),
                    4
                ), op
            ).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regSvc = provider.GetService<IRegisterService>();

            NyasmCodeCollection col = new NyasmCodeCollection();

            if (op.Type == SymbolType.Number)
            {
                // A literal is sent as an unused RAM page marker followed by the number, using the
                // same 0x10, 0x4 arguments as every number expression in these steps.
                col.AddCode
                (
                    new NyasmCommand("M_QCI_NoteVibrato", FirmwareApi.RamPageNoUsed, new NyasmNumberExpression(op.NumberValue, 0x10, 0x4))
                );
            }
            else if (op.Type == SymbolType.Register)
            {
                // For a register, the register's page takes the place of the page marker and the
                // register name supplies the value, giving the same page/value pair as the literal
                // case.
                Register reg = regSvc.GetRegisterByName(op.RegisterValue);

                col.AddCode(new INyasmCode[]
                {
                    new NyasmCommand
                    (
                        "M_QCI_NoteVibrato",
                        new NyasmNumberExpression(reg.Page, 0x10, 0x4),
                        new NyasmIdentifierExpression(op.RegisterValue)
                    )

                });
            }

            // If op's Type is neither Number nor Register, the collection is returned empty.
            return col;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new PathType[] { PathType.FG, PathType.BG1, PathType.BG2, PathType.PPP, PathType.PPX, PathType.Track }; }
        }
    }
}
