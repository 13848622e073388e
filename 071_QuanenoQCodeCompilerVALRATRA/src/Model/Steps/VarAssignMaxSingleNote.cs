/*
 * Compiles an assignment of the maximum single-note value into M_QCI_MaxSgleNote. The operand can
 * be a literal music number or a 4-bit register. Validation requires an MDB, a PLAYM composite
 * config and a valid operand, and takes the literal's upper bound from the MAXIMUMMUSICNUMBER
 * option. Code generation emits two parameters whose form depends on the operand's symbol type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class VarAssignMaxSingleNote : StepSystemFunction
    {
        public Operand Op { get; set; }

        /// <summary>
        /// Resolves Op only and sets no program config flag, unlike the tempo steps.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            operandService.findOperand(Op);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IOperandService os = provider.GetService<IOperandService>();
            IOptionService optionService = provider.GetService<IOptionService>();
            IMdbService mdb = provider.GetService<IMdbService>();
            IProgramConfig config = provider.GetService<IProgramConfig>();

            // Each missing requirement adds its own error, and validation goes on to check the
            // operand as well.
            if (!mdb.HasMdb)
            {
                ec.Add(Location, QCodeErrorId.MdbRequired, "MaxSingleNote");
            }

            if (!config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }

            // The operand service makes its own check before the QValidate rules below, so one bad
            // operand can give errors from both.
            os.validateOperand(ec, Op);

            // The upper bound is read from the options on each validation, so the allowed literal
            // range follows the MAXIMUMMUSICNUMBER option.
            int maxMusicNumber = (int)optionService.GetValue(OptionId.MAXIMUMMUSICNUMBER);

            // The chain names two operand shapes: a Literal within 1 to maxMusicNumber passed to
            // Or, and a RegisterId or RegisterIndirect of bit width 4. These are the two cases
            // codegen handles.
            QValidate
                .Of(Op)
                    .Apply(
                        r => r.Or(r1 =>
                            r1.OfType(SymbolType.Literal)
                            .Range(1, maxMusicNumber, "")
                        )
                        .OfType(SymbolType.RegisterId, SymbolType.RegisterIndirect)
                        .Bitwidth(4)
                    ).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            List<INyasmExpression> parameters = new List<INyasmExpression>();

            // For a literal, the first parameter is the fixed number 2 and the second is the
            // value. For example, a literal 5 gives the parameters 2 and 5.
            if (Op.Type == SymbolType.Literal )
            {
                parameters.Add(new NyasmNumberExpression(2, 16, 4));
                parameters.Add(new NyasmNumberExpression(Op.NumberValue, 16, 4));
            } else if (Op.Type == SymbolType.RegisterId || Op.Type == SymbolType.RegisterIndirect)
            {
                // For a register, the first parameter is its page and the second is its name as
                // written.
                Register regHL = rs.GetRegisterByName(Op.RegisterValue);
                parameters.Add(new NyasmNumberExpression(regHL.Page, 16, 4));
                parameters.Add(new NyasmIdentifierExpression(Op.RegisterValue));
            }

            // If Op matches neither branch, parameters stays empty and the command is emitted with
            // no arguments.
            return new NyasmCommand(
                "M_QCI_MaxSgleNote",
                parameters.ToArray()
            );
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
