/*
 * Compiles an assignment of the maximum single-note value, taken from either a constant or a
 * register. collectInformation looks up Op and marks MAX_SINGLE_NOTE as used. validate requires
 * the melody database and PlayM, validates Op, and checks Op against the MELODY_DB option value.
 * codegen emits M_QCI_MaxSgleNote with a mode flag and then the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class VarAssignMaxSingleNote : StepSystemFunction
    {
        //constructor
        public VarAssignMaxSingleNote()
            : base()
        {
        }

        // Property Op
        public Operand Op
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // Op is looked up without a null check, so it must be set before collection.
            provider.GetService<IOperandService>().FindOperand(Op);
            provider.GetService<IProgramConfigService>().Set(ConfigId.MAX_SINGLE_NOTE);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            IOperandService m_svcOperand = provider.GetService<IOperandService>();
            IOptionService m_svcOption = provider.GetService<IOptionService>();
            IProgramConfigService m_svcPgmConfig = provider.GetService<IProgramConfigService>();

            // The function is reported as unused when the melody database service says it is not
            // included.
            if (!provider.GetService<IMelodyDatabaseService>().Included())
            {
                m_svcError.Add(this.Location, QCodeErrorId.UserFunctionNotUsed, "MaxSingleNote");
            }

            if (!m_svcPgmConfig.IsAnySet(CompositeConfigId.PLAYM))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PlayM");
            }

            m_svcOperand.ValidateOperand(provider, Op);

            // The MELODY_DB option value is cast to int and becomes the upper bound for a constant
            // Op.
            int melodyDBBitWidth = (int)m_svcOption.GetValue(OptionId.MELODY_DB);

            // Op passes as either a simple number from 1 to the MELODY_DB value, or a register,
            // and the whole operand is limited to a bit width of 4. With a MELODY_DB value of 8,
            // the constants 1 through 8 are accepted.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        ParameterRules.Or(
                            ParameterRules.Range(
                                ParameterRules.OfType(SymbolType.SimpleNumber), 1, melodyDBBitWidth, ""))
                    , SymbolType.Register), 4), Op).PopulateTo(m_svcError);
        }

        // Function codegen
        public override INyasmCode codegen(IServiceProvider provider)
        {
            /*
	            word Data = n

            	callasm	M_QCI_MaxSgleNote Mode Data
                 */

            NyasmExpressionCollection args = new NyasmExpressionCollection();
            // A constant gives the mode flag 1 followed by its value, so the constant 3 emits 1,
            // 3.
            if (this.Op.Type == SymbolType.SimpleNumber)
            {
                args.Add(CodegenHelper.AsExpression(1)); //is number
                args.Add(CodegenHelper.AsExpression(this.Op.NumberValue));
            }
            else if (this.Op.Type == SymbolType.Register)
            {
                // A register gives the mode flag 0 followed by the register itself, so the macro
                // reads the value from that address.
                args.Add(CodegenHelper.AsExpression(0)); //is address
                args.Add(CodegenHelper.AsExpression(this.Op.RegisterValue));
            }

            return new NyasmCommand("M_QCI_MaxSgleNote", (INyasmExpressionCollection)args);
        }

        // Property ForbiddenInPaths
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.EndOfPlayFG, PathType.EndOfPlayBG1, PathType.EndOfPlayBG2, PathType.EndOfPlayBG3,
                    PathType.InterruptTimer0, PathType.InterruptTimer1, PathType.InterruptTimer2,
                    PathType.InterruptRtc, PathType.InterruptWakeUp
                };
            }
        }
    }
}
