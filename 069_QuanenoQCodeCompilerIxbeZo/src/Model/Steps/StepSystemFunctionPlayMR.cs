/*
 * Compiles the register form of PlayM, where the melody is given through up to four register
 * operands instead of a label. collectInformation registers each non-null operand with the operand
 * service and sets PLAYM_BY_IDX plus the BG1, BG2 or FG PlayM flags. validate checks the operands
 * and the database. codegen lays the operands out as register-name expressions in an M_QCI_PlayM
 * or M_QCI_PlayMS command. Null operands are skipped in every phase, so gaps among op1 to op4 only
 * shorten the list while the order of the remaining operands is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPlayMR : StepSystemFunctionPlayMBase
    {
        /// <summary>
        /// Each operand is optional. A null one is ignored by collectInformation, validate and
        /// codegen alike.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        /// <summary>
        /// Emitted as the last operand, 1 when set and 0 otherwise.
        /// </summary>
        private bool autoInc;

        public StepSystemFunctionPlayMR(bool sMode)
            : base(sMode)
        {
        }

        public Operand Op1
        {
            get
            {
                return op1;
            }
            set
            {
                op1 = value;
            }
        }

        public Operand Op2
        {
            get
            {
                return op2;
            }
            set
            {
                op2 = value;
            }
        }

        public Operand Op3
        {
            get
            {
                return op3;
            }
            set
            {
                op3 = value;
            }
        }

        public Operand Op4
        {
            get
            {
                return op4;
            }
            set
            {
                op4 = value;
            }
        }

        public bool AutoIncrement
        {
            get
            {
                return autoInc;
            }
            set
            {
                autoInc = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operc = provider.GetService<IOperandService>();
            var programConfig = provider.GetService<IProgramConfigService>();
            base.collectInformation(provider);
            if (op1 != null)
            {
                operc.FindOperand(op1);
            }
            if (op2 != null)
            {
                operc.FindOperand(op2);
            }
            if (op3 != null)
            {
                operc.FindOperand(op3);
            }
            if (op4 != null)
            {
                operc.FindOperand(op4);
            }
            // Unlike PlayM, this uses separate ifs, so every track property that is true sets its
            // own flag.
            programConfig.Set(ConfigId.PLAYM_BY_IDX);
			if (IsBg2)
			{
				programConfig.Set(ConfigId.BG2_PLAYM);
			}
			if (IsBg1)
			{
				programConfig.Set(ConfigId.BG1_PLAYM);
			}
			if (IsFg)
			{
				programConfig.Set(ConfigId.FG_PLAYM);
			}
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var operc = provider.GetService<IOperandService>();
            var melodyDatabase = provider.GetService<IMelodyDatabaseService>();
            base.validate(provider);
            if (op1 != null)
            {
                operc.ValidateOperand(provider, op1);
            }
            if (op2 != null)
            {
                operc.ValidateOperand(provider, op2);
            }
            if (op3 != null)
            {
                operc.ValidateOperand(provider, op3);
            }
            if (op4 != null)
            {
                operc.ValidateOperand(provider, op4);
            }
            // Wraps an OfType rule for Decimal or Abstract in BitsMax with 16 and applies it to
            // the non-null operands, listed from op4 back to op1. Any findings are copied into the
            // error collector.
            ParameterRules.Apply(
                ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.Decimal, SymbolType.Abstract), 16),
                new Operand[] { op4, op3, op2, op1 }.Where(o => o != null)
               ).PopulateTo(err);
			if (melodyDatabase.Included() == false)
			{
				err.Add(Location, QCodeErrorId.E393_CommandRequiresMdb);
			}
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            List<INyasmExpression> oper = new List<INyasmExpression>();
            oper.Add(FBG);
            // Puts 0 in the second slot, where the label form of PlayM passes 1.
            oper.Add(0.AsExpression());
            foreach (var o in new[] { op1, op2, op3, op4 }.Where(o => o != null))
            {
                // A Decimal operand contributes its register name as one expression. An Abstract
                // operand contributes two: the name with L appended and the name with H appended.
                // Operands of any other type add nothing.
                if (o.Type == SymbolType.Decimal)
                {
                    var reg = registerService.GetRegisterByName(o.RegisterValue);
                    oper.AddRange(new[] { o.RegisterValue.AsExpression() });
                }
                else if(o.Type == SymbolType.Abstract)
                {
                    oper.AddRange(new[] { (o.RegisterValue + "L").AsExpression(), (o.RegisterValue + "H").AsExpression() });
                }
            }
            // Pads with unused RAM slots up to six entries and never trims. For example, op1
            // Decimal A and op2 Abstract B give FBG, 0, A, BL, BH and one pad before the flag,
            // seven in all. Four Abstract operands give ten entries before the flag and get no
            // padding.
            while (oper.Count < 6)
            {
                oper.Add(FirmwareApi.RamNoUsed);
            }
            oper.Add(autoInc ? 1.AsExpression() : 0.AsExpression());
            // Chooses the macro as PlayM does, from the SMode value given to the constructor.
            if (SMode)
            {
                return new NyasmCommand("M_QCI_PlayMS", oper);
            }
            else
            {
                return new NyasmCommand("M_QCI_PlayM", oper);
            }
        }
    }
}
